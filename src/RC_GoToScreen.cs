/*
 * Waits timeToWait seconds after the attached RC_GameScreen raises OnDidShow, then sets the game
 * manager's state. Each show starts its own coroutine, so repeated shows within the wait cause
 * repeated state changes.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RC_GameScreen))]
public class RC_GoToScreen : MonoBehaviour
{
	public RC_GameManager.GameState state = RC_GameManager.GameState.Playing;
	public float timeToWait = 2f;
	
	private void Start()
	{
		GetComponent<RC_GameScreen>().OnDidShow += Activate;
	}
	
	private void OnDestroy()
	{
		GetComponent<RC_GameScreen>().OnDidShow -= Activate;
	}
	
	private void Activate()
	{
		StartCoroutine(Go());
	}
	
	private IEnumerator Go()
	{
		yield return new WaitForSeconds(timeToWait);
		RC_GameManager.instance.CurrentGameState = state;
	}
}
