using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Animator))]
public class CharacterControllerMultiplayer : MonoBehaviour 
{
	//Multiplayer input identifiers
	public string horizontalButtons = "P1Horizontal";
	/// <summary>
	/// Each instance reads its own axis names from the Input Manager; give every player distinct
	/// ones.
	/// </summary>
	public string verticalButtons = "P1Vertical";
	public string jumpButton = "P1Jump";
	public string runButton = "P1Run";
	
	//possible movement parameters
	public bool mirrorAnimation;
	public bool canRun;
	public bool canCrouch;
	public bool canAttack;
	
	//movement parameters
	public float crouchSpeed = 1.0f;
	public float walkSpeed = 4.0f;
	public float runSpeed = 6.0f;
	public float acceleration = 5.0f;
	public float jumpForce = 500.0f;

	public float jumpBoost = 600;
	public bool superJumpFromCrouch = false;
	public AudioClip jumpSound;
	public AudioClip doubleJumpSound;

	//ground check parameter
	bool facingRight = true;
	public Transform groundCheck;
	float groundRadius = 0.05f;
	public LayerMask whatIsGround;
	
	//checks
	private Animator anim;
	private bool grounded = false;
	private bool crouched = false;
	private bool isRunning = false;
	private bool isAttacking = false;
	
	//input parameters
	private float horizontalMovement;
		
	//air movement
	public InAirMovementType airMovement = InAirMovementType.AppliedForce;
	public bool airJumpPowerDegrades = true;
	public int airJumpsAllowed = 1;
	public float degradeMultiplier = 0.9f;

	private int airJumpsPerformed = 0;
	private float lastJumpForce = 0;
	
	public enum InAirMovementType
	{
		None,
		AppliedForce,
		SetForce
	};
	
	// Use this for initialization
	void Start () 
	{
		//Animator
		anim = GetComponent<Animator>();
		lastJumpForce = jumpForce;

		// Art that faces left starts with facingRight false so flips keep the facing and the scale
		// in step.
		if(mirrorAnimation)
			facingRight = false;

	}

	/// <summary>
	/// Applied all physics related forces to the character
	/// </summary>
	void FixedUpdate() 
	{
		//A circlecast (smaller and more stable than a circlecast was used to check the grounded status
		//set the ground check to occur based on set distance under the player's feet
		grounded = Physics2D.OverlapCircle(groundCheck.position, groundRadius, whatIsGround);

		//update the grounded parameter in the character animator
		anim.SetBool("Ground", grounded);

		//update the vertical input parameter in the animator
		anim.SetFloat("vSpeed", GetComponent<Rigidbody2D>().velocity.y);

		//update the crouch parameter in the animator
		anim.SetBool("Crouching", crouched);

		//check the airjumps allowed status
		if(grounded == true)
		{
			// Landing restores all air jumps and the full jump force.
			airJumpsPerformed = 0;
			lastJumpForce = jumpForce;
		}
		else if(airMovement == InAirMovementType.None)
			return;

		//maintain collision between the character and platforms if moving in the 
		//upward direction to make it feel like OnPlatform is one way
		int oneWayLayer = LayerMask.NameToLayer("OneWayPlatform");
		Collider2D ownCollider = GetComponent<Collider2D>();
		bool rising = GetComponent<Rigidbody2D>().velocity.y > 0;
		foreach (Collider2D platform in FindObjectsOfType<Collider2D>())
			if (platform.gameObject.layer == oneWayLayer)
				Physics2D.IgnoreCollision(ownCollider, platform, rising);
		
		//set the x axis input controls
		horizontalMovement = Input.GetAxis(horizontalButtons);

		//apply a force or set the movement character's force
		if(grounded == true)
		{
			// The one-way toggle above is set per collider pair, so each player passes platforms
			// on its own.
			ApplyForce(horizontalMovement*MovementSpeed());
		}
		else if(airMovement == InAirMovementType.AppliedForce)
		{
			ApplyForce(horizontalMovement*MovementSpeed());
		}
		else
		{
			// SetForce replaces x velocity outright. With None this is never reached, because
			// airborne frames return early and cannot steer or turn.
			SetForce(horizontalMovement*MovementSpeed());
		}

		//check to see if the character should be walking left
		if (horizontalMovement > 0 && facingRight == false) 
		{
			FlipDirection();
		}
		//check to see if the character should be walking right
		else if (horizontalMovement < 0 && facingRight == true) 
		{
			FlipDirection();
		}
	}


