/*
 * Sends any object entering this 3D trigger to the base's destination if its tag is allowed.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class RC_Teleporter3D : RC_TeleporterBase {
	void OnTriggerEnter(Collider collider) {
		TeleportGameObject(collider.gameObject);
	}
}
