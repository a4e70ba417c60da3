/*
 * When an object whose tag matches this component's tag field enters the trigger, it can save
 * through the game manager and then loads levelName.
 */
using UnityEngine;
[RequireComponent(typeof(Collider2D))]
[AddComponentMenu("H2D/Game/Level Progressor", 2)]
/// <summary>
/// Proceeds to a new scene
/// </summary>
public class H2DLevelProgressor : MonoBehaviour
{
    public LayerMask layer;
    public string tag = "Player";
    public bool saveData = true;
    public string levelName = string.Empty;
    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == tag)
        {
            // The save is requested before the scene load so it runs first.
            if (saveData)
            {
                RC_GameManager.instance.SaveData();
            }
            RC_GameManager.instance.LoadScene(levelName);
        }
    }
}
