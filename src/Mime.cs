using UnityEngine;

/// <summary>
/// Copies the target's position every frame and removes itself once the target is destroyed.
/// </summary>
public class Mime : MonoBehaviour {

	public Transform target;

	// Use this for initialization
	void Start () {
		Refresh ();
	}
	
	// Update is called once per frame
	void Update () {
		Refresh ();
	}

	void Refresh() {
		if (target == null) {
			// Only this component is destroyed, so the GameObject stays where it last was.
			Destroy (this);
			return;
		}

		transform.position = target.position;
	}
}
