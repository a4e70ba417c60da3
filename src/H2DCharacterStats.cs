using UnityEngine;
using System.Collections;

/// <summary>
/// Class that implements basic charachter stats
/// </summary>
[RequireComponent (typeof (Rigidbody2D))]       // Requies a Rigidbody2D
[AddComponentMenu("H2D/Character/Character Stats")]
public class H2DCharacterStats : MonoBehaviour 
{
    public string characterName = string.Empty; // The name of the character (for display)
    public float weightInLbs = 88f;             // The weight of the character
    public float maxHp = 3f;                    // The characters max health
    public float invulverableTime = 1.5f;       // How long after taking damage should the character be invulnerable to damage
    public float waitTimeBeforeDeath = 3f;      // The delay between character death and level restart
    public KeyCode resetButton = KeyCode.R;     // The button pressed to reset the scene
    public GameObject deadBody;                 // The body to spawn on death

    public string hudControllerName = "HUD";    // The name of the HUD to update

    private bool _isAlive = true;                       // Determine if the character is alive
    private float _currentHp = 100f;                    // The characters current HP
    private bool _canTakeDamage = true;                 // Determing if the character can take damage
    private float _weightInKg = 0f;                     // The weight of the character in KG (computed from the weightInLbs)
    private float _currentInvulnerableTime = 0f;        // The current invulnerability time
    private H2DHudLifeBar _hud;                         // A refrence to the HUD controller

    void Start()
    {
        // Set the current Hp to the max
        _currentHp = maxHp;

        // Calculate the weight
        CalculateAndSetWeight();

        // Get the hud
        GameObject hudObject = GameObject.Find(hudControllerName);
        _hud = hudObject != null ? hudObject.GetComponent<H2DHudLifeBar>() : null;
        if (_hud != null)
        {
            _hud.SetHealthBar((int)_currentHp);
        }
    }

    /// <summary>
    /// Damage the character by the given amount
    /// </summary>
    /// <param name="amount">The amount of damage to do</param>
    /// <param name="pushback">The amount of pushback to add</param>
    public void Damage(float amount, Vector2 pushback)
    {
        // One hit starts the invulnerability window, so further damage is ignored until Update
        // counts it down.
        if(_isAlive == true && _canTakeDamage == true)
        {
            _currentInvulnerableTime = invulverableTime;
            _canTakeDamage = false;

            if (H2DSoundManager.instance != null)
            {
                H2DSoundManager.instance.PlayClipByName("hurt", 1f);
            }

            _currentHp -= amount;
            if (_hud != null)
            {
                // The bar gets a truncated int; 2.7 HP shows as 2.
                _hud.SetHealthBar((int)_currentHp);
            }
            if (_currentHp <= 0)
            {
                _isAlive = false;

                if (deadBody != null)
                {
                    GameObject go = Instantiate(deadBody, transform.position, Quaternion.identity);
                    // Camera.main must carry a CameraFollow component, or this throws.
                    Camera.main.GetComponent<CameraFollow>().target = go.transform;
                    go.GetComponentInChildren<Rigidbody2D>().AddForce(pushback, ForceMode2D.Impulse);
                }

                // The character stays in the scene with its sprites hidden until the reload.
                StartCoroutine(ReloadLevel());

                // Hide renderer
                var renderers = GetComponentsInChildren<SpriteRenderer>();
                foreach (var r in renderers)
                {
                    r.enabled = false;
                }
            }
            else
            {
                if (pushback != Vector2.zero)
                {
                    // Clearing velocity first makes the knockback the same whatever the character
                    // was doing.
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    GetComponent<Rigidbody2D>().WakeUp();
                    GetComponent<Rigidbody2D>().AddForce(pushback, ForceMode2D.Impulse);
                }
            }

            Debug.Log("Damage! _currentHp: " + _currentHp);
        }
    }
    
    /// <summary>
    /// Reload the current level after a delay
    /// </summary>
    IEnumerator ReloadLevel()
    {
        yield return new WaitForSeconds(waitTimeBeforeDeath);
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Retrieve the HP
    /// </summary>
    /// <returns>The current HP</returns>
    public float GetHP()
    {
        return _currentHp;
    }

    /// <summary>
    /// Retrieve the max HP
    /// </summary>
    /// <returns>The max HP</returns>
    public float GetMaxHP()
    {
        return maxHp;
    }

    /// <summary>
    /// Add the given amount of HP
    /// </summary>
    /// <param name="newHP">The amount to add</param>
    public void AddHP(float newHP)
    {
        // Not capped at maxHp and ignores _isAlive.
        _currentHp += newHP;
        if (_hud != null)
        {
            _hud.SetHealthBar((int)_currentHp);
        }
    }

    /// <summary>
    /// Calculate invulnerability time and handle testing pressing the 'r' key
    /// </summary>
    void Update()
    {
        // Count down the invulnerability timer
        if (_canTakeDamage == false)
        {
            _currentInvulnerableTime -= Time.deltaTime;
            if(_currentInvulnerableTime <= 0f)
            {
                _canTakeDamage = true;
            }
        }

        if (Input.GetKeyDown(resetButton))
        {
            // Reset is a lethal hit with random sideways knockback, and only works when not
            // invulnerable.
            Damage(9999f, new Vector2(Random.Range(-500, 500), 500));
        }
    }

    /// <summary>
    /// Calculate the weight of the character
    /// </summary>
    void CalculateAndSetWeight()
    {
        // Pounds to kilograms; the default 88 lb gives a mass of about 39.9.
        _weightInKg = weightInLbs * 0.453592f;
        GetComponent<Rigidbody2D>().mass = _weightInKg;
    }
}
