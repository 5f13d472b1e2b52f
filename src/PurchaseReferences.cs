/*
 * Holds only the loading icon object for a purchase panel.
 */
using UnityEngine;

public class PurchaseReferences : MonoBehaviour {

	#region Fields
	public GameObject loadingIcon;
	#endregion

}
