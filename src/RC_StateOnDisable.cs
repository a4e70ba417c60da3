/*
 * Sets the game manager's state to the chosen state whenever this component is disabled, including
 * when its GameObject is deactivated or destroyed.
 */
using UnityEngine;

public class RC_StateOnDisable : MonoBehaviour
{
	public RC_GameManager.GameState state = RC_GameManager.GameState.None;
	
	private void OnDisable()
	{
		RC_GameManager.instance.CurrentGameState = state;
	}
}