	// Update is called once per frame
	void Update () 
	{
		//Check to see if the player is able to jump a again
		//If we are grounded and the jump button is down then applied a jump force
		if(Input.GetButtonDown(jumpButton) && grounded == true && GetComponent<Rigidbody2D>().velocity.y < 20)
		{
			//update animator's jump state
			anim.SetBool("Ground", false);

			// Jumps are read in Update because GetButtonDown lasts one frame and FixedUpdate may
			// miss it. Playing a clip needs an AudioSource on this object.
			if(jumpSound != null)
				GetComponent<AudioSource>().PlayOneShot(jumpSound, 1.0f);

			//set the player velocity to 0 (Reset velocity)
			GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0.0f);

			//apply a force to the player based on jump power
			if(superJumpFromCrouch == true && crouched == true)
			{
				// Vertical velocity was zeroed first so jump height does not depend on falling
				// speed.
				GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpBoost), ForceMode2D.Impulse);
			}
			else
			{
				GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpForce), ForceMode2D.Impulse);
			}
		}
		//the player has pressed the button sonce again while in the air and there are still
		//jumps left to perform
		else if(Input.GetButtonDown(jumpButton) && grounded == false && airJumpsAllowed > airJumpsPerformed)
		{
			// grounded comes from the last FixedUpdate, so a first press just after leaving ground
			// spends an air jump.
			airJumpsPerformed ++;

			if(doubleJumpSound != null)
				GetComponent<AudioSource>().PlayOneShot(doubleJumpSound, 1.0f);

			//set the player velocity to 0 (Reset velocity)
			GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, 0.0f);

			if(airJumpPowerDegrades == true)
			{
				// Each air jump is weaker: jumpForce 500 and multiplier 0.9 give 450, then 405.
				lastJumpForce *= degradeMultiplier;
				GetComponent<Rigidbody2D>().AddForce(new Vector2(0, lastJumpForce), ForceMode2D.Impulse);
			}
			else
			{
				GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpForce), ForceMode2D.Impulse);
			}

		}

		// Crouch uses one shared button name for every player.
		crouched = canCrouch ? Input.GetButton("Crouch") : false;

		// With canRun off, isRunning keeps its starting value of false.
		if(canRun == true)
			isRunning = Input.GetButton(runButton);
	}
	
	/// <summary>
	/// Flips the direction to look left or right
	/// </summary>
	void FlipDirection()
	{
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1.0f;
		transform.localScale = theScale;
	}
	
	/// <summary>
	/// Sets the movement forces
	/// </summary>
	/// <returns>The movement force.</returns>
	private float MovementSpeed()
	{
		// Crouching outranks running.
		float movementSpeed = crouched ? crouchSpeed : isRunning ? runSpeed : walkSpeed;

		return movementSpeed;
	}

	/// <summary>
	/// Sets the velocity to the desired speed
	/// </summary>
	/// <param name="force">Speed. Negative vweloctiy reverses direction</param>
	private void SetForce(float force)
	{
		//set the players velocity to the desired force
		GetComponent<Rigidbody2D>().velocity = new Vector2(force, GetComponent<Rigidbody2D>().velocity.y);		
		//pass the velocity to the animator
		anim.SetFloat("Speed", Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x));
	}

	/// <summary>
	/// Applies a force to the player in FixedUpdate
	/// </summary>
	/// <param name="force">The desired force</param>
	private void ApplyForce(float force)
	{	
		//apply acceleration multiplier
		float accelerationForce = force * acceleration;

		//apply a force to the player based on the desired speed
		GetComponent<Rigidbody2D>().AddForce(new Vector2(accelerationForce, 0), ForceMode2D.Impulse);

		//maintain desired velocity
		if ((force > 0 && GetComponent<Rigidbody2D>().velocity.x > force) || (force < 0 && GetComponent<Rigidbody2D>().velocity.x < force)) 
		{
			// Caps x speed at force in the input direction: input 1, walk 4 and acceleration 5
			// give an impulse of 20, then a cap of 4. Zero input skips the cap.
			GetComponent<Rigidbody2D>().velocity = new Vector2(force, GetComponent<Rigidbody2D>().velocity.y);
		}

		//pass the velocity to the animator
		anim.SetFloat("Speed", Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x));
	}

}
