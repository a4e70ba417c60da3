/*
 * Holds the tunable stats a controller reads each frame: size, speed, turn power, dash delay,
 * lives, score and player id. Size and Speed are coupled: Start records their product, and setting
 * either one recomputes the other so the product stays constant, then rescales the transform, turn
 * power and body mass to match. Speed also sets the idle, turn and dash speeds through fixed
 * multipliers.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody2D))]
public class RC_Character2D : MonoBehaviour {

	[SerializeField] private int _score;
	private string _name;
	private Rigidbody2D _rb;

	[SerializeField] private PlayerIDType	_playerId = PlayerIDType.NPC;
	private bool	_isPlayerControlled = false;

	[SerializeField, Tooltip("The overall size of the character sprite")]
	private float	_size		= 1f;

	[SerializeField, Tooltip("This determines Idle, Turn, and Dash speed")]
	private float	_speed 		= 1f;

	[SerializeField]
	private float	_turnPower 	= 0.06f;

	[SerializeField]
	private float 	_dashDelay	= 0.5f;

	[SerializeField, Range(1,10)]
	private int		_lives		= 1;

	/// <summary>
	/// With speed 1, these give idle, turn and dash speeds of 0.1, 1 and 100.
	/// </summary>
	private float _idleSpeedMultiplier	= 0.1f;
	private float _turnSpeedMultiplier	= 1f;
	private float _dashSpeedMultiplier	= 100f;

	/// <summary>
	/// Set in Start to speed*size, so speed*size stays constant across Size and Speed changes.
	/// </summary>
	private float _sizeSpeedRatio = 1;

	[SerializeField]
	public enum PlayerIDType {Player1, Player2, Player3, Player4, NPC}

	public PlayerIDType PlayerID {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public bool IsPlayerControlled {
		get { return _isPlayerControlled; }
		set { _isPlayerControlled = value; }
	}
	public string Name {
		get {
			// Falls back to the GameObject's name until a name is assigned.
			return _name == null ? this.gameObject.name : _name;
		}
		set {
			_name = value;
		}
	}
	public float Size {
		get { return _size; }
		set {
			_size = value;
			// Needs Start to have run, for _rb and the ratio. Example: with defaults of 1 and 1
			// the ratio is 1, so Size 2 gives speed 0.5, turn power 6 and mass 12.
			_speed = 1f * _sizeSpeedRatio / value;
			_turnPower = _size * 3f;
			transform.localScale = Vector3.one * _size;
			_rb.mass = 10f + _size;
			// The child joint's horizontal offset grows with size and turns negative when the y
			// rotation is not zero: size 2 gives 6 or -6.
			var linoff = GetComponentInChildren<RelativeJoint2D>().linearOffset;
			linoff.x = 3 * _size * ((transform.localEulerAngles.y == 0) ? 1 : -1);
			GetComponentInChildren<RelativeJoint2D>().linearOffset = linoff;
		}
	}
	public float Speed {
		get { return _speed; }
		set {
			_speed = value;
			// Inverse of Size: with ratio 1, speed 2 gives size 0.5, turn power 1.5 and mass 10.5;
			// the joint offset is left unchanged.
			_size = 1f * _sizeSpeedRatio / value;
			_turnPower = _size * 3f;
			transform.localScale = Vector3.one * _size;
			_rb.mass = 10f + _size;
		}
	}
	public float SpeedIdle {
		get { return _speed * _idleSpeedMultiplier; }
	}
	public float SpeedTurn {
		get { return _speed * _turnSpeedMultiplier; }
	}
	public float SpeedDash {
		get { return _speed * _dashSpeedMultiplier; }
	}
	public float TurnPower {
		get { return _turnPower; }
		set { _turnPower = value; }
	}
	public float DashDelay {
		get { return _dashDelay; }
		set { _dashDelay = value; }
	}
	public int Lives {
		get { return _lives; }
		set { _lives = value; }
	}
	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	void Start () {
		// Records the product of the inspector values before any setter runs; both setters divide
		// it by the new value.
		_sizeSpeedRatio = _speed * _size;
		_rb = GetComponent<Rigidbody2D>();
	}
}
