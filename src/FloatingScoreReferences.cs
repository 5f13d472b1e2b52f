/*
 * Holds an inspector-assigned reference to the text that shows a score.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingScoreReferences : MonoBehaviour
{
	public Text scoreText;
}
