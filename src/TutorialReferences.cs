/*
 * Holds a tutorial panel's close button and its curtain and background canvas groups.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialReferences : MonoBehaviour {

	#region Fields
	public Button closeButton;
	public CanvasGroup blackCurtainGroup;
	public CanvasGroup backgroundGroup;
	#endregion

}
