using UnityEngine;

[RequireComponent (typeof (Rigidbody2D))]       // Requres a Rigidbody2D
[RequireComponent(typeof (Animator))]           // Requires an Animator component
[AddComponentMenu("H2D/Character/Character Controller")]
public class H2DCharacterController : MonoBehaviour
{
    [Header("Jump Settings")]
    public InAirMovementType airMovement = InAirMovementType.AppliedForce;      // A flag to set how to handle horizontal-axis movement while in the air

	public bool canRun = false;
    [Header("Movement Settings")]
    public bool canCrouch = true;	    // whether the character can perform the crouching or sliding action. Be sure to create a trigger for the collider

    public float crouchSpeed = 1.5f;    // the crouch speed of the character 
    public float walkSpeed = 5f;        // speed of the character
    public float runSpeed = 7f;         // run (sprint) speed of the character
    public float acceleration = 5f;     // acceleration of the character

    public float jumpForce = 549f;      // amount of force to jump the character. Adjust this value based on the character's jump height and type of game
    public float jumpBoost = 680f;      // amount of force to correctly boost a jump from crouching.

    public int airJumpsAllowed = 1;     // whether to enable double / multiple jumps
    public bool airJumpPowerDegrades = true;    // whether to degrade the jump power for each additional jump

	[Range (0.01f, 0.99f)]
	public float degradeMultiplier = 0.9f;      // the jump power degrade multipler (if multiple jumps is swithced ON)
    public bool superJumpFromCrouch = true;     // whether to perform a 'super' jump from the crouch position
    [Header("Other Settings")]
    public bool mirrorAnimation = false;        // mirror the animation (good for opposite direction movement)

    public bool canAttack = true;       // whether to attack with the character (default Axis assignments are: attack = Left Control / Fire1, crouch = Down arrow)
    public Transform groundCheck;       // attach an object (empty game object) at the character's feet to detect the ground
    public LayerMask whatIsGround;      // the 'ground' layer

    [Header("Audio Settings")]
    public AudioClip jumpSound;         // SFX to play when the character jumps
    public AudioClip doubleJumpSound;   // SFX to play when the character double jumps

    private bool _facingRight = true;       // the direction the character is facing
    private Animator _anim;                 // the animator
    private bool _grounded = false;         // whether the character is in air
    private float _groundRadius = 0.05f;    // the ground radius
    private bool _crouched = false;         // check whether character is crouching
    private bool _isRunning = false;        // check is the character is running (sprinting).
    private float _horizontalMovement = 0;  // the horizontal movement
    private float _verticalMovement = 0;    // the vertical movement
    private int _airJumpsPerformed;         // Number of air jumps performed
    private float _lastJumpForce;           // The last force used to jump with

    void Start () 
    {
        _anim = GetComponent<Animator>();
        _lastJumpForce = this.jumpForce;

        if(mirrorAnimation)
        {
            _facingRight = false;
        }
    }
	
    /// <summary>
    /// Handle physics calcuations
    /// </summary>
	void FixedUpdate () 
    {
        // Check whether the character is grounded or not
        _grounded = Physics2D.OverlapCircle(groundCheck.position, _groundRadius, whatIsGround);
        // Ground reset must run before the early return below so air jumps and force refill every
        // grounded step.
        _anim.SetBool("Ground", _grounded);

        // Set the vSpeed
        _anim.SetFloat("vSpeed", GetComponent<Rigidbody2D>().velocity.y);
        _anim.SetBool("Crouching", _crouched);

        // Handle actions in a 'grounded' state
        if (_grounded)
        {
            _airJumpsPerformed = 0;
            _lastJumpForce = this.jumpForce;
        }
        else
        {
            // With None, airborne steps return before reading input, so facing, speed and the
            // one-way platform setting stay frozen.
            if (airMovement == InAirMovementType.None)
            {
                // Prevent any movement code execution while airborne
                return;
            }
        }


        // allow the player to pass through the platform ("one-way" platform game object)
        // check that the character is in the 'Player' layer - set it in the inspector
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("OneWayPlatform"), (GetComponent<Rigidbody2D>().velocity.y > 0));

        // horizontal movement - retrieve the default horizonal input axis 
        // clamping the walking/running speed to one-directional speed (-1 or 1)
        _horizontalMovement = Input.GetAxis("Horizontal");

        // vertical movement - retrieve the default vertical input axis 
        _verticalMovement = Input.GetAxis("Vertical");

        // clamping the movement
        _horizontalMovement = _horizontalMovement > 0.2f ? 1 : _horizontalMovement < -0.2f ? -1 : 0;
        
