/*
 * Holds inspector-assigned references for the main menu: its animator, a logo made of separate
 * images, play and options buttons, the weekly and all-time high-score tabs with their panels, a
 * login area, and coin, ad, theme and rate controls. It carries no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace references {
public class MainMenuReferences : MonoBehaviour {

	#region Fields
	public Animator animator;

	public GameObject logo;
	/// <summary>
	/// The logo is held as ten separate images rather than one, so each piece can be addressed on
	/// its own.
	/// </summary>
	public Image logo_m_1;
	public Image logo_m_2;
	public Image logo_i_1;
	public Image logo_i_2;
	public Image logo_n_1;
	public Image logo_n_2;
	public Image logo_end_1;
	public Image logo_end_2;
	public Image logo_end_3;
	public Image logo_end_4;

	public Button playButton;
	public Button optionsButton;

	public Button weeklyTabButton;
	public Button allTimeTabButton;
	public Image weeklyIcon;
	public Image allTimeIcon;
	public Image weeklyTabBg;
	public Image allTimeTabBg;
	public GameObject highScoresPanel;
	public GameObject loginPanel;
	public Image highScoreBackground;
	public Image loginBackground;
	public HorizontalLayoutGroup highscoreGroup;

	public GameObject facebookConnectObject;
	public Button facebookConnectButton;
	public Text facebookConnectText;
	public Text defaultHighscoreText;
	public Image defaultHighscoreIcon;
	public GameObject defaultHighscoreObject;
	public RectTransform defaultHighscoreRect;

	public Image coinsIcon;
	public Text coinsText;
	public Button watchAdButton;
	public Text watchAdCoinRewardText;
	public Button removeAdButton;
	public Button themeButton;
	public Button rateButton;
	public Animator watchAdAnimator;

	#endregion

}

}
