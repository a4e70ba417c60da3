using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script will play a random audio clip from a provided list after a random delay.
/// The AudioSource on gameObject will not need an Audio Clip referenced for it to work.
/// This script needs to be attached to any GameObject that has an AudioSource
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class PlayFromList : MonoBehaviour {

	private AudioSource src;
	public List<AudioClip> audioList = new List<AudioClip>();

	public float loopDelayMin = 1f; 
	public float loopDelayMax = 2f;
	private bool canLoop = true;

	private void Awake() {
		src = GetComponent<AudioSource>();
	}

	private void Update() {
		// canLoop stops a new coroutine from starting each frame while one is waiting.
		if (src.isPlaying == false && canLoop) {
			StartCoroutine("PlaySound");
		}
	}

	private IEnumerator PlaySound() {
		canLoop = false;
		// The float Range includes both ends; a min above the max just gives a delay between the
		// two.
		yield return new WaitForSeconds (Random.Range(loopDelayMin, loopDelayMax));

		// An empty list throws here and leaves canLoop false, which stops further attempts.
		src.clip = audioList [Random.Range (0, audioList.Count)];
		src.Play ();
		canLoop = true;
	}
}
