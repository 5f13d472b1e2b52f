/*
 * Displays one editor block choice as a UI button: Create instantiates the given prefab, takes its
 * Button, its Image and its first child's Image, and tints them from the theme through SetColors.
 * SetColors can retint later, but only after Create has found the images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace views {
public class EditorBlockView : View {

	public GameObject view;
	public Button button;
	public Image outerImage;
	public Image innerImage;

	public datas.BlockColor outer;
	public datas.BlockColor inner;
	public GameObject prefab;

	public Theme theme;

	#region Constructor
	public EditorBlockView(Theme theme, datas.BlockColor outer, datas.BlockColor inner, GameObject prefab) {
		this.theme = theme;
		this.outer = outer;
		this.inner = inner;
		this.prefab = prefab;
	}
	#endregion

	public override void Create() {
		view = GameObject.Instantiate(prefab);
		button = view.GetComponent<Button>();
		outerImage = view.GetComponent<Image>();
		// Expects the prefab's first child to carry the inner Image.
		innerImage = view.transform.GetChild(0).GetComponent<Image>();

		SetColors(outer, inner);
	}

	public override void Remove() {
		GameObject.Destroy(view);
	}

	public override void AdvanceTime(float dt) {

	}

	public void SetColors(datas.BlockColor outer, datas.BlockColor inner) {
		this.outer = outer;
		this.inner = inner;

		outerImage.color = theme.GetBlockColor(outer);
		innerImage.color = theme.GetBlockColor(inner);
	}

}

}
