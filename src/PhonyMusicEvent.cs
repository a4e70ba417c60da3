/*
 * Switches music through Phony.PlayChannel when chosen Unity events reach this object, with each
 * event gated by its own bool. Every call uses the default non-parallel mode, so the chosen track
 * fades in while the others fade out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu ("Audio/Music Event")]
public class PhonyMusicEvent : MonoBehaviour {

	/// <summary>
	/// Track id passed to PlayChannel, which registers a channel for it on first use.
	/// </summary>
	public string referenceTrack;
	public Phony.PhonyTrack uniqueTrack;

	public bool onEnable, onDisable, onVisible, onInvisible, onDestroyed, onCollisionEnter, onCollisionExit, onTriggerEnter, onTriggerExit;	

	void OnEnable () {
		if (onEnable) {
			if (referenceTrack != string.Empty) {
				// Started by name, the coroutine waits 0.2 seconds of scaled time before
				// switching; if the GameObject is deactivated first, the coroutine stops and no
				// switch happens.
				StartCoroutine ("OnEnableDelay");
			}
		}
	}

	IEnumerator OnEnableDelay () {
		yield return new WaitForSeconds (0.2f);
		Phony.Instance.PlayChannel (referenceTrack, false);
	}

	void OnDisable() {
		if (onDisable) {
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	void OnBecameVisible() {
		if (onVisible) {
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	void OnBecameInvisible() {
		if (onInvisible) {
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	void OnDestroy() {
		if (onDestroyed) {
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	/// <summary>
	/// Enter and exit flags are separate, so an object can switch music on entering, on leaving, or
	/// both, and the 3D and 2D callbacks share them.
	/// </summary>
	void OnCollisionEnter (Collision collision)
	{
		if (onCollisionEnter) {
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	void OnCollisionExit(Collision collision)
	{
		if (onCollisionExit) {
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if (onCollisionEnter) {
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	void OnCollisionExit2D(Collision2D coll)
	{
		if (onCollisionExit) {
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (onTriggerEnter)
		{
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (onTriggerExit) {
			Phony.Instance.PlayChannel (referenceTrack);
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (onTriggerEnter)
		{
			if (referenceTrack != string.Empty) {
				Phony.Instance.PlayChannel (referenceTrack);
			}
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (onTriggerExit) {
			Phony.Instance.PlayChannel (referenceTrack);
		}
	}
}
