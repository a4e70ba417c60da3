using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A state of BasicAI's brain: one of its state methods, run each frame while on top of the stack.
/// </summary>
public delegate void BrainState();

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody2D))]
public class BasicAI : MonoBehaviour {

	public enum NatureType
	{
		Friendly,
		Neutral,
		Hostile
	}

	public enum MovementType
	{
		Roam,
		Gaurd,
		Patrol,
		Mimic,
		Mirror
	}

	public enum MoodType
	{
		Ignore,
		Flee,
		Follow,
		FollowShy,
		AttackOnSight,
		Seek,
		PMS
	}

	[System.Serializable]
	public class MovementParameters
	{
		public bool canJump;
		public float walkSpeed = 4;
		public float runSpeed = 4;
		public float jumpForce = 400;
		public bool canGetTired = true;
		public float maxEnergy = 100;
		public float restTime = 15;
	}

	[System.Serializable]
	public class PatrolParameters
	{
		public Transform[] patrolPoints;
		public bool reverseWhenDone;
		public bool pickRandomPoint;
		public bool LookAroundWhenStopped;
		public bool stopAtPoints = true;
		public Vector2 stopTimeRange = new Vector2(1,3);
	}

	/// <summary>
	/// Stack based finate state machine implementation
	/// </summary>
	public class StackFSM
	{

    /// <summary>
    /// Removes this instance.
    /// </summary>
    public void RemoveState()
    {
      // Throws on an empty stack; otherwise the state beneath becomes active again.
      _activeState.Pop();
    }

    /// <summary>
    /// Sets a new state in the FSM
    /// </summary>
    public void SetState(BrainState state)
    {
      // Delegates compare by target and method, so setting the active state again pushes nothing.
      if (GetCurrentState() != state)
        _activeState.Push(state);
    }

    /// <summary>
    /// Gets the state of the current.
    /// </summary>
    /// <returns>The current state.</returns>
    public BrainState GetCurrentState()
    {
      return _activeState.Count > 0 ? _activeState.Peek() : null;
    }

		/// <summary>
		/// Updates the FSM
		/// </summary>
		public void Update()
		{
      BrainState brainState = GetCurrentState();

      if (brainState != null)
      {
        brainState.Invoke();
      }
      else
      {
        Debug.Log("_activeState is null. [" + _activeState + "]");
      }
		}

    private Stack<BrainState> _activeState = new Stack<BrainState>();

	}

  public NatureType nature = NatureType.Neutral;
	public MovementType movement;
	public MoodType mood;
	public MovementParameters movementParameters;
	public PatrolParameters patrolParameters;
  public Vector2 damagePushBack = new Vector2(200,200);
	public float damage;

	StackFSM _brain = new StackFSM();
	int _dir;
	float _walkSpeed;
	float _runSpeed;
	float _currentSpeed;
	Animator _anim;

	float _currentDecisionTime;
	public float decisionTime = 5.0f;

	int _currentPatrolPoint;
	bool _facingRight = true;

	float _currentEnergy = 100;
	float _maxEnergy = 100;
	float _restTime = 10;



	// Use this for initialization
	void Start () 
	{
		// Mimic and Mirror push no state, so the brain logs every frame instead.
		if(movement == MovementType.Roam)
			_brain.SetState(Roam);
		else if(movement == MovementType.Gaurd)
			_brain.SetState(Guard);
		else if(movement == MovementType.Patrol)
			_brain.SetState(Patrol);

		// The integer Range excludes its max: 1 stop, 2 left, 3 right.
		_dir = Random.Range(1,4);

		_anim = GetComponent<Animator>();
		_walkSpeed = movementParameters.walkSpeed;
		_runSpeed = movementParameters.runSpeed;


		//initialize decision time at start up
		_currentDecisionTime = Random.Range(0, decisionTime);


		_maxEnergy = movementParameters.maxEnergy;
		_currentEnergy = _maxEnergy;
		_restTime = movementParameters.restTime;

	}
	
	// Update is called once per frame
	void Update () 
	{
		_brain.Update();
	}

