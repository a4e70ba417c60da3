/*
 * Each frame, sets the game manager's state to the paired state for every listed key pressed that
 * frame; if several fire at once, the last matching entry wins.
 */
using UnityEngine;

public class RC_GameScreenTransitioner : MonoBehaviour
{
	[System.Serializable]
	public class KeyToState
	{
		public KeyCode key = KeyCode.RightArrow;
		public RC_GameManager.GameState state = RC_GameManager.GameState.None;
	};
	public KeyToState[] keyToStateList;
	
	private void Update()
	{
		// these are for debugging / testing
		foreach(KeyToState keyToState in keyToStateList)
		{
			if(Input.GetKeyDown(keyToState.key))
			{
				RC_GameManager.instance.CurrentGameState = keyToState.state;
			}
		}
	}
}