        if(_grounded)
        {
            ApplyForce(_horizontalMovement * MovementSpeed());
        }
        else if(airMovement == InAirMovementType.AppliedForce)
        {
            ApplyForce(_horizontalMovement * MovementSpeed());
        }
        else
        {
            SetForce(_horizontalMovement * MovementSpeed());
        }

        // Reverse character's direction
        if ((_horizontalMovement > 0 && _facingRight == false))
        {
            FlipDirection();
        }
        else if ((_horizontalMovement < 0 && _facingRight == true))
        {
            FlipDirection();
        }
    } // end of [FixedUpdate]
	
    /// <summary>
    /// Handle jumping, crouching and running input
    /// </summary>
	void Update () 
    {
        #region Jumping
        // Jump controller
        // Only allow jumping if the character's restitution is below 20f which allows for bounce to occur. Set this value to whatever suits your gameplay.
        if (Input.GetButtonDown("Jump") && _grounded && GetComponent<Rigidbody2D>().velocity.y < 20f)
        {
            // Clears Ground at once, as _grounded is only refreshed in FixedUpdate.
            _anim.SetBool("Ground", false);

            GetComponent<AudioSource>().PlayOneShot(jumpSound, 1f);
            // Zeroing vertical velocity makes jump height independent of any fall or rise speed at
            // the moment of input.
            GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0); // reset the y axis to zero/nil before applying the new jump force

            // super jump and standard jump force
            if (superJumpFromCrouch && _crouched)
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpBoost), ForceMode2D.Impulse);
            }
            else
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpForce), ForceMode2D.Impulse);
            }
        }
        // air jump - additional jumps that can be configured using 'airJumpsAllowed' and 'airJumpPowerDegrades'
        else if (Input.GetButtonDown("Jump") && !_grounded && airJumpsAllowed > _airJumpsPerformed)
        {
            _airJumpsPerformed++;

            GetComponent<AudioSource>().PlayOneShot(doubleJumpSound, 1f);
            GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0); // reset the y axis to zero/nil before applying the new jump force
            
            // decrease the power of the next jump (if configured to do so)
            if (airJumpPowerDegrades)
            {
				_lastJumpForce *= degradeMultiplier;
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0, _lastJumpForce), ForceMode2D.Impulse);
            }
            else
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpForce), ForceMode2D.Impulse);
            }
        }
        #endregion

        #region Crouch
        // set the crouched state provided that crouching has been switched 'ON' (via the inspector) and the vertical input points down.
        if (canCrouch && _verticalMovement < 0)
        {
            // _crouched is set in Update but read in FixedUpdate, so movement speed can lag input
            // by a frame.
            _crouched = true;
        }
        else
        {
            _crouched = false;
        }
        #endregion

        _isRunning = Input.GetButton("Run") && canRun;
    } // end of [Update]

    void FlipDirection()
    {
        _facingRight = !_facingRight;

        // Switch the way the player is labelled as facing
        Vector3 facingScale = transform.localScale;
        facingScale.x *= -1;
        transform.localScale = facingScale;
    }

    float MovementSpeed()
    {
        // Crouch takes priority over run.
        return (_crouched) ? crouchSpeed : (_isRunning) ? runSpeed : walkSpeed;
    }

    void SetForce(float force)
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(force, GetComponent<Rigidbody2D>().velocity.y);

        float characterSpeed = Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x);
        _anim.SetFloat("Speed", characterSpeed);
    }

    void ApplyForce(float force)
    {
        float scaledForce = force * acceleration;

        Rigidbody2D rigidBody = GetComponent<Rigidbody2D>();
        GetComponent<Rigidbody2D>().AddForce(new Vector2(scaledForce, 0), ForceMode2D.Impulse);

        // Caps horizontal velocity at the target speed in the input direction; with zero input no
        // cap applies.
        if ((force > 0 && GetComponent<Rigidbody2D>().velocity.x > force) ||
            (force < 0 && GetComponent<Rigidbody2D>().velocity.x < force))
        {
            rigidBody.velocity = new Vector2(force, rigidBody.velocity.y);
        }

        // Set the animation playback speed to match the applied force
        float characterSpeed = Mathf.Abs(rigidBody.velocity.x);
        _anim.SetFloat("Speed", characterSpeed);
    }

    public enum InAirMovementType
    {
        None,           // No horizontal movement while airborne (handy for trampoline-style jumps)
        AppliedForce,   // Apply a force in the direction the player is facing
        SetForce,       // Set the velocity to the direction the player is facing 
    }
}
