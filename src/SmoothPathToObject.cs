/*
 * Moves target through each object's position in turn with iTween, starting each next move from
 * the completion callback and looping unless fireOnce is set.
 */
using UnityEngine;

public class SmoothPathToObject : MonoBehaviour 
{
	public string easeingType = "easeInExpo";

	public bool fireOnce = false;
	public float animationTime = 2.0f;
	public float animationDelay;

	public bool orientToPath = true;
	public float rotationTime = 0.25f;
	
	public GameObject target;
	public GameObject[] objects;

	private int currentIndex = 0;
	private int maxIndex = 0;

	// Use this for initialization
	void Start () 
	{
		// objects needs at least one entry, since the first move reads objects[0].
		maxIndex = objects.Length-1;
		startAnimation();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void startAnimation()
	{
		GameObject currentObj = objects[currentIndex];
		
		iTween.MoveTo(target, iTween.Hash("position", currentObj.transform.position, "orienttopath", orientToPath, "time", animationTime, "looktime", rotationTime, "delay", animationDelay, "easeType", easeingType, "oncomplete", "animationComplete"));
	}

	void animationComplete()
	{
		// With three objects maxIndex is 2: the index goes 0, 1, 2, then 3 fails the test and
		// wraps to 0.
		if((currentIndex += 1) <= maxIndex)
		{
			startAnimation();
		}
		else 
		{
			currentIndex = 0;
			
			if(fireOnce == false)
			{
				startAnimation();
			}
		}	
	}
}
