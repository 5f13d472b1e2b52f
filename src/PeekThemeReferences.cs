/*
 * Holds the peek-theme panel's background button, exit label and ribbon image.
 */
using UnityEngine;
using UnityEngine.UI;

public class PeekThemeReferences : MonoBehaviour {

	#region Fields
	public Button background;
	public Text tapToExitText;
	public Image ribbon;
	#endregion

}
