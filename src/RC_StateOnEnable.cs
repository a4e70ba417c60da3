/*
 * Makes the configured state the game manager's current state each time this object is enabled.
 */
using UnityEngine;

public class RC_StateOnEnable : MonoBehaviour
{
    public RC_GameManager.GameState state = RC_GameManager.GameState.None;

    void OnEnable()
    {
        RC_GameManager.instance.CurrentGameState = state;
    }
}
