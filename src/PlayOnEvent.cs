/*
 * Plays the attached AudioSource when the chosen lifecycle event fires. For OnDisable and
 * OnDestroy it spawns a separate root "servitor" object instead, with a copy of the clip and
 * DestroyWhenSilent, so the sound continues after this object stops and the helper removes itself
 * once silent.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayOnEvent : MonoBehaviour {
	public enum EventMode {None, Start, OnEnable, OnDisable, OnDestroy};
	[SerializeField]
	private EventMode mode = EventMode.None;

	private AudioSource audiosrc;

	private GameObject servitor;

	void Awake () {
		audiosrc = GetComponent<AudioSource>();
	}

	void Start () {
		if (mode == EventMode.Start) {
			audiosrc.Play();
		}
	}

	void OnEnable() {
		// Re-enabling destroys any servitor left from an earlier disable, so its sound does not
		// overlap the new playback.
		if (servitor != null) {Destroy (servitor);
		}
		if (mode == EventMode.OnEnable) {
			audiosrc.Play();
		}
	}

	void OnDisable() {
		if (mode == EventMode.OnDisable) {
			servitor = new GameObject(this.name + " [servitor]", typeof(AudioSource), typeof(DestroyWhenSilent));
			servitor.GetComponent<AudioSource>().clip = audiosrc.clip;
			servitor.GetComponent<AudioSource>().Play();
		}
	}

	void OnDestroy() {
		if (mode == EventMode.OnDestroy) {
			servitor = new GameObject(this.name + " [servitor]", typeof(AudioSource), typeof(DestroyWhenSilent));
			servitor.GetComponent<AudioSource>().clip = audiosrc.clip;
			servitor.GetComponent<AudioSource>().Play();
		}
	}
}
