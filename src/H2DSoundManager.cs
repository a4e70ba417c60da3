using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Class that can be attached to any object to enable playing sounds during gameplay
/// </summary>
[AddComponentMenu("H2D/Audio/Sound Manager")]
[RequireComponent (typeof (AudioSource))]
public class H2DSoundManager : MonoBehaviour
{
    /// <summary>
    /// Entries are matched by id, so ids must be unique. EditorCheckConflicts reports duplicates.
    /// </summary>
    [Serializable]
    public class SoundFile
    {
        [Tooltip("This is used to reference the sound file")] public string id;  
        public AudioClip file;
        public bool editorToggle;
    }

    public class SoundFileComparer : IComparer<SoundFile>
    {
        public int Compare(SoundFile a, SoundFile b)
        {
            // Ordinal string compare through string.CompareTo; a null id throws here.
            return a.id.CompareTo(b.id);
        }
    }

    [HideInInspector]
    public List<SoundFile> soundFiles = new List<SoundFile>();

    /// <summary>
    /// Static, so every caller shares the AudioSource of whichever instance first ran init.
    /// </summary>
    static AudioSource _audio;
    static H2DSoundManager _instance;

    /// <summary>
    /// A static shortcut to playing a sound from anywhere
    /// </summary>
    /// <example>
    /// This sample shows how to play a sound of the Canvas
    /// <code>
    /// H2DSoundManager.instance.PlayClipByName("Woosh", 0.5f);
    /// </code>
    /// </example>
    /// <param name="clipName">The clip to play</param>
    /// <param name="volume">The volume to play the sound at</param>
    public void PlayClipByName(string clipName, float volume = 1f)
    {
        var sound = GetSoundByName(clipName);
        if (sound != null)
        {
            // Silent when the name is unknown, unlike H2DSoundEvent which logs an error.
            _audio.PlayOneShot(sound.file, volume);
        }
    }

    /// <summary>
    /// Play the specified sound event
    /// </summary>
    /// <param name="soundEvent">A sound event to play</param>
    public void PlayClipEvent(H2DSoundEvent.SoundEvent soundEvent)
    {
        SoundFile sound = GetSoundByName(soundEvent.soundName);
        if (sound != null)
        {
            _audio.pitch = soundEvent.pitch;
            _audio.loop = soundEvent.loop;
            _audio.clip = sound.file;
            _audio.volume = soundEvent.volume;
            // Play replaces whatever the shared source was playing, including a looping clip.
            _audio.Play();
        }
    }

    /// <summary>
    /// Pause the sound
    /// </summary>
    public void PauseSound()
    {
        _audio.Pause();
    }

    /// <summary>
    /// Stop the sound
    /// </summary>
    public void StopSound()
    {
        _audio.Stop();
    }

    /// <summary>
    /// Test if the sound is played
    /// </summary>
    /// <returns>True if the sound is still playing</returns>
    public bool IsSoundPlaying()
    {
        return _audio.isPlaying;
    }

    /// <summary>
    /// Gets a sound file by its refrence name
    /// </summary>
    /// <param name="name">The name of the sound file</param>
    /// <returns>The matching sound file, or null if none is found</returns>
    public SoundFile GetSoundByName(string name)
    {
        // Returns the first entry with this id; later duplicates are unreachable.
        foreach (var s in soundFiles)
        {
            if (s.id == name)
                return s;
        }

        return null;
    }

    #region ========== EDITOR HELPERS BEGIN ==========
    
    public void EditorPreviewSound(H2DSoundEvent.SoundEvent soundEvent)
    {
        _audio.loop = soundEvent.loop;
        _audio.volume = soundEvent.volume;
        
        // Pitch jitter is uniform in [pitch - variation, pitch + variation]; e.g. 1 with 0.1 gives
        // 0.9 to 1.1.
        _audio.pitch = soundEvent.pitch + UnityEngine.Random.Range(-soundEvent.pitchVariation, soundEvent.pitchVariation);
        
        SoundFile sound = GetSoundByName(soundEvent.soundName);
        if (sound == null)
        {
            Debug.LogWarning("Sound " + soundEvent.soundName + " not found in Manager");
            return;
        }
        _audio.clip = sound.file;
        _audio.Play();
    }
    
