/*
 * Plays the attached AudioSource when the one chosen 3D contact event occurs: collision enter or
 * exit, or trigger enter or exit. With the default None, every handler ignores its event.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayOnHit3DEvent : MonoBehaviour {
	public enum Hit3DEventMode {None, OnCollisionEnter, OnCollisionExit, OnTriggerEnter, OnTriggerExit};
	[SerializeField]
	private Hit3DEventMode mode = Hit3DEventMode.None;

	private AudioSource audiosrc;
	private GameObject servitor;

	void Awake () {
		audiosrc = GetComponent<AudioSource>();
	}

	void OnCollisionEnter(Collision col) {
		if (mode == Hit3DEventMode.OnCollisionEnter) {
			// Play restarts the clip if it is already sounding.
			audiosrc.Play();
		}
	}
	
	void OnCollisionExit(Collision col) {
		if (mode == Hit3DEventMode.OnCollisionExit) {
			audiosrc.Play();
		}
	}

	void OnTriggerEnter(Collider col) {
		if (mode == Hit3DEventMode.OnTriggerEnter) {
			audiosrc.Play();
		}
	}
	
	void OnTriggerExit(Collider col) {
		if (mode == Hit3DEventMode.OnTriggerExit) {
			audiosrc.Play();
		}
	}
}
