/*
 * Shows a sequence of strings in uiText when its RC_GameScreen appears, then sets the game
 * manager's state to stateAtEnd. OnWillShow copies textList and shows the first entry at once.
 * OnDidShow starts a coroutine that shows each remaining entry for timeForText seconds and changes
 * the state once the copy is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(RC_GameScreen))]
public class RC_ScreenCountdown : MonoBehaviour
{
	public Text uiText;
	public Button uiButton;
	public List<string> textList = new List<string>();
	public float timeForText = 1f;
	public RC_GameManager.GameState stateAtEnd = RC_GameManager.GameState.Playing;
	public List<string> _internalList = new List<string>();
	
	private void Awake()
	{
		GetComponent<RC_GameScreen>().OnWillShow += Reset;
		GetComponent<RC_GameScreen>().OnDidShow += InitCountdown;
	}
	
	private void Reset()
	{
		// make a copy of the list
		_internalList = new List<string>(textList);
		// textList needs at least one entry; indexing an empty copy throws.
		uiText.text = _internalList[0];
		_internalList.RemoveAt(0);
	}
	
	private void InitCountdown()
	{
		StartCoroutine(StartTimer());
	}
	
	private IEnumerator StartTimer()
	{
		// Example with textList "3","2","1": Reset shows "3", then this shows "2", waits, shows
		// "1", waits, and the next call finds the list empty and sets the state.
		if(_internalList.Count > 0)
		{
			uiText.text = _internalList[0];
			_internalList.RemoveAt(0);
			yield return new WaitForSeconds(timeForText);
			StartCoroutine(StartTimer());
		}
		else
		{
			RC_GameManager.instance.CurrentGameState = stateAtEnd;
		}
	}
}
