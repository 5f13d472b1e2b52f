/*
 * Renders one block from its BlockData. SetTheme must be called before Create, which instantiates
 * the block prefab and applies the theme's outer and inner sprites; after that AdvanceTime maps
 * the block's state and timers each frame to position, depth, scale and a flash overlay. SetTheme
 * can also reskin an already created view, and SetAvailable dims or restores it.
 */
using UnityEngine;

namespace views {
public class BlockView : View {

	public datas.BlockData blockData;
	public references.BlockReferences references;

	public GameObject view;

	public SpriteRenderer spriteRenderer;
	public Theme theme;

	public float bigTimer = 0.16f;
	/// <summary>
	/// Applied to the outer sprite's own transform in Create, separate from the whole view's scale
	/// that AdvanceTime drives.
	/// </summary>
	public float originalScale = 1.0f;

	#region Constructors
	public BlockView(datas.BlockData blockData) {
		this.blockData = blockData;
	}
	#endregion

	public override void Create() {
		view = GameObject.Instantiate(global::references.References.instance.blockPrefab);
		references = view.GetComponent<references.BlockReferences>();

		references.outerRectRenderer.sprite = theme.GetBlockSprite(blockData.blockColor);
		references.outerRectRenderer.transform.localScale = new Vector3(originalScale, originalScale, 1);

		// Hides the health object for an empty block; AdvanceTime re-syncs it every frame anyway.
		if (!blockData.HasBlockInside()) {
			references.health.SetActive(false);
		} else {
			references.insideRectRenderer.sprite = theme.GetChildBlockSprite(blockData.blockInside);
		}
	}

	public override void Remove() {
		GameObject.Destroy(view);
	}

	public void SetTheme(Theme theme) {
		this.theme = theme;

		// Before Create there is nothing to reskin; the theme is only stored for Create to use.
		if (references == null)
			return;

		references.outerRectRenderer.sprite = theme.GetBlockSprite(blockData.blockColor);

		if (blockData.HasBlockInside()) {
			references.insideRectRenderer.sprite = theme.GetChildBlockSprite(blockData.blockInside);
		}
	}

