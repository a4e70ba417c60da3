using UnityEngine;

/// <summary>
/// Class that can be populated with animation events to destroy the gameobject the 
/// animator component is attached to.
/// </summary>
[AddComponentMenu("H2D/Animation/Destroy Event")]
[RequireComponent (typeof (Animator))]
public class H2DDestroyFromAnimationEvent : MonoBehaviour
{
    /// <summary>
    /// Destroy the gameobject this script is attached to
    /// </summary>
    public void DestroySelf()
    {
        // Destroys the whole GameObject, including the Animator and the clip calling this event.
        Destroy(this.gameObject);
    }
}
