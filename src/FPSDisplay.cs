using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the frame rate, smoothed over the last frames, in its text.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
	public Text text;
	public float deltaTime;

	void Update()
	{
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
		if (deltaTime > 0)
		{
			text.text = Mathf.RoundToInt(1f / deltaTime) + " fps";
		}
	}
}
