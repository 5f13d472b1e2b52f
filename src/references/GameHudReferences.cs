/*
 * Holds inspector-assigned references for the in-game HUD: score, last-round and combo texts with
 * their animators, back and pause buttons, banner and coin visuals, the start-boost controls with
 * their price displays, tutorial text and a lights object. It is a plain data holder with no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace references {
public class GameHudReferences : MonoBehaviour {

	#region Fields
	public Animator animator;
	public Text scoreText;
	public Text lastRoundText;
	public Animator lastRoundAnimator;
	public Button backButton;
	public Button pauseButton;

	public Image comboEffect;
	public CanvasGroup group;

	public Image bannerBg;
	public Image bannerLogo;
	public Image coinIcon;
	public Text coinText;
	public Text comboText;
	public Animator comboAnimator;

	public GameObject startBoostTutorial;
	public GameObject startBoostObject;
	public Button startBoostButton;
	public GameObject startBoostCoinPriceObject;
	public Image startBoostCoinsPriceIcon;
	public Text startBoostCoinsCostText;
	public Image startBoostWatchAdPrice;
	public Text startBoostFreePriceText;

	public GameObject tutorialTextObject;
	public Text tutorialText;

	public GameObject lightsObject;
	#endregion
}

}
