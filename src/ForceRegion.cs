/*
 * Pushes rigidbodies inside its trigger along the object's up vector, weaker the farther away they
 * are. It can instead fire a single radial burst at start that skips Player-tagged bodies and then
 * destroys the region.
 */
using UnityEngine;
public class ForceRegion : MonoBehaviour 
{
	public enum ForceRegionType
	{
		Repel,
		Attract,
		Blow,
		Suck
	}

	public ForceRegionType forceType = ForceRegionType.Repel;
	public bool fireOnce = false;
  public float forceRadius = 5.0f;
	public float forcePower = 10.0f;
	public Vector2 forceDirection = new Vector2(1,0);
  public float maxDistance = 10;

	// Use this for initialization
	void Start () 
	{
		if (fireOnce == true)
				ApplyForce();

    // Runs after any one-shot burst and replaces whatever direction the inspector set.
    forceDirection = transform.up;
	}

	void OnTriggerStay2D(Collider2D other)
	{
		//the object is not a rigidbody, ignore it
		if(other.GetComponent<Rigidbody2D>() == null)
			return;

    float distance = Vector3.Distance(transform.position, other.gameObject.transform.position);
    
    // Falls off linearly: with maxDistance 10 and a body 4 away, force is forcePower times 0.6.
    float force = forcePower * ((maxDistance-distance)/maxDistance);

		// Applied as an impulse on every physics step the body stays inside.
		other.GetComponent<Rigidbody2D>().AddForce(forceDirection * force, ForceMode2D.Impulse);
	}

  void ApplyForce()
  {
    Vector3 explosionPos = transform.position;
    Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, forceRadius);
    foreach (Collider2D hit in colliders)
    {
      //unecesary but leaving for now
      if (hit && hit.GetComponent<Rigidbody2D>())
      {
        if (hit.tag != "Player")
        {
          AddExplosionForce(hit.GetComponent<Rigidbody2D>(), forcePower, explosionPos, forceRadius);
        }
      }
    }
      //we fire it once destroy the trigger
    if (fireOnce == true)
      Destroy(this.gameObject);
  }

	public void AddExplosionForce (Rigidbody2D body, float expForce, Vector3 expPosition, float expRadius)
	{
		var dir = (body.transform.position - expPosition);
		// Scales by closeness to the centre: with radius 5 and a body 2 away, calc is 0.6, and at
		// or past the radius it clamps to zero.
		float calc = 1 - (dir.magnitude / expRadius);
		Debug.Log("calc=" + calc);
		if (calc <= 0) {
			calc = 0;
		}
		
		body.AddForce(dir.normalized * expForce * calc);
	}
}
