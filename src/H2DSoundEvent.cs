using UnityEngine;

/// <summary>
/// Class that can be attached to any object to enable playing sounds during gameplay
/// </summary>
[AddComponentMenu("H2D/Audio/Sound Event")]
[RequireComponent (typeof (AudioSource))]
public class H2DSoundEvent : MonoBehaviour
{
    /// <summary>
    /// Store the sound information
    /// </summary>
    [System.Serializable]
    public class SoundEvent
    {
        public string soundName = "Unknown";    // Name of the sound
        /// <summary>
        /// Never read by this class.
        /// </summary>
        public int index;                       // Index of sound (not used)
        public float volume = 1f;               // Volume of the sound
        public float pitch = 1f;                // Pitch of the sound
        public bool loop;                       // Sound loops
        /// <summary>
        /// Only the manager's editor preview helpers read this; PlayClipEvent here ignores it and
        /// uses the fixed pitch.
        /// </summary>
        public float pitchVariation;            // Variation in pitch
    }

    [HideInInspector] public bool onEnable;         // Play on object enabled
    [HideInInspector] public bool onDisable;        // Play on object disabled
    [HideInInspector] public bool onVisible;        // Play on object becoming visible
    [HideInInspector] public bool onInvisible;      // Play on object not visible
    [HideInInspector] public bool onDestroyed;      // Play on object destroyed
    /// <summary>
    /// A single flag covers both the 3D and the 2D collision callbacks.
    /// </summary>
    [HideInInspector] public bool onCollision;      // Play on gameobject Collision2D,or Collision
    /// <summary>
    /// A single flag covers enter and exit for both 3D and 2D triggers; exit only clears looping.
    /// </summary>
    [HideInInspector] public bool onTrigger;        // Play on gameobject TriggerCollider2D, Trigger2D, or trigger
    [HideInInspector] public bool onMouseDown;      // Play on OnMouseDown
    [HideInInspector] public bool onMouseEnter;     // Play on OnMouseEnter

    [HideInInspector] public SoundEvent onEnableEvent = new SoundEvent();       // A sound event for OnEnable
    [HideInInspector] public SoundEvent onDisableEvent = new SoundEvent();      // A sound event for OnDisable
    [HideInInspector] public SoundEvent onVisibleEvent = new SoundEvent();      // A sound event for OnVisible
    [HideInInspector] public SoundEvent onInvisibleEvent = new SoundEvent();    // A sound event for OnInvisible
    [HideInInspector] public SoundEvent onDestroyedEvent = new SoundEvent();    // A sound event for OnDestroyed
    [HideInInspector] public SoundEvent onCollisionEvent = new SoundEvent();    // A sound event for OnCollision
    [HideInInspector] public SoundEvent onTriggerEvent = new SoundEvent();      // A sound event for OnTrigger
    [HideInInspector] public SoundEvent onMouseDownEvent = new SoundEvent();    // A sound event for OnMouseDown
    /// <summary>
    /// Used by OnMouseEnter.
    /// </summary>
    [HideInInspector] public SoundEvent onMouseEventEvent = new SoundEvent();   // A sound event for OnMouseEvent
    
    private AudioSource _audioSource;                                           // The AudioSource for this object

    /// <summary>
    /// Cache the AudioSource componenet
    /// </summary>
    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// When the object is enabled proccess the given sound event
    /// </summary>
    void OnEnable()
    {
        // OnEnable can run before the manager's own Awake, since the lookup goes through
        // H2DSoundManager.instance.
        if (this.onEnable)
        {
            PlayClipEvent(this.onEnableEvent);
        }
    }

    /// <summary>
    /// When the object is disabled proccess the given sound event
    /// </summary>
    void OnDisable()
    {
        if (this.onDisable && H2DSoundManager.instance != null)
        {
            // Plays through the manager's shared AudioSource, because this object's own source may
            // no longer be active while it is disabling.
            H2DSoundManager.instance.PlayClipEvent(this.onDisableEvent);
        }
    }

