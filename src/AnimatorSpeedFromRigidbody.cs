using UnityEngine;
 
/// <summary>
/// Both components are fetched in Start and read every frame, so they must exist.
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody2D))]
public class AnimatorSpeedFromRigidbody : MonoBehaviour {
    private Animator anim;
    private Rigidbody2D rb;
    [Tooltip("If the RigidBody velocity exceeds this value, the Animator will start")]
    public float threshold = 15.0f;
    [Tooltip("Animator speed is RigidBody velocity * the value")]
    public float multiplier = 0.1f;
 
    void Start () {
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
    }
 
    void Update () {
        float speed = rb.velocity.magnitude;
        // At or below the threshold the animation stays frozen; above it the animator runs at
        // speed * multiplier, e.g. speed 20 with multiplier 0.1 gives animator speed 2.
        anim.speed = (speed > threshold) ? speed * multiplier : 0;
    }
}
