/*
 * Holds inspector-assigned references for a pause panel: its buttons, three background image
 * slices, and canvas groups for the curtain and the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class PauseReferences : MonoBehaviour {

	#region Fields
	public Button closeButton;
	public Button soundButton;
	public Button musicButton;
	public Button restartButton;
	public Button themeButton;
	public Button homeButton;

	public Image bgTop;
	public Image bgBot;
	public Image bgMid;

	public CanvasGroup blackCurtainGroup;
	public CanvasGroup panelGroup;
	#endregion

}
