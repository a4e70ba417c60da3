/*
 * Picks one sprite at random from spriteList at start; an empty list leaves the current sprite in
 * place.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RandomSprite : MonoBehaviour {

	public Sprite[] spriteList; 

	void Start () 
	{
		if(spriteList.Length > 0)
		{
			int randomSpriteIndex = Random.Range(0, spriteList.Length);
			GetComponent<SpriteRenderer>().sprite = spriteList[randomSpriteIndex];
		}
	}
}
