/*
 * Drives an RC_Character2D's Rigidbody2D from two keys, or from random input for non-player
 * characters, applying impulses each frame while the game is Playing or in PlayerSelect. Holding
 * one key turns with torque while moving forward, holding neither drifts forward at idle speed,
 * and holding both charges a dash. After DashDelay seconds of charging, releasing either key fires
 * one large forward impulse.
 */
using UnityEngine;

[RequireComponent(typeof(RC_Character2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class RC_PlayerController2D : MonoBehaviour {

	private bool     _isPlayerControlled;
	[HideInInspector]
	public bool      canControl = true;
	public KeyCode   left;
	public KeyCode   right;
	public bool      isDashCharged = false;

	private bool     isCharging = false;
	private float    currentDelay = 0f;
	private Rigidbody2D _rb;
	private RC_Character2D _char;
	// NPC
	private bool     _npcCharging;
	private float    _npcChargeTime;

	public bool IsPlayerControlled {
		get { return _isPlayerControlled; }
		set {
			_isPlayerControlled = value;
			if (_char) {
				_char.IsPlayerControlled = value;
			}
		}
	}

	void Start () {
		_rb = GetComponent<Rigidbody2D>();
		_char = GetComponent<RC_Character2D>();
		// An unset KeyCode is None (0), so the arrow keys become the defaults.
		if (left == 0) {
			left = KeyCode.LeftArrow;
		}
		if (right == 0) {
			right = KeyCode.RightArrow;
		}
		if (_char) {
			// Copies the controller's flag onto the character so both agree from the start.
			_char.IsPlayerControlled = _isPlayerControlled;
		}
	}

	void Update () {
		if (canControl) {
			if (RC_GameManager.instance.CurrentGameState == RC_GameManager.GameState.Playing
			|| RC_GameManager.instance.CurrentGameState == RC_GameManager.GameState.PlayerSelect) {
				CheckDashCharge();
				HandleInput();
			}
		}
	}

	void HandleInput() {
		bool isLeft = false;
		bool isRight = false;
		bool isUpLeft = false;
		bool isUpRight = false;

		if (!_isPlayerControlled) {
			// NPC: each key is held with a 50% chance per frame, so both are held in about a
			// quarter of frames.
			isLeft  = (Random.Range(0, 2) == 1) ? true : false;
			isRight = (Random.Range(0, 2) == 1) ? true : false;
			// During an NPC charge both keys stay held; after 0.5 seconds, each frame has a 50%
			// chance to release left and end the charge.
			if (_npcCharging) {
				isLeft = isRight = true;
				_npcChargeTime += Time.deltaTime;
				if (_npcChargeTime > 0.5f) {
					isUpLeft = (Random.Range(0, 2) == 1) ? true : false;
					if (isUpLeft) {
						_npcCharging = false;
					}
				}
			} else {
				// Outside an NPC charge both keys count as released every frame, so a charge begun
				// by a random double press is cancelled in the same frame.
				isUpLeft = isUpRight = true;
			}
			// A 1-in-100 roll on a frame with both keys held starts a sustained NPC charge.
			if (isLeft && isRight && !_npcCharging && Random.Range(0, 100) == 7) {
				_npcCharging = true;
				_npcChargeTime = 0;
			}
		} else {
			// player control
			isLeft    = Input.GetKey(left);
			isRight   = Input.GetKey(right);
			isUpLeft  = Input.GetKeyUp(left);
			isUpRight = Input.GetKeyUp(right);
		}

		// Both keys held only starts charging; no force is applied this frame.
		if (isLeft && isRight) {
			if (!isCharging) {
				isCharging = true;
			}
		} else if (isDashCharged) {
			isDashCharged = false;
			_rb.AddForce(transform.right * _char.SpeedDash, ForceMode2D.Impulse);

		} else if (isLeft) {
			// Left applies positive, counterclockwise torque while pushing forward; right mirrors
			// it.
			_rb.AddTorque( _char.TurnPower, ForceMode2D.Impulse);
			_rb.AddForce(transform.right * _char.SpeedTurn, ForceMode2D.Impulse);
		} else if (isRight) {
			_rb.AddTorque(-_char.TurnPower, ForceMode2D.Impulse);
			_rb.AddForce(transform.right * _char.SpeedTurn, ForceMode2D.Impulse);

		} else {
			_rb.AddForce(transform.right * _char.SpeedIdle, ForceMode2D.Impulse);
		}

		if (isCharging) {
			// Releasing either key cancels the charge and its time; an already armed dash stays
			// armed.
			if (isUpLeft || isUpRight) {
				isCharging = false;
				currentDelay = 0f;
			}
		}
	}

	void CheckDashCharge () {
		// Runs before HandleInput, so the first charging frame adds no time; with DashDelay 0.5
		// the dash arms on the first frame past half a second.
		if (isCharging && !isDashCharged) {
			currentDelay += Time.deltaTime;
			if (currentDelay > _char.DashDelay) {
				isDashCharged = true;
				currentDelay = 0f;
			}
		}
	}
}
