/*
 * Moves the object around a circle of radius amplitude in the XZ plane, centred on its start
 * position, at rate radians per second.
 */
using UnityEngine;

public class MotionTest : MonoBehaviour {
	public float rate;
	public float amplitude;
	Vector3 initial;
	void Start () {
		initial = transform.position;
	}

	void Update () {
		Vector3 pos = initial;
		pos.x = initial.x + Mathf.Sin(Time.time * rate) * amplitude;
		pos.z = initial.z + Mathf.Cos(Time.time * rate) * amplitude;
		transform.position = pos;
	}
}
