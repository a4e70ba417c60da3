/*
 * Tracks the collectables currently overlapping this trigger, in entry order, with no duplicates.
 * The character controller checks, takes and removes the first one when the player interacts.
 */
using UnityEngine;
using System.Collections.Generic;

public class GGJ_PlayerCollection : MonoBehaviour {
	public List<RC_Collectable2D> collectionList = new List<RC_Collectable2D>();

	public bool IsItemInRegion () {
		return collectionList.Count > 0;
	}

	public RC_Collectable2D GetFirstItem () {
		// Throws on an empty list, so callers check IsItemInRegion first.
		return collectionList[0];
	}

	public void RemoveItem (RC_Collectable2D item) {
		collectionList.Remove (item);
	}

	void OnTriggerEnter2D(Collider2D coll) {
		RC_Collectable2D item = coll.GetComponent<RC_Collectable2D>();
		if (item && !collectionList.Contains(item)) {
			collectionList.Add(item);
		}
	}

	void OnTriggerExit2D(Collider2D coll) {
		RC_Collectable2D item = coll.GetComponent<RC_Collectable2D>();
		if (item && collectionList.Contains(item)) {
			collectionList.Remove(item);
		}
	}
}
