/*
 * Shows a score number on the UI canvas at a world position: Create instantiates the prefab and
 * writes the score text once, and AdvanceTime projects the data's position through the main camera
 * into canvas coordinates each frame and applies its scale.
 */
using UnityEngine;

namespace views {
public class FloatingScoreView : View {

	#region Data
	public datas.FloatingScoreData floatingScoreData;
	#endregion

	#region Views
	public FloatingScoreReferences references;
	public GameObject gameObject;
	public RectTransform rectTransform;
	#endregion

	#region Constructors
	public FloatingScoreView(datas.FloatingScoreData floatingScoreData) {
		this.floatingScoreData = floatingScoreData;
	}
	#endregion

	public override void Create() {
		gameObject = GameObject.Instantiate(global::references.References.instance.floatingScorePrefab);
		references = gameObject.GetComponent<FloatingScoreReferences>();
		rectTransform = gameObject.GetComponent<RectTransform>();

		references.scoreText.text = floatingScoreData.score.ToString();
	}

	public override void Remove() {
		GameObject.Destroy(gameObject);
	}

	public override void AdvanceTime(float dt) {

		RectTransform canvasRect = global::references.References.instance.canvas.GetComponent<RectTransform>();

		// Viewport coordinates run 0 to 1; multiplying by the canvas size and subtracting half
		// centres them, so viewport (0.5, 0.75) on a 1080 by 1920 canvas gives (0, 480).
		Vector2 viewportPosition = Camera.main.WorldToViewportPoint(floatingScoreData.position);
		Vector2 worldObject_ScreenPosition = new Vector2(
		((viewportPosition.x * canvasRect.sizeDelta.x)-(canvasRect.sizeDelta.x * 0.5f)),
		((viewportPosition.y * canvasRect.sizeDelta.y)-(canvasRect.sizeDelta.y * 0.5f)));

		rectTransform.localScale = Vector2.one * floatingScoreData.scale;
		rectTransform.anchoredPosition = worldObject_ScreenPosition;

	}

}

}
