/*
 * Holds inspector-assigned references for an editor screen. These include a title, four buttons,
 * layout and toggle groups for the board, the colors, the inner colors and p1 and p2, slider and
 * text pairs for sizes, and two prefabs. It contains no logic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace references
{
    public class EditorScreenReferences : MonoBehaviour
    {
        public Text titleText;

        public Button backButton;
        public Button playButton;
        public Button saveButton;
        public Button clearButton;

        public GridLayoutGroup boardGroup;
        public VerticalLayoutGroup colorsGroup;
        public ToggleGroup colorsToggleGroup;
        public VerticalLayoutGroup innerColorsGroup;
        public ToggleGroup innerColorsToggleGroup;
        public GridLayoutGroup p1Group;
        public GridLayoutGroup p2Group;

        /// <summary>
        /// Space only adds gaps in the inspector, and each slider pairs with the Text listed after
        /// it.
        /// </summary>
        [Space(10)]
        public Slider widthSlider;
        public Text widthText;
        public Slider heightSlider;
        public Text heightText;

        [Space(10)]
        public Slider p1WidthSlider;
        public Text p1WidthText;
        public Slider p1HeightSlider;
        public Text p1HeightText;

        [Space(10)]
        public Slider p2WidthSlider;
        public Text p2WidthText;
        public Slider p2HeightSlider;
        public Text p2HeightText;

        [Space(20)]
        public GameObject blockPrefab;
        public GameObject colorSelector;
    }
}
