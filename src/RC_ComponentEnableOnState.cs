/*
 * Sets a chosen component's enabled flag whenever the game manager reports entering a configured
 * state, and once at Start if that state is already current. The handler is subscribed only while
 * this object is enabled, so state changes made while it is disabled leave the component
 * untouched.
 */
using UnityEngine;

public class RC_ComponentEnableOnState : MonoBehaviour
{
    [Tooltip("The state that will trigger the enable/disable")]
    public RC_GameManager.GameState state;
    [Tooltip("The component that will be turned on/off")]
    public MonoBehaviour component;
    [Tooltip("Wether the component should be enabled or disabled")]
    public bool enableComponent = true;

    /// <summary>
    /// Covers a state that was already current before this script started listening for changes.
    /// </summary>
    void Start()
    {
        if (RC_GameManager.instance.CurrentGameState == state)
        {
            component.enabled = enableComponent;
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
        // Only entering the matching state sets the component; other states leave it as it is.
        if (next == state)
        {
            component.enabled = enableComponent;
        }
    } 
}
