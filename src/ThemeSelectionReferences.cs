/*
 * Holds references for a theme selection panel: close and cheat buttons, three background slices,
 * a content object and two canvas groups.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class ThemeSelectionReferences : MonoBehaviour {

	#region Fields
	public Button closeButton;
	public Button cheatButton;

	public Image bgTop;
	public Image bgBot;
	public Image bgMid;

	public GameObject content;
	public CanvasGroup blackCurtainGroup;
	public CanvasGroup backgroundGroup;
	#endregion

}
