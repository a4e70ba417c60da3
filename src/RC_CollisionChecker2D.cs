/*
 * Watches 2D trigger and collision contacts, both on entry and while they last. When the other
 * object's tag matches any entry in dangerousTags, it calls the method named methodNameOnCollision
 * on this object through SendMessage.
 */
using UnityEngine;

public class RC_CollisionChecker2D : MonoBehaviour {

	public string[] dangerousTags;
	public string methodNameOnCollision = "Damage";

	void OnTriggerStay2D(Collider2D col) {
		CheckCollision(col.gameObject);
	}

	void OnTriggerEnter2D(Collider2D col) {
		CheckCollision(col.gameObject);
	}

	void OnCollisionEnter2D(Collision2D col) {
		CheckCollision(col.gameObject);
	}

	void OnCollisionStay2D(Collision2D col) {
		CheckCollision(col.gameObject);
	}

	void CheckCollision(GameObject obj) {
		foreach (var tag in dangerousTags) {
			if (obj.tag == tag) {
				// Stay events repeat every physics step, so this fires again and again while
				// contact lasts; break sends at most one message per contact event.
				SendMessage(methodNameOnCollision);
				break;
			}
		}
		return;
	}
}