    /// <summary>
    /// When the object is visible proccess the given sound event
    /// </summary>
    void OnBecameVisible()
    {
        if (this.onVisible)
        {
            PlayClipEvent(this.onVisibleEvent);
        }
    }

    /// <summary>
    /// When the object is not visible proccess the given sound event
    /// </summary>
    void OnBecameInvisible()
    {
        if (this.onInvisible)
        {
            PlayClipEvent(this.onInvisibleEvent);
        }
    }

    /// <summary>
    /// When the object is destoryed proccess the given sound event
    /// </summary>
    void OnDestroy()
    {
        if (this.onDestroyed && H2DSoundManager.instance != null)
        {
            // Plays through the manager for the same reason; a clip on this object's own
            // AudioSource would stop when the object is destroyed.
            H2DSoundManager.instance.PlayClipEvent(this.onDestroyedEvent);
        }
    }

    /// <summary>
    /// When the object collides proccess the given sound event
    /// </summary>
    /// <param name="collision">Collision info surrounding collision event</param>
    void OnCollisionEnter(Collision collision)
    {
        if (this.onCollision)
        {
            PlayClipEvent(this.onCollisionEvent);
        }
    }

    /// <summary>
    /// When the object 2D collides proccess the given sound event
    /// </summary>
    /// <param name="coll">Collision info surrounding collision event</param>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (this.onCollision)
        {
            PlayClipEvent(this.onCollisionEvent);
        }
    }

    /// <summary>
    /// When the object triggers OnTriggerEnter proccess the given sound event
    /// </summary>
    /// <param name="other">Collider being triggered</param>
    void OnTriggerEnter(Collider other)
    {
        if (this.onTrigger)
        {
            PlayClipEvent(this.onTriggerEvent);
        }
    }

    /// <summary>
    /// When the object triggers OnTriggerExit disable looping sound
    /// </summary>
    /// <param name="other">Collider being triggered</param>
    void OnTriggerExit(Collider other)
    {
        if (this.onTrigger && this.onTriggerEvent.loop)
        {
            // Only stops looping, so the current pass of the clip finishes instead of being cut
            // off.
            _audioSource.loop = false;
        }
    }

    /// <summary>
    /// When the object 2D triggers proccess the given sound event
    /// </summary>
    /// <param name="other">Collider2D being triggered</param>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (this.onTrigger)
        {
            PlayClipEvent(this.onTriggerEvent);
        }
    }

    /// <summary>
    /// When the object triggers OnTriggerExit2D disable looping sound
    /// </summary>
    /// <param name="other">Collider2D being triggered</param>
    void OnTriggerExit2D(Collider2D other)
    {
        if (this.onTrigger && this.onTriggerEvent.loop)
        {
            _audioSource.loop = false;
        }
    }

    /// <summary>
    /// When the object is clicked proccess the given sound event
    /// </summary>
    void OnMouseDown()
    {
        if (this.onMouseDown)
        {
            PlayClipEvent(this.onMouseDownEvent);
        }
    }

    /// <summary>
    /// When the mouse enters the object collider proccess the given sound event
    /// </summary>
    void OnMouseEnter()
    {
        if (this.onMouseEnter)
        {
            PlayClipEvent(this.onMouseEventEvent);
        }
    }

    /// <summary>
    /// Play the specified sound event
    /// </summary>
    /// <param name="soundEvent">A sound event to play</param>
    void PlayClipEvent(SoundEvent soundEvent)
    {
        // A name lookup with a linear scan on every event; names must match ids in the manager's
        // list exactly.
        H2DSoundManager.SoundFile sound = H2DSoundManager.instance != null ? H2DSoundManager.instance.GetSoundByName(soundEvent.soundName) : null;
        if (sound != null)
        {
            // Settings are written onto the shared component before Play, so every event on this
            // object overrides the previous event's clip, pitch and loop.
            _audioSource.pitch = soundEvent.pitch;
            _audioSource.loop = soundEvent.loop;
            _audioSource.volume = soundEvent.volume;
            _audioSource.clip = sound.file;
            _audioSource.Play();
        }
        else
        {
            Debug.LogError("SoundEvent " + soundEvent.soundName + " not found in Manager");
        }
    }
}
