/*
 * Plays the attached AudioSource when the one chosen 2D contact event occurs: collision enter or
 * exit, or trigger enter or exit. With the default None, every handler ignores its event, and
 * Unity sends these only to objects with 2D colliders.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayOnHit2DEvent : MonoBehaviour {
	public enum Hit2DEventMode {None, OnCollisionEnter, OnCollisionExit, OnTriggerEnter, OnTriggerExit};
	[SerializeField]
	private Hit2DEventMode mode = Hit2DEventMode.None;

	private AudioSource audiosrc;
	private GameObject servitor;

	void Awake () {
		audiosrc = GetComponent<AudioSource>();
	}

	void OnCollisionEnter2D(Collision2D col) {
		if (mode == Hit2DEventMode.OnCollisionEnter) {
			// Play restarts the clip from the beginning if it is already playing.
			audiosrc.Play();
		}
	}
	
	void OnCollisionExit2D(Collision2D col) {
		if (mode == Hit2DEventMode.OnCollisionExit) {
			audiosrc.Play();
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (mode == Hit2DEventMode.OnTriggerEnter) {
			audiosrc.Play();
		}
	}
	
	void OnTriggerExit2D(Collider2D col) {
		if (mode == Hit2DEventMode.OnTriggerExit) {
			audiosrc.Play();
		}
	}
}
