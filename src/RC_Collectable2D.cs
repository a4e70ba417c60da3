/*
 * 2D pickup that offers itself to the touching object's inventory on trigger or collision entry,
 * only when collectOnCollision is set, and exposes its sprite.
 */
using UnityEngine;
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(SpriteRenderer))]
public class RC_Collectable2D : RC_CollectableBase {

	public Sprite GetImage () {
		return GetComponent<SpriteRenderer>().sprite;
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if (collectOnCollision) {
			Collect(coll.gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D coll) {
		if (collectOnCollision) {
			Collect(coll.gameObject);
		}
	}
}
