/*
 * Moves a Rigidbody2D character from keyboard input (and joystick for the second player), picks up
 * or drops items, and slides a HUD canvas in or out. Start caches the components and the game
 * manager. Update returns early unless the game is Playing. Otherwise it reads input through
 * CheckInput, then either handles an interact press or sets velocity and facing, and finally
 * tweens the HUD when the HUD key state changes. Pickups come from the child
 * GGJ_PlayerCollection's overlap list, and drops go through RC_Inventory.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody2D))]
[RequireComponent (typeof (Animator))]
public class GGJ_CharacterController : MonoBehaviour {
	[Header ("Movement Settings")]
	public KeyCode upKey = KeyCode.UpArrow;
	public KeyCode downKey = KeyCode.DownArrow;
	public KeyCode leftKey = KeyCode.LeftArrow;
	public KeyCode rightKey = KeyCode.RightArrow;
	public KeyCode interactKey = KeyCode.Slash;
	public KeyCode hudKey = KeyCode.Period;

	public float walkSpeedX = 5f;
	public float walkSpeedY = 5f;
	public bool isPlayer1 = true;
	[Header ("Other Settings")]
	public bool mirrorAnimation = false;
	public GameObject hudCanvas;
	public Vector3 hudShownPosition;
	public Vector3 hudHiddenPosition;
	public float hudShowSpeed = 0.1f;

	GGJ_PlayerCollection collection;
	Animator m_anim;
	Rigidbody2D m_body;
	bool m_facingRight = true;
	bool m_isHudOpen = false;
	/// <summary>
	/// Starts true so the first Playing frame without the HUD key tweens the canvas to its hidden
	/// position.
	/// </summary>
	bool m_wasHudOpen = true;

	void Start () {
		m_anim = GetComponent<Animator>();
		m_body = GetComponent<Rigidbody2D>();
		collection = GetComponentInChildren<GGJ_PlayerCollection>();
		if(mirrorAnimation)
		m_facingRight = false;
		_game = RC_GameManager.instance;
		// Overrides any inspector values: player 1's HUD hides 50 units below its shown position,
		// player 2's 50 above.
		if (isPlayer1) {
			hudShownPosition = new Vector3 (0f, 0f, 0f);
			hudHiddenPosition = new Vector3 (0f, -50f, 0);
		} else {
			hudShownPosition = new Vector3 (0f, 0f, 0f);
			hudHiddenPosition = new Vector3 (0f, 50f, 0);
		}
	}

	float _horizontalMovement;
	float _verticalMovement;
	RC_GameManager _game;
	bool _interact;
	bool _hud;
	bool _left;
	bool _right;
	bool _up;
	bool _down;

	void Update () {
		// Outside Playing the character is stopped and its walk animation is cleared every frame.
		if (_game.CurrentGameState != RC_GameManager.GameState.Playing) {
			m_anim.SetBool ("Moving", false);
			m_body.velocity = Vector2.zero;
			return;
		}

		CheckInput ();

		// On an interact frame no movement is applied, so the velocity set on the previous frame
		// stays.
		if (_interact) {
			if (GetComponent<RC_Inventory>().IsHoldingItem()) {
				m_anim.SetTrigger("Drop");
				Vector3 pos = new Vector3(m_facingRight ? 1 : -1, -1.5f, 0f);
				// Integer overloads of Random.Range exclude the upper bound, so Random.Range(8,12)
				// gives 8 to 11.
				Vector2 force = new Vector2(m_facingRight ? Random.Range (8,12) : Random.Range (-8,-12), Random.Range(-2,2));
				GetComponent<RC_Inventory>().DropHeldItem(pos,force);
			} else {
				m_anim.SetTrigger("Interact");
				if (collection.IsItemInRegion()) {
					RC_Collectable2D item = collection.GetFirstItem ();
					collection.RemoveItem(item);

					item.Collect(gameObject);
				} else {
					print ("sees no items");
				}
			}
		} else {
			// Right wins when both right and left are held, and up wins over down in the same way.
			_horizontalMovement = _right ? 1 : _left ? -1 : 0;
			_verticalMovement = _up ? 1 : _down ? -1 : 0;
			SetForce (_horizontalMovement * walkSpeedX, _verticalMovement * walkSpeedY);
			if (_horizontalMovement > 0 && !m_facingRight)
				FlipDirection ();
			else if (_horizontalMovement < 0 && m_facingRight)
				FlipDirection ();
		}

		if (hudCanvas) {
			m_isHudOpen = _hud;
			if(m_isHudOpen) {
				// HUD tweens start only when the key state changes, not on every frame the key is
				// held.
				if (!m_wasHudOpen) {
					LeanTween.move (hudCanvas.GetComponent<RectTransform> (), hudShownPosition, hudShowSpeed)
						.setFrom (hudHiddenPosition);
					m_wasHudOpen = true;
				}
			}
			else if(m_wasHudOpen){
				LeanTween.move (hudCanvas.GetComponent<RectTransform> (), hudHiddenPosition, hudShowSpeed)
					.setFrom (hudShownPosition);
					m_wasHudOpen = false;
			}	
		}
	}
	
	void CheckInput () {
		if (isPlayer1) {
			_interact = Input.GetKeyDown (interactKey);
			_right = Input.GetKey (rightKey);
			_left = Input.GetKey (leftKey);
			_up = Input.GetKey (upKey);
			_down = Input.GetKey (downKey);
			_hud = Input.GetKey (hudKey);
		} else {
			// Player 2 also accepts joystick button 0, the Horizontal2 and Vertical2 axes, and
			// joystick button 4 for the HUD.
			_interact = Input.GetKeyDown (interactKey) || Input.GetKeyDown (KeyCode.Joystick1Button0);
			_right = Input.GetKey (rightKey) || Input.GetAxis ("Horizontal2") > 0;
			_left = Input.GetKey (leftKey) || Input.GetAxis ("Horizontal2") < 0;
			_up = Input.GetKey (upKey) || Input.GetAxis ("Vertical2") > 0;
			_down = Input.GetKey (downKey) || Input.GetAxis ("Vertical2") < 0;
			_hud = Input.GetKey (hudKey) || Input.GetKey (KeyCode.Joystick1Button4);
		}
	}

	void FlipDirection () {		
		m_facingRight = !m_facingRight;		
		Vector3 flipped = transform.eulerAngles;		
		// Facing is shown by a Y rotation of 0 or 180 degrees.
		flipped.y = m_facingRight ? 0 : 180;		
		transform.eulerAngles = flipped;
	}

	void SetForce (float forceX, float forceY) {
		m_body.velocity = new Vector2 (forceX, forceY);
		m_anim.SetBool("Moving", forceX != 0 || forceY != 0 ? true : false);
	}
}
