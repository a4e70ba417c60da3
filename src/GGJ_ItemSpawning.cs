/*
 * On Awake, spawns spawnCount prefabs, each picked at random from items, at random points inside
 * the attached box collider's area.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(BoxCollider2D))]
public class GGJ_ItemSpawning : MonoBehaviour {
	BoxCollider2D col;

	public List<GameObject> items = new List<GameObject>();
	public int spawnCount = 10;
	void Awake () {
		col = GetComponent<BoxCollider2D>();
		for(int i = 0; i < spawnCount; i++) {
			int index = Random.Range(0, items.Count);
			// The random offsets use the collider's world extents but are added to the transform
			// position, not to the bounds center.
			float posX = transform.position.x + Random.Range(-col.bounds.extents.x, col.bounds.extents.x);
			float posY = transform.position.y + Random.Range(-col.bounds.extents.y,col.bounds.extents.y);
			Instantiate(items[index], new Vector3(posX,posY,0),Quaternion.identity);
		}
	}
}