	public override void AdvanceTime(float dt) {
		// Blocks still in a piece take the raw position and the piece scale; the state branches
		// below do not match IN_PIECE, so that scale is kept.
		if (blockData.state == datas.BlockState.IN_PIECE) {
			view.transform.localPosition = blockData.position;
			view.transform.localScale = new Vector3(blockData.pieceScale, blockData.pieceScale, 1);
		} else {
			Vector2 pos = blockData.position;
			// Z is pushed further back by height and x, layering blocks by position: (10, 20)
			// gives z = -30 - 4 - 0.5 = -34.5.
			view.transform.localPosition = new Vector3(pos.x, pos.y, -30 -(pos.y*0.2f) - (pos.x*0.05f));
		}
		
		if (blockData.state == datas.BlockState.MATCHING || blockData.state == datas.BlockState.REMOVING) {
			references.flashRenderer.gameObject.SetActive(true);
		} else {
			references.flashRenderer.gameObject.SetActive(false);
		}

		if (blockData.state == datas.BlockState.APPEARING) {
			// The curve is sampled at 1 - appearTimer / BLOCK_APPEAR_TIME: a timer equal to the
			// full time samples 0, a zero timer samples 1.
			float scale = global::references.References.instance.blockAppearCurve.Evaluate(1f - blockData.appearTimer / Constants.BLOCK_APPEAR_TIME);
			view.transform.localScale = new Vector3(scale, scale, 1);
		} else if (blockData.state == datas.BlockState.MATCHING) {
			// Flash alpha rises as matchTimer falls and is capped at 0.75; a timer at a fifth of
			// BLOCK_MATCH_TIME gives min(0.75, 0.8) = 0.75.
			var alpha = Mathf.Min(0.75f, 1 - blockData.matchTimer / Constants.BLOCK_MATCH_TIME);

			references.flashRenderer.color = new Color(1, 1, 1, alpha);

			// Scale grows linearly from 1 with a full timer to BLOCK_REMOVE_BIG_SCALE when the
			// timer reaches zero.
			var scale = 1f + (1 - (blockData.matchTimer / Constants.BLOCK_MATCH_TIME)) * (Constants.BLOCK_REMOVE_BIG_SCALE - 1);
			view.transform.localScale = new Vector3(scale, scale, 1);
		} else if (blockData.state == datas.BlockState.REMOVING) {
			// Alpha runs from 0.2 at a zero removeTimer to 1.0 at a full BLOCK_REMOVE_TIME.
			var alpha = 0.2f + blockData.removeTimer / Constants.BLOCK_REMOVE_TIME * 0.8f;
			references.flashRenderer.color = new Color(1, 1, 1, alpha);

			// With a delay the block keeps full size until BLOCK_REMOVE_TIME - removeTimer reaches
			// removeDelay, then shrinks with removeTimer over the remaining span; e.g. a delay of
			// a quarter of the remove time holds size 1 until the timer falls to three quarters,
			// and scale is 0.5 at three eighths.
			if (blockData.removeDelay > 0) {
				if (blockData.removeDelay > Constants.BLOCK_REMOVE_TIME - blockData.removeTimer) {
					view.transform.localScale = Vector3.one;
				} else {
					float scale = blockData.removeTimer / (Constants.BLOCK_REMOVE_TIME - blockData.removeDelay);
					view.transform.localScale = new Vector3(scale, scale, 1);
				}
			} else {
				float scale = blockData.removeTimer / Constants.BLOCK_REMOVE_TIME;
				view.transform.localScale = new Vector3(scale, scale, 1);
			}

		} else if (blockData.state == datas.BlockState.SQUASHING || blockData.state == datas.BlockState.RECOVERING) {
			// Squash widens by half as much as it flattens: squash 0.4 gives (1.2, 0.6).
			var scaleX = 1 + blockData.squash * 0.5f;
			var scaleY = 1 - blockData.squash;

			view.transform.localScale = new Vector3(scaleX, scaleY, 1);
		} else if (blockData.state == datas.BlockState.WAITING) {
			// Eases back toward unit scale by a fraction dt * 15 of the gap each frame, about a
			// quarter at 60 frames per second.
			var scale = Mathf.Lerp(view.transform.localScale.x, 1, dt * 15);
			view.transform.localScale = new Vector3(scale, scale, 1);
		}

		// Re-synced every frame so the health object follows blockInside changes made after
		// Create.
		if (blockData.blockInside != datas.BlockColor.NONE) {
			references.health.SetActive(true);
		} else {
			references.health.SetActive(false);
		}
	}

	/// <summary>
	/// Puts all three renderers on one sorting layer so the block is drawn as a unit.
	/// </summary>
	public void SetSortingLayer(int layerID) {
		references.flashRenderer.sortingLayerID = layerID;
		references.insideRectRenderer.sortingLayerID = layerID;
		references.outerRectRenderer.sortingLayerID = layerID;
	}

	/// <summary>
	/// Sets alpha 1 or 0.65; the inner color is built from the outer renderer's already updated
	/// color, so both end with the outer's RGB and the chosen alpha.
	/// </summary>
	public void SetAvailable(bool available) {
		if (available) {
			var color = references.outerRectRenderer.color;
			references.outerRectRenderer.color = new Color(color.r, color.g, color.b, 1);

			color = references.outerRectRenderer.color;
			references.insideRectRenderer.color = new Color(color.r, color.g, color.b, 1);
		} else {
			var color = references.outerRectRenderer.color;
			references.outerRectRenderer.color = new Color(color.r, color.g, color.b, 0.65f);

			color = references.outerRectRenderer.color;
			references.insideRectRenderer.color = new Color(color.r, color.g, color.b, 0.65f);
		}
	}
}

}