	//Walk around the same area
	public void Roam()
	{

		//decrement decision time
		_currentDecisionTime -= Time.deltaTime;

		//if the decision time has reached zero, do something else
		if(_currentDecisionTime <= 0.0f)
		{
			//reset the random decision time
			_currentDecisionTime = decisionTime;

			//stand around or go walk
			if(Random.Range(1,5) == 1)
				_dir = Random.Range(1,4);

			//stop
			if(_dir == 1)
				_currentSpeed = 0;
			//walk left
			else if(_dir == 2)
			{
				if(_facingRight == true)
					FlipDirection();

				_currentSpeed = -_walkSpeed;
			}
			//walk right
			else if(_dir == 3)
			{
				if(_facingRight == false)
					FlipDirection();

				_currentSpeed = _walkSpeed;
			}
			// Energy drops by the absolute speed once per decision, not per second: walkSpeed 4
			// and maxEnergy 100 give 25 moving decisions before a rest.
			ExpendEnergy(_currentSpeed);

		}


		// Runs after the decision so an exhausted AI stops this frame, and its rest replaces the
		// next decision.
		CheckEnergy();

		//set the movement speed
		GetComponent<Rigidbody2D>().velocity = new Vector2(_currentSpeed, GetComponent<Rigidbody2D>().velocity.y);

		//set the speed parameter in the animator
		_anim.SetFloat("Speed", Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x));
		// Parameter names must match the Animator controller's.
		_anim.SetFloat("vSpeed", GetComponent<Rigidbody2D>().velocity.y);

	}

	//Stand in same spot
	public void Guard()
	{
	}

	//Walk between grevin upoints points
	public void Patrol()
	{
		//decrement decision time
		_currentDecisionTime -= Time.deltaTime;

		//if the decision time has reached zero, do something else
		if(_currentDecisionTime <= 0.0f)
		{
			//reset the random decision time
			_currentDecisionTime = 0.5f;

			//go to index 0 
			Vector3 target = patrolParameters.patrolPoints[_currentPatrolPoint].position;
			// patrolPoints must be non-empty. Only x distance counts; within 1 unit either way the
			// point is reached.
			float dif = target.x - transform.position.x;

			//set walk direction and speed
			if(dif > 1)
			{
				if(_facingRight == false)
					FlipDirection();
				
				_currentSpeed = _walkSpeed;
			}
			else if(dif < -1)
			{
				if(_facingRight == true)
					FlipDirection();
				
				_currentSpeed = -_walkSpeed;
			}
			//the ai reached the point, move to the next waypoint
			else 
			{
				if(patrolParameters.stopAtPoints)
				{
					// Pauses for a random time in stopTimeRange; without stopAtPoints the old
					// speed is kept until the next 0.5 s check.
					_currentDecisionTime = Random.Range(patrolParameters.stopTimeRange.x, patrolParameters.stopTimeRange.y);
					_currentSpeed = 0;
				}
				//increment the patrol point
				if(patrolParameters.pickRandomPoint)
					_currentPatrolPoint = Random.Range(0, patrolParameters.patrolPoints.Length);
				else
				{
					// Wraps to 0 after the last point; a random pick may choose the same point
					// again.
					if(_currentPatrolPoint < patrolParameters.patrolPoints.Length-1)
						_currentPatrolPoint ++;
					else
						_currentPatrolPoint = 0;
				}
			}

		}

		//set the movement speed
		GetComponent<Rigidbody2D>().velocity = new Vector2(_currentSpeed, GetComponent<Rigidbody2D>().velocity.y);
		
		//set the speed parameter in the animator
		_anim.SetFloat("Speed", Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x));
		_anim.SetFloat("vSpeed", GetComponent<Rigidbody2D>().velocity.y);
	}

	public void Mimic()
	{



	}

	public void Mirror()
	{
	}

	public void Flee()
	{
		Debug.Log("im fleeing");
	}

	public void Follow()
	{
		Debug.Log("im following");
	}

	public void Attack()
	{
		Debug.Log("im attacking");
	}

	public void Seek()
	{
		Debug.Log("im seeking");
	}

	void FlipDirection()
	{
		// Mirrors the sprite and its children through a negative x scale; _facingRight must track
		// the sign.
		_facingRight = !_facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}

	void CheckEnergy()
	{
		if(movementParameters.canGetTired == true)
		{
			// Refills to full at once, then the AI stands still for restTime seconds.
			if(_currentEnergy <= 0)
			{
				//set decision time to rest time to rest
				_currentDecisionTime = _restTime;

				//replenish energy
				_currentEnergy = _maxEnergy;

				//set the movement speed
				_currentSpeed = 0;
				Debug.Log("IM TIRED");
			}
		}
	}

	void ExpendEnergy(float energy)
	{
		// Direction does not matter, and standing (speed 0) costs nothing.
		_currentEnergy -= Mathf.Abs(energy);
	}

	void OnCollisionEnter2D(Collision2D coll)	
	{
		// Only the first contact decides, and a mostly horizontal normal means a side wall.
		ContactPoint2D contact = coll.contacts[0];

		//rebound based on collision normal
		float normalX = contact.normal.x;
		float normalY = contact.normal.y;

		if(Mathf.Abs(normalX) > Mathf.Abs(normalY))
		{
			//change direction when hit a wall
			if(normalX > 0)
			{
				// A normal pointing right means the wall is on the left, so walk right. Zero
				// decision time makes Roam act next frame, keeping this _dir 3 times in 4.
				_dir = 3;
				_currentDecisionTime = 0;
			}
			else
			{
				_dir = 2;
				_currentDecisionTime = 0;
			}
		}
		
		
	}	

  /// <summary>
  /// Raises the trigger enter2 d event.
  /// called by child colliders
  /// </summary>
  void OnTriggerEnter2D(Collider2D other)
  {
    // Sprites show only while inside the camera-tagged trigger and hide again on exit.
    if (other.tag == "MainCamera")
    {
      //enable sprites
      SpriteRenderer[] allSprites = GetComponentsInChildren<SpriteRenderer>();
      foreach (SpriteRenderer sprite in allSprites)
      {
        sprite.enabled = true;
      }
    }
  }

  /// <summary>
  /// Raises the trigger exit2 d event.
  /// called by child colliders
  /// </summary>
  void OnTriggerExit2D(Collider2D other)
  {
    if (other.tag == "MainCamera")
    {
      //disable sprites
      SpriteRenderer[] allSprites = GetComponentsInChildren<SpriteRenderer>();
      foreach (SpriteRenderer sprite in allSprites)
      {
        sprite.enabled = false;
      }
    }
  }
}
