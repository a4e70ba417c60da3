/*
 * Sets the target GameObject active or inactive, as shouldEnable says, when the game manager's
 * state equals the chosen state. It checks once at Start and then on each state change while this
 * component is enabled. Leaving that state does not undo the change.
 */
using UnityEngine;

public class RC_EnableOnState : MonoBehaviour {


	[Tooltip("The target object that will be turned on/off")]
	public GameObject target;
	[Tooltip("Wether the components should be enabled or disabled")]
	public bool shouldEnable = true;
	[Tooltip("The state that will trigger the enable/disable")]
	public RC_GameManager.GameState state = RC_GameManager.GameState.None;
	
	void Start(){

		if (RC_GameManager.instance.CurrentGameState == state) {
			target.SetActive (shouldEnable);
		}
	}


	void OnEnable()
	{
		RC_GameManager.OnGameStateChanged += OnStateChange;
	}
	
	void OnDisable()
	{
		RC_GameManager.OnGameStateChanged -= OnStateChange;
	}
	
	void OnStateChange(RC_GameManager.GameState current, RC_GameManager.GameState next)
	{
		if (next == state) {

			target.SetActive (shouldEnable);

		}

	}
}
