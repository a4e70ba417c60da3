using UnityEngine;

/// <summary>
/// Holds one collected item at a time; the held item's object is put away, inactive, while carried.
/// </summary>
public class RC_Inventory : MonoBehaviour {

	private RC_CollectableBase _heldItem;

	/// <summary>
	/// Takes the item when nothing is held; otherwise the item stays where it is.
	/// </summary>
	public bool CollectItem (RC_CollectableBase item) {
		if (IsHoldingItem ()) {
			return false;
		}
		_heldItem = item;
		item.gameObject.SetActive (false);
		return true;
	}

	public bool IsHoldingItem () {
		return _heldItem != null;
	}

	public string GetHeldItemName () {
		return _heldItem.id;
	}

	public bool HasHeldItem (string id) {
		return IsHoldingItem () && _heldItem.id == id;
	}

	/// <summary>
	/// The held item comes back at the holder's position plus offset and is pushed by force.
	/// </summary>
	public void DropHeldItem (Vector3 offset, Vector2 force) {
		GameObject item = _heldItem.gameObject;
		_heldItem = null;
		item.transform.position = transform.position + offset;
		item.SetActive (true);
		item.GetComponent<Rigidbody2D> ().AddForce (force, ForceMode2D.Impulse);
	}

	/// <summary>
	/// The held item is used up.
	/// </summary>
	public void RemoveHeldItem () {
		Destroy (_heldItem.gameObject);
		_heldItem = null;
	}
}
