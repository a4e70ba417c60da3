/*
 * 3D pickup that offers itself to the contacting object's inventory on any trigger or collision
 * entry, with no collectOnCollision check.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class RC_Collectable3D : RC_CollectableBase {
	void OnTriggerEnter(Collider coll) {
		Collect(coll.gameObject);
	}

	void OnCollisionEnter(Collision coll) {
		Collect(coll.gameObject);
	}
}
