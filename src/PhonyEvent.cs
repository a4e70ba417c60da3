/*
 * Plays a Phony sound when chosen Unity events reach this object, with each event gated by its own
 * bool. A non-empty referenceSound is looked up by id in the manager; otherwise the inline
 * uniqueSound definition is played. Most events attach the sound to this transform using latch,
 * while disable and destroy play it at the current position. Trigger events also keep the latest
 * looping sound so that leaving the trigger can end it.
 */
using UnityEngine;

[AddComponentMenu ("Audio/Sound Event")]
public class PhonyEvent : MonoBehaviour {

	public string referenceSound;
	public Phony.PhonySound uniqueSound;
	public Phony.LatchMode latch;

	/// <summary>
	/// Latest looping sound started by a trigger entry; only looping sounds are kept here, since
	/// one-shots end by themselves.
	/// </summary>
	GameObject soundObject;

	public bool onEnable, onDisable, onVisible, onInvisible, onDestroyed, onCollision, onTrigger, onMouseDown, onMouseEnter;	

	void OnEnable () {
		if (onEnable) {
			if (referenceSound != string.Empty) {
				Phony.Instance.PlaySound (referenceSound, transform, latch);
			} else {
				Phony.Instance.PlaySound (uniqueSound, transform, latch);
			}
		}
	}

	/// <summary>
	/// Plays Static at the current position rather than latched, so the sound is not tied to an
	/// object that is going away; a Child sound would be destroyed along with its parent.
	/// </summary>
	void OnDisable() {
		if (onDisable) {
			if (referenceSound != string.Empty) {
				Phony.Instance.PlaySound (referenceSound, transform.position);
			} else {
				Phony.Instance.PlaySound (uniqueSound, transform.position);
			}
		}
	}

	void OnBecameVisible() {
		if (onVisible) {
			if (referenceSound != string.Empty) {
				Phony.Instance.PlaySound (referenceSound, transform, latch);
			} else {
				Phony.Instance.PlaySound (uniqueSound, transform, latch);
			}
		}
	}

	void OnBecameInvisible() {
		if (onInvisible) {
			if (referenceSound != string.Empty) {
				Phony.Instance.PlaySound (referenceSound, transform, latch);
			} else {
				Phony.Instance.PlaySound (uniqueSound, transform, latch);
			}
		}
	}

	void OnDestroy() {
		if (onDestroyed) {
			if (referenceSound != string.Empty) {
				Phony.Instance.PlaySound (referenceSound, transform.position);
			} else {
				Phony.Instance.PlaySound (uniqueSound, transform.position);
			}
		}
	}

	void OnCollisionEnter (Collision collision)
	{
		if (onCollision) {
			if (referenceSound != string.Empty) {
				Phony.Instance.PlaySound (referenceSound, transform, latch);
			} else {
				Phony.Instance.PlaySound (uniqueSound, transform, latch);
			}
		}
	}

	/// <summary>
	/// The same onCollision flag drives both the 3D and 2D collision callbacks, and onTrigger
	/// likewise drives both trigger pairs.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (onCollision) {
			if (referenceSound != string.Empty) {
				Phony.Instance.PlaySound (referenceSound, transform, latch);
			} else {
				Phony.Instance.PlaySound (uniqueSound, transform, latch);
			}
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (onTrigger)
		{
			// A looping sound left from an earlier entry stops looping before a new one is kept.
			if (soundObject != null)
				soundObject.GetComponent<AudioSource> ().loop = false;
			if (referenceSound != string.Empty) {
				// Looping sounds are kept so that OnTriggerExit can end them; the loop flag comes
				// from the looked-up definition.
				if (Phony.Instance.FindSound (referenceSound).loop) {
					soundObject = Phony.Instance.PlaySound (referenceSound, transform, latch);
				} else {
					Phony.Instance.PlaySound (referenceSound, transform, latch);
				}
			} else {
				if (uniqueSound.loop) {
					soundObject = Phony.Instance.PlaySound (uniqueSound, transform, latch);
				} else {
					Phony.Instance.PlaySound (uniqueSound, transform, latch);
				}
			}
		}
	}

	/// <summary>
	/// Turning loop off lets the clip finish its current pass, and once it stops playing, Phony's
	/// Update destroys the object.
	/// </summary>
	void OnTriggerExit (Collider other) {
		if (onTrigger && soundObject != null) {
			soundObject.GetComponent<AudioSource> ().loop = false;
			soundObject = null;
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (onTrigger)
		{
			// A looping sound left from an earlier entry stops looping before a new one is kept.
			if (soundObject != null)
				soundObject.GetComponent<AudioSource> ().loop = false;
			if (referenceSound != string.Empty) {
				if (Phony.Instance.FindSound (referenceSound).loop) {
					soundObject = Phony.Instance.PlaySound (referenceSound, transform, latch);
				} else {
					Phony.Instance.PlaySound (referenceSound, transform, latch);
				}
			} else {
				if (uniqueSound.loop) {
					soundObject = Phony.Instance.PlaySound (uniqueSound, transform, latch);
				} else {
					Phony.Instance.PlaySound (uniqueSound, transform, latch);
				}
			}
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (onTrigger && soundObject != null) {
			soundObject.GetComponent<AudioSource> ().loop = false;
			soundObject = null;
		}
	}


	/// <summary>
	/// OnMouseDown and OnMouseEnter are only called when this object has a collider.
	/// </summary>
	void OnMouseDown() {
		if (onMouseDown) {
			if (referenceSound != string.Empty) {
				Phony.Instance.PlaySound (referenceSound, transform, latch);
			} else {
				Phony.Instance.PlaySound (uniqueSound, transform, latch);
			}
		}
	}

	void OnMouseEnter() {
		if (onMouseEnter) {
			if (referenceSound != string.Empty) {
				Phony.Instance.PlaySound (referenceSound, transform, latch);
			} else {
				Phony.Instance.PlaySound (uniqueSound, transform, latch);
			}
		}
	}
}
