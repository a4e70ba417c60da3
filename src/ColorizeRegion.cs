using UnityEngine;

public class ColorizeRegion : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == "Player")
		{
			//applies to sprites only
			SpriteColorizer[] renderers = other.gameObject.GetComponentsInChildren<SpriteColorizer>();
			//set all the sprites in the player to a new random color
			for(int i=0; i < renderers.Length; i++)
			{
				if(renderers[i] != null)
				{
					// Each SpriteColorizer on the player or its children picks its own random
					// colours.
					renderers[i].RandomizeSpriteColors();
				}
			}
		}
	}
}
