/*
 * On a press of the named input button, asks Phony to play the named sound on targetGameObject,
 * else on targetTransform, else at targetVector; latch applies only to the first two.
 */
using UnityEngine;

public class PlayOnInput : MonoBehaviour {
	public string input;
	public string sound;
	public GameObject targetGameObject;
	public Transform targetTransform;
	public Vector3 targetVector;
	public Phony.LatchMode latch;

	void Start () {
	}
	
	void Update () {
		if (Input.GetButtonDown(input)) {
			if (targetGameObject != null) {
				Phony.Instance.PlaySound(sound, targetGameObject, latch);
			} else if (targetTransform != null) {
				Phony.Instance.PlaySound(sound, targetTransform, latch);
			} else {
				Phony.Instance.PlaySound(sound, targetVector);
			}
		}
	}
}
