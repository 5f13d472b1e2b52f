/*
 * Holds the editor screen object, reachable through a static instance that Awake sets.
 */
using UnityEngine;

public class LEReferences : MonoBehaviour {

	#region Fields
	public static LEReferences instance;

	public GameObject editorScreen;
	#endregion

	#region Unity lifecycle methods
	void Awake() {
		instance = this;
	}
	#endregion

}
