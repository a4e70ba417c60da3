/*
 * Loads a randomly chosen scene from levelNames once its RC_GameScreen has finished showing.
 */
using UnityEngine;

[RequireComponent(typeof(RC_GameScreen))]
public class LoadRandomLevel : MonoBehaviour {

    public string[] levelNames;
    RC_GameScreen screen;
    // Use this for initialization
    void Start ()
    {
        screen = GetComponent<RC_GameScreen>();
        screen.OnDidShow += LoadLevel;
    }

    void LoadLevel() {
        // Unsubscribing first makes the load happen once.
        screen.OnDidShow -= LoadLevel;
        RC_GameManager.instance.LoadScene(levelNames[Random.Range(0, levelNames.Length)]);
    }
}
