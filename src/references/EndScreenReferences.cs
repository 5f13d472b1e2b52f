/*
 * Holds inspector-assigned references for an end screen: an Animator, four buttons, a
 * RenderTexture, a ribbon and item objects, images, score, combo and share texts, and the
 * background RectTransform. It has no logic, so any script that reads these fields decides how
 * they are used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace references
{
    public class EndScreenReferences : MonoBehaviour
    {
        public Animator animator;

        public Button tryAgainButton;
        public Button backButton;
        public Button shareButton;

        public Button rewatchButton;
        public RenderTexture renderTexture;

        public GameObject highScoreRibbon;

        public GameObject shareTextItem;
        public GameObject scoreItem;
        public GameObject highscoreItem;
        public GameObject comboItem;

        public Image logo;
        public Image background;
        public Image scoreIcon;
        public Image allTimeIcon;

        public Text scoreText;
        public Text highScoreText;

        public Text comboText;
        public Text comboMulText;
        public Text comboNameText;

        public Text shareText;

        public RectTransform backgroundTransform;
    }
}