    public void EditorApplyUpdates(H2DSoundEvent.SoundEvent soundEvent)
    {
        _audio.loop = soundEvent.loop;
        _audio.volume = soundEvent.volume;
        _audio.pitch = soundEvent.pitch + UnityEngine.Random.Range(-soundEvent.pitchVariation, soundEvent.pitchVariation);
        // Restarts only when the event's sound is a different clip from the one loaded.
        SoundFile sound = GetSoundByName(soundEvent.soundName);
        if(sound != null && _audio.clip != sound.file)
        {
            _audio.Stop();
            _audio.clip = sound.file;
            _audio.Play();
        }
    }
    #endregion ========== EDITOR HELPERS END ==========

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            // Persists only this component's object across scene loads; later copies destroy their
            // whole GameObject.
            DontDestroyOnLoad(this);
        }
        else if (this != _instance)
        {
            Destroy(this.gameObject);
        }
    }

    public void init()
    {
        if (_audio == null)
        {
            _audio = GetComponent<AudioSource>();
        }
    }

    public static H2DSoundManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Lazily finds an instance in the scene for callers that run before Awake. If none
                // exists, _instance stays null and the getter returns null.
                _instance = (H2DSoundManager)FindObjectOfType(typeof(H2DSoundManager));

                if (_instance != null)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            // init runs on every access so _audio is filled even when only the getter, not Awake,
            // created the instance.
            if (_instance != null)
            {
                _instance.init();
            }
            return _instance;
        }
    }

    [ContextMenu("Add new Sound File")]
    public void EditorAddNew()
    {
        var newSound = new SoundFile();

        DateTime epochStart = new System.DateTime(2015, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        // Id is the hex seconds since a fixed epoch plus a random 0–999 suffix, making collisions
        // unlikely but possible.
        newSound.id = "_Sound_" + string.Format("{0:X}", Convert.ToInt32(timestamp)) + (int)(UnityEngine.Random.value * 1000);
        newSound.editorToggle = true;

        soundFiles.Add(newSound);
    }

    [ContextMenu("Remove empty sound files")]
    public void EditorClean()
    {
        // Iterates backwards so RemoveAt does not shift entries that have not been visited yet.
        for (int i = soundFiles.Count - 1; i >= 0; i--)
        {
            if(soundFiles[i].file == null)
            {
                soundFiles.RemoveAt(i);
            }
        }
        Debug.LogWarning("Empty files have been removed from the audio library");
    }

    [ContextMenu("Check ID conflicts")]
    public void EditorCheckConflicts()
    {
        int conflicts = 0;
        var issues = new List<string>();
        for(int i = 0; i < soundFiles.Count; i++)
        {
            // Compares every ordered pair; the issues list stops the same id being counted again,
            // so each duplicated id counts once.
            for(int j = 0; j < soundFiles.Count; j++)
            {
                //if not the same sound file
                if(i != j)
                {
                    //if not already reporting this
                    if(issues.Exists(x => x == soundFiles[i].id) == false)
                    {
                        //if conflicting
                        if(soundFiles[i].id == soundFiles[j].id)
                        {
                            Debug.LogError("Sound Manager found ID conflict with " + soundFiles[i].id);
                            issues.Add(soundFiles[i].id);
                            conflicts++;
                        }
                    }
                }
            }
        }
        Debug.LogWarning("Sound Manager found " + conflicts + " ID conflicts");
    }

    [ContextMenu("Sort sound files")]
    public void EditorSort()
    {
        SoundFileComparer comparer = new SoundFileComparer();
        soundFiles.Sort(comparer);
    }

    [ContextMenu("Collapse All")]
    public void EditorCollapseAll()
    {
        for (int i = 0; i < soundFiles.Count; i++)
        {
            soundFiles[i].editorToggle = false;
        }
    }
}
