/*
 * Animates an object with a four-state machine run from Update: when its position differs from
 * destination it accelerates toward it, then squashes toward squashAmount, springs back to zero
 * and idles. Each frame writes the tracked position and a squash-derived scale to the transform,
 * with time multiplied by timeMul.
 */
using UnityEngine;

public class testblocksquash : MonoBehaviour {

	#region States
	private int idle_state = 0;
	private int move_state = 1;
	private int squash_state = 2;
	private int normalizing_state = 3;
	public int state = 0;
	#endregion

	#region Fields
	public float timeMul;
	public float moveSpeed, squashSpeed, squashAmount, acceleration;
	public Vector2 destination;
	public Vector2 position;
	public float curSquash, destSquash;
	#endregion

	#region Unity lifecycle methods
	private void Update() {
		float dt = Time.deltaTime * timeMul;

		if (state == move_state) {
			// Speed keeps growing while moving and nothing here resets it, so each later move
			// starts at the speed the last one ended with.
			moveSpeed += acceleration * dt;

			position = Vector2.MoveTowards(position, destination, dt * moveSpeed);

			if (Mathf.Approximately(position.x, destination.x) && Mathf.Approximately(position.y, destination.y)) {
				destSquash = squashAmount;
				state = squash_state;
			}		
		} else if (state == squash_state) {
			curSquash = Mathf.MoveTowards(curSquash, destSquash, dt * squashSpeed);
			// The object is raised by half of 86 times the squash; e.g. curSquash 0.2 puts it 0.2
			// * 86 * 0.5 = 8.6 above destination.
			float offsetY = curSquash * 86 * 0.5f;
			position = new Vector2(destination.x, destination.y + offsetY);

			if (Mathf.Approximately(curSquash, destSquash)) {
				state = normalizing_state;
				destSquash = 0;
			}
		} else if (state == normalizing_state) {
			curSquash = Mathf.MoveTowards(curSquash, destSquash, dt * squashSpeed);
			float offsetY = curSquash * 86 * 0.5f;
			position = new Vector2(destination.x, destination.y + offsetY);

			if (Mathf.Approximately(curSquash, destSquash)) {
				state = idle_state;
				destSquash = 0;
			}
		} else if (state == idle_state) {
			if (!Mathf.Approximately(position.x, destination.x) || !Mathf.Approximately(position.y, destination.y)) {
				state = move_state;
			} 
		}

		gameObject.transform.position = position;
		// Squash widens and flattens by the same amount: curSquash 0.2 gives scale (1.2, 0.8).
		float scaleX = 1 + curSquash * 1;
		float scaleY = 1 - curSquash * 1;
		gameObject.transform.localScale = new Vector2(scaleX, scaleY);
	}
	#endregion
}
