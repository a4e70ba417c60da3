/*
 * Advances to the next level when an object tagged playerTag enters this 2D trigger.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class RC_LevelProgressor2D : RC_LevelProgressorBase {
	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.tag == playerTag) {
			Progress ();
		}
	}
}
