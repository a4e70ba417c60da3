/*
 * Activates or deactivates the assigned target GameObject through two public parameterless
 * methods.
 */
using UnityEngine;

public class RC_EnableGameObject : MonoBehaviour {

	public GameObject target;



	public void EnableGameObject () {
		target.SetActive (true);
	}
	
	public void DisableGameObject () {
		target.SetActive (false);
	}
}
