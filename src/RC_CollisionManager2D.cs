/*
 * When it enters a trigger tagged Danger, damages this object's H2DCharacterStats and pushes it
 * away from the other object. Damage and knockback come from that object's RC_DamageArea, or both
 * default to 1.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Animator))]
[AddComponentMenu("Recourse/Character/Collision Manager")]
public class RC_CollisionManager2D : MonoBehaviour {

	private H2DCharacterStats stats;

	void Start () {
		stats = GetComponent<H2DCharacterStats>();	
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Danger") {

			RC_DamageArea da = other.gameObject.GetComponent<RC_DamageArea>();
			float damage = (da != null) ? da.damage : 1;
			int knockback = (da != null) ? da.knockback : 1;

			Vector2 direction = new Vector2(
				transform.position.x - other.transform.position.x,
				transform.position.y - other.transform.position.y
			);
			// knockback / 3 is integer division: 1 or 2 gives no push, 3 to 5 give 250 times the
			// offset, 10 gives 750. The offset is not normalised, so the push also grows with the
			// distance between centres.
			stats.Damage(damage, direction * (250 * (knockback / 3)));
		}
	}

	void OnTriggerStay2D(Collider2D other) {
	}

	void OnTriggerExit2D(Collider2D other) {
	}


	void OnCollisionEnter2D(Collision2D coll) {
	}

	void OnCollisionStay2D(Collision2D coll) {
	}

	void OnCollisionExit2D(Collision2D coll) {
	}
}
