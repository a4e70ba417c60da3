/*
 * Data on a 2D collider giving damage, damage type and knockback (0 to 10), which
 * RC_CollisionManager2D reads on contact.
 */
using UnityEngine;

[AddComponentMenu("Recourse/Game/Damage Area")]
[RequireComponent(typeof(Collider2D))]
public class RC_DamageArea : MonoBehaviour {

	public float damage = 1f;
	public DamageType damageType = DamageType.Physical;
	[Range(0,10)]
	public int knockback = 1;

	public enum DamageType {
		None,
		Physical,
		Impact,
		Slash,
		Puncture,
		Fire,
		Explosive,
		Freezing,
		Electric,
		Poison,
		Corrosive,
		Splash
	}
}
