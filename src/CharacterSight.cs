using UnityEngine;

public class CharacterSight : MonoBehaviour 
{
	public bool playerInSight;
	public Vector3 personalLastSighting;
	
	CircleCollider2D col;
	Vector3 previousSighting;

	/// <summary>
	/// Full cone width in degrees; 60 allows 30 either side of facing.
	/// </summary>
	public float fieldOfViewAngle = 60.0f;

	void Awake()
	{
		col = GetComponent<CircleCollider2D>();
	}

	/// <summary>
	/// Facing is transform.right times the parent's x scale, so a parent is required and flipping
	/// it turns the cone.
	/// </summary>
	void OnTriggerStay2D (Collider2D other)
	{
		//check to see if the player is in the AI's view
		if(other.gameObject.tag == "Player")
		{
			//we dont know if the player is visible
			playerInSight = false;
			//save the direction to the player
			Vector3 directionToPlayer = other.transform.position - transform.position;
			//calculate the angle to the player based on the forward direction 
			//of the AI and the direction the player is in
			float angle = Vector3.Angle(directionToPlayer, transform.right * transform.parent.localScale.x);
			//is the player in the vision cone in the direction AI is facing
			if(angle < fieldOfViewAngle * 0.5)
			{
				//A ray is cast to determine if anything is blocking the ai's view of the player

				//create a larget to ignore
				int ignoreEntityLayers = 1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Land") | 1 << LayerMask.NameToLayer("Default"); //add additional out layer masks to this if more are needed
				// Enemy, Land and Default colliders neither block the ray nor count as seen.
				int rayLayerMask = ~ignoreEntityLayers;
				// Ray length is the sight circle's radius.
				RaycastHit2D hit = Physics2D.Raycast(transform.position, directionToPlayer, col.radius, rayLayerMask);

				//do we see the player
				if(hit.collider != null && hit.collider.gameObject.tag == "Player")
				{
					//its in sight
					playerInSight = true;
				}
			}
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
		//the player has left the ai's view
		if(other.gameObject.tag == "Player")
		{
			playerInSight = false;
		}
	}	

}
