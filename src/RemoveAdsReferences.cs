/*
 * Holds inspector-assigned references for a remove-ads panel: its texts, buy and close buttons,
 * curtain and background canvas groups, and three background slices.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class RemoveAdsReferences : MonoBehaviour {

	#region Fields
	public Text title;
	public Text description;
	public Text cost;
	public Text buyNowText;
	public Button buyNowButton;

	public CanvasGroup blackCurtainGroup;
	public CanvasGroup backgroundGroup;

	public Button closeButton;

	public Image bgBot;
	public Image bgMid;
	public Image bgTop;
	#endregion

}
