/*
 * Shared level-exit logic: Progress optionally calls SaveData on the game manager, then loads
 * nextLevelName as a single scene.
 */
using UnityEngine;
public class RC_LevelProgressorBase : MonoBehaviour {
	public string playerTag = "Player";
	public bool saveOnEnter = true;
	public string nextLevelName = string.Empty;

	protected void Progress () {
		if (saveOnEnter) {
			RC_GameManager.instance.SaveData ();
		}
		RC_GameManager.instance.LoadScene (nextLevelName);
	}
}
