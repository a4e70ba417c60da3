using UnityEngine;

public class PositionMover : MonoBehaviour 
{
	public Vector2 direction;
	public float speed;

	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Moves direction times speed units per second; the length of direction scales speed, and
		// z becomes 0.
		transform.position = new Vector2(transform.position.x + direction.x * (speed * Time.deltaTime), transform.position.y + direction.y  * (speed * Time.deltaTime));
	}
}
