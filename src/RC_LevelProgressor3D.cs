/*
 * Advances to the next level when an object tagged playerTag enters this 3D trigger.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class RC_LevelProgressor3D : RC_LevelProgressorBase {
	void OnTriggerEnter(Collider coll) {
		if (coll.gameObject.tag == playerTag) {
			Progress ();
		}
	}
}
