/*
 * Shared pickup data and collection logic: Start upper-cases the id, and Collect hands this item
 * to the RC_Inventory on the given object, if that object has one.
 */
using UnityEngine;

public class RC_CollectableBase : MonoBehaviour {

	public bool collectOnCollision;
	[HideInInspector]	
	public GameObject collectable;
	[Tooltip ("Ex. 'Coin' 'Health' 'Key' 'Sword'")]
	public string id = "UniqueID";
	public int count = 1;

	void Start () {
		id = id.ToUpper ();
		collectable = gameObject;
	}

	public void Collect(GameObject player) {
		RC_Inventory inventory = player.GetComponent<RC_Inventory>();
		if( inventory != null && inventory.CollectItem (this) ) {
		}
	}
}
