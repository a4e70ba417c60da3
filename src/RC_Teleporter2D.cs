/*
 * Sends any object entering this 2D trigger to the base's destination if its tag is allowed.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class RC_Teleporter2D : RC_TeleporterBase {
	void OnTriggerEnter2D(Collider2D collider) {
		TeleportGameObject(collider.gameObject);
	}
}
