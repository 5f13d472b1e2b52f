/*
 * Acts as a scene-wide registry: one component, stored as the static instance in Awake, exposes
 * animation curves, tutorial text assets, cameras, the canvas, prefabs, screen and popup roots,
 * default high-score data, the theme list and the graphic raycaster. AppView, BlockView and
 * FloatingScoreView read prefabs, curves and objects through that instance, so it must have awoken
 * before they create their objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace references {
public class References : MonoBehaviour {

	#region Fields

	/// <summary>
	/// Stays null until a component wakes; if several exist, the last one to wake is kept.
	/// </summary>
	public static References instance;

	public AnimationCurve randomColorsCurve;
	public AnimationCurve innerBlocksCurve;
	public AnimationCurve pieceDifficultyCurve;
	public AnimationCurve blockRemovalCurve;
	public AnimationCurve blockScaleCurve;

	public AnimationCurve blockAppearCurve;
	public AnimationCurve particleColorCurve;
	public AnimationCurve particlePositionCurve;

	public TextAsset[] tutorials;

	public Camera cam;
	public Camera ssCamera;

	public Canvas canvas;
	public FPSDisplay fpsDisplay;

	public AnimationCurve popupOpenBGScaleCurve;
	public AnimationCurve popupOpenBGAlphaCurve;
	public AnimationCurve popupOpenCurtainAlphaCurve;

	public AnimationCurve popupCloseBGScaleCurve;
	public AnimationCurve popupCloseAlphaCurve;

	public GameObject floatingScorePrefab;
	public GameObject blockPrefab;
	public GameObject piecePrefab;
	public GameObject particlePrefab;
	public GameObject highscoreItemPrefab;
	public GameObject handPrefab;
	public GameObject themePrefab;

	public GameObject comingSoonPrefab;
	public GameObject earnCoinsAnimPrefab;

	public GameObject gameHud;
	public GameObject mainMenu;
	public GameObject endScreen;

	public GameObject pausePopup;
	public GameObject optionsPopup;
	public GameObject themePopup;
	public GameObject purchasePopup;
	public GameObject peekThemePopup;
	public GameObject removeAdsPopup;

	public GameObject background;
	public GameObject bgBottom;

	public datas.HighScoreData[] highScores;
	public datas.HighScoreData highScoreSelfDefault;

	public Theme[] themes;

	public GraphicRaycaster graphicRaycaster;

	#endregion

	#region Unity lifecycle methods

	void Awake() {
		instance = this;
	}

	#endregion
}

}
