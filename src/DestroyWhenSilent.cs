/*
 * Destroys its game object on the first frame its AudioSource is not playing.
 */
using UnityEngine;

public class DestroyWhenSilent : MonoBehaviour {
	AudioSource src;
	void Start() {
		src = GetComponent<AudioSource>();
	}

	void Update() {
		if (!src.isPlaying) {
			Destroy(gameObject);
		}
	}
}
