/*
 * Holds one high-score entry's name and score texts plus two images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace references {

public class HighScoreReferences : MonoBehaviour {

	#region Fields

	public Text nameText;
	public Text scoreText;
	public Image image;
	public Image cover;

	#endregion
}

}
