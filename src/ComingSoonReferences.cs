/*
 * Holds inspector-assigned references to a background image and a text, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComingSoonReferences : MonoBehaviour
{
	public Image background;
	public Text comingSoonText;
}
