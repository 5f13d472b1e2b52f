/*
 * Holds inspector-assigned references to an options panel's buttons, version label, three
 * background image slices and two canvas groups; it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class OptionsReferences : MonoBehaviour {

	#region Fields
	public Button closeButton;
	public Button soundButton;
	public Button musicButton;
	public Button tutorialButton;
	public Button contactButton;
	public Button twitterButton;
	public Button facebookButton;
	public Text versionText;

	public Image bgTop;
	public Image bgBot;
	public Image bgMid;

	public CanvasGroup blackCurtainGroup;
	public CanvasGroup backgroundGroup;

	public Button restoreButton;
	#endregion

}
