/*
 * When an object tagged destroyTag enters the trigger, its parent object is destroyed and a fresh
 * objectToRecreate spawns at recreatePosition, unrotated.
 */
using UnityEngine;

public class DestroyAndRecreate : MonoBehaviour 
{
	public GameObject objectToRecreate;
	public Transform recreatePosition;
	public string destroyTag = "Selectable";

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == destroyTag)
		{
			Destroy(other.gameObject.transform.parent.gameObject);
			Instantiate(objectToRecreate, recreatePosition.position, Quaternion.identity);
		}
	}
}
