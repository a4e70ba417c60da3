/*
 * Turns a list of MonoBehaviours on or off depending on whether the game manager's state is one of
 * the listed states. Start sets them from the current state. After that, the state-changed event
 * updates them on each new state, but only while this component is enabled and subscribed.
 */
using UnityEngine;
using System.Collections.Generic;

public class RC_ComponentsEnableOnState : MonoBehaviour
{
	
	[Tooltip("The states that will trigger the enable/disable")]
	public RC_GameManager.GameState[] states;
	[Tooltip("Wether the components should be enabled or disabled")]
	public bool enableComponents = true;
	[Tooltip("The components that will be turned on/off")]
	public List<MonoBehaviour> components = new List<MonoBehaviour>();

	void Start()
	{
		RC_GameManager.GameState current = RC_GameManager.instance.CurrentGameState;
		foreach (MonoBehaviour component in components) {
			
			//reset all to opposite
			component.enabled = !enableComponents;

			foreach (RC_GameManager.GameState state in states) {
				if (state == current) {
					component.enabled = enableComponents;
				}
			}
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
		foreach (MonoBehaviour component in components) 
		{
			// Each component starts at the opposite of enableComponents and takes enableComponents
			// only if the incoming state matches a listed one; with an empty states array every
			// component gets !enableComponents.
			bool shouldBeEnabled = !enableComponents; 
			
			foreach (RC_GameManager.GameState state in states)
			{
				if (next == state)
				{
					shouldBeEnabled = enableComponents;
					break;
				}
			}
			if (component.enabled != shouldBeEnabled) 
			{
				component.enabled = shouldBeEnabled;
			}
		}
	}
}
