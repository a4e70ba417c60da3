using UnityEngine;

/// <summary>
/// Added to each sound object: starts it once the clip has been imprinted, then hands it to the
/// manager.
/// </summary>
public class PhonyPlayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Refresh ();
	}
	
	// Update is called once per frame
	void Update () {
		Refresh ();
	}

	void Refresh() {
		AudioSource src = GetComponent<AudioSource> ();

		if (src.clip != null) {
			src.Play ();

			Phony.Instance.ManageSound (src);

			// Removing this component makes playback start once, not every frame.
			Destroy (this);
		}

		// A pitch of exactly 0 would never advance, so the object is discarded.
		if (src.pitch == 0) {
			Destroy (gameObject);
		}
	}
}
