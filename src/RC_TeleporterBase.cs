/*
 * Moves an object's transform to the destination's position when its tag appears in allowedTags;
 * other objects are ignored, and the first match ends the search.
 */
using UnityEngine;
public class RC_TeleporterBase : MonoBehaviour {

	public string[] allowedTags;
	public Transform destination;

	protected void TeleportGameObject (GameObject obj) {
		for (int i = 0; i < allowedTags.Length; i++) {
			if (obj.tag == allowedTags[i]) {
				obj.transform.position = destination.position;
				break;
			}
		}
	}
}
