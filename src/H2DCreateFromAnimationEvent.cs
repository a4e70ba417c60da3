using UnityEngine;

/// <summary>
/// Class that can be populated with animation events to enable the creation of prefabs
/// </summary>
[AddComponentMenu("H2D/Animation/Create Event")]
[RequireComponent (typeof (AudioSource))]
public class H2DCreateFromAnimationEvent : MonoBehaviour
{
    /// <summary>
    /// Object properties
    /// </summary>
    [System.Serializable]
    public class ObjectProperties
    {
        public GameObject prefab;           // GameObject to spawn
        public CreationType source;         // What to spawn
    }

    /// <summary>
    /// Sound properties
    /// </summary>
    [System.Serializable]
    public class SoundProperties
    {
        public AudioClip sound;             // AudioClip to play
        public CreationType source;         // What AudioClip belongs to
    }

    public ObjectProperties[] objects;      // An array of GameObjects to spawn
    public SoundProperties[] sounds;        // An array of sounds to play

    private AudioSource audioSource;        // The AudioSource componenet of this object

    /// <summary>
    /// Cache the AudioSource component
    /// </summary>
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Animation event for Attack1
    /// </summary>
    void EventCreateAttack()
    {
        // Spawns the first prefab listed for Attack1; if none is listed the lookup yields null and
        // Instantiate receives null.
        Create(GameObjectFromType(CreationType.Attack1));
    }

    /// <summary>
    /// Animation event for Attack2
    /// </summary>
    void EventCreateAttack2()
    {
        Create(GameObjectFromType(CreationType.Attack2));
    }


    /// <summary>
    /// Animation event for Jump
    /// </summary>
    void EventCreateJump()
    {
        Create(GameObjectFromType(CreationType.Jump));
    }

    /// <summary>
    /// Animation event for DoubleJump
    /// </summary>
    void EventCreateDoubleJump()
    {
        Create(GameObjectFromType(CreationType.DoubleJump));
    }

    /// <summary>
    /// Animation event for Walk
    /// </summary>
    void EventCreateWalk()
    {
        Create(GameObjectFromType(CreationType.Walk));
    }

    /// <summary>
    /// Animation event for Hurt
    /// </summary>
    void EventCreateHurt()
    {
        Create(GameObjectFromType(CreationType.Hurt));
    }

    /// <summary>
    /// Animation event for Die
    /// </summary>
    void EventCreateDie()
    {
        Create(GameObjectFromType(CreationType.Die));
    }

    /// <summary>
    /// Create the specified object
    /// </summary>
    /// <param name="obj">GameObject to spawn</param>
    void Create(GameObject obj)
    {
        // Spawned objects are not parented and use identity rotation, so they stay where created
        // and ignore this object's later movement or flip.
        if (obj != null)
        {
            Instantiate(obj, this.transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Animation event for Attack1
    /// </summary>
    void EventAudioAttack()
    {
        Play(SoundFromType(CreationType.Attack1), 1f);
    }

    /// <summary>
    /// Animation event for Attack2
    /// </summary>
    void EventAudioAttack2()
    {
        Play(SoundFromType(CreationType.Attack2), 1f);
    }

    /// <summary>
    /// Animation event for Jump
    /// </summary>
    void EventAudioJump()
    {
        Play(SoundFromType(CreationType.Jump), 1f);
    }

    /// <summary>
    /// Animation event for DoubleJump
    /// </summary>
    void EventAudioDoubleJump()
    {
        Play(SoundFromType(CreationType.DoubleJump), 1f);
    }

    /// <summary>
    /// Animation event for Walk
    /// </summary>
    void EventAudioWalk()
    {
        // Footsteps play at 0.35 volume so repeated walk events sit under the louder one-shot
        // sounds, which all use 1.
        Play(SoundFromType(CreationType.Walk), 0.35f);
    }

    /// <summary>
    /// Animation event for Hurt
    /// </summary>
    void EventAudioHurt()
    {
        Play(SoundFromType(CreationType.Hurt), 1f);
    }

    /// <summary>
    /// Animation event for Die
    /// </summary>
    void EventAudioDie()
    {
        Play(SoundFromType(CreationType.Die), 1f);
    }

    /// <summary>
    /// Play the specified AudioClip
    /// </summary>
    /// <param name="audio">AudioClip to play</param>
    /// <param name="vol">Volume to play at</param>
    void Play(AudioClip audio, float vol = 1F)
    {
        // PlayOneShot lets clips overlap on the single AudioSource instead of cutting each other
        // off.
        audioSource.PlayOneShot(audio, vol);
    }

    /// <summary>
    /// A list of creatable objects
    /// </summary>
    public enum CreationType { 
								/// <summary>
								/// Entries are matched by value in both arrays; reordering or
								/// inserting members changes the serialized values already set in
								/// the inspector.
								/// </summary>
								Attack1,
								Attack2,
								Jump,
								DoubleJump, 
								Walk, 
								Hurt,
								Die
							}

    //--------------------------------------------------------
    // UTILITY METHODS
    //--------------------------------------------------------
    GameObject GameObjectFromType(CreationType type)
    {
        // Returns the first matching entry, so when two entries share a source the later one is
        // never used. An empty or null array yields null.
        foreach (ObjectProperties property in objects)
        {
            if (property.source == type)
            {
                return property.prefab;
            }
        }

        // Otherwise return a null-reference
        return null;
    }

    AudioClip SoundFromType(CreationType type)
    {
        // Same first-match rule as the object lookup.
        foreach (SoundProperties property in sounds)
        {
            if (property.source == type)
            {
                return property.sound;
            }
        }

        // Otherwise return a null-reference
        return null;
    }
}
