/*
 * Central audio manager kept as one persistent instance. One-shot sounds are looked up by id in
 * the sounds array, copied onto a fresh GameObject with an AudioSource and a PhonyPlayer, and
 * positioned by a LatchMode. PhonyPlayer starts the clip and hands the source back through
 * ManageSound, and Update destroys the object once it stops playing. Music tracks live on Channel
 * objects, which are child GameObjects with their own AudioSource, registered per track id and
 * crossfaded with LeanTween. Both paths send output through mixer groups cached by name in Awake,
 * so Awake must run before any sound or track is imprinted.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class Phony : MonoBehaviour {

	public AudioMixer masterMixer;

	/// <summary>
	/// How a played sound's GameObject follows its target: Static places it once at a position,
	/// Child parents it to the target, and Mime creates it unparented with a Mime component that
	/// copies the target's position every frame.
	/// </summary>
	public enum LatchMode
	{
		Static,
		Child,
		Mime
	}

	/// <summary>
	/// Inspector definition of a one-shot sound; ImprintSound copies these values onto an
	/// AudioSource when the sound is played.
	/// </summary>
	[System.Serializable]
	public class PhonySound
	{
		public string id;
		public AudioClip clip;
		[Range(0f, 1f)]
		public float volume = 0.8f;
		/// <summary>
		/// Scales a random offset in [-3, 3] that ImprintSound adds to pitch, so 0 gives the exact
		/// pitch every time.
		/// </summary>
		[Range(0f, 1f)]
		public float pitchDisparity;
		[Range(-3f, 3f)]
		public float pitch = 1f;
		[Range(-1f, 1f)]
		public float panStereo = 0f;
		public bool loop = false;
	}

	/// <summary>
	/// Inspector definition of a music track; ImprintTrack copies clip and loop onto a channel's
	/// source but starts it at volume 0, and volume is the level PlayChannel fades up to.
	/// </summary>
	[System.Serializable]
	public class PhonyTrack
	{
		public string id;
		public AudioClip clip;
		[Range(0f, 1f)]
		public float volume = 0.8f;
		[SerializeField]
		public bool loop = true;
	}

	/// <summary>
	/// One music slot: a child GameObject of the manager, its AudioSource, and the track assigned
	/// to it, which FindChannel matches by id.
	/// </summary>
	[System.Serializable]
	public class Channel
	{
		public GameObject gameObject;
		public AudioSource audioSource;
		public PhonyTrack track;

		/// <summary>
		/// Passed as the LeanTween update callback, so each tween step writes straight to the
		/// source's volume.
		/// </summary>
		public void UpdateVolume(float val) {
			audioSource.volume = val;
		}
	}

	/// <summary>
	/// Resolves the manager lazily: first any Phony already in the scene, otherwise a new
	/// _PhonyManager object; adding the component runs its Awake, which also caches the mixer
	/// groups.
	/// </summary>
	public static Phony Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<Phony> ();
				if (_instance == null) {
					GameObject go = new GameObject ("_PhonyManager");
					_instance = go.AddComponent<Phony> ();
				}
				DontDestroyOnLoad (_instance.gameObject);
			}

			return _instance;
		}
	}
	static Phony _instance;

	/// <summary>
	/// Mixer groups under Master, keyed by group name and filled in Awake; soundMixerGroup and
	/// musicMixerGroup must name one of them or the dictionary lookups in ImprintSound and
	/// ImprintTrack throw KeyNotFoundException.
	/// </summary>
	Dictionary<string, AudioMixerGroup> mixerGroups = new Dictionary<string, AudioMixerGroup>();

	public string soundMixerGroup = "Sounds";
	public string musicMixerGroup = "Music";

	/// <summary>
	/// One-shot sources handed over by PhonyPlayer through ManageSound and destroyed by Update once
	/// they stop.
	/// </summary>
	List<AudioSource> managed = new List<AudioSource>();
	public PhonySound[] sounds;

	List<Channel> channels = new List<Channel> ();
	public PhonyTrack[] music;

	/// <summary>
	/// Crossfade time in seconds used by PlayChannel and changed through SetChannelFade; tweenMode
	/// is its easing, changed through SetTweenMode.
	/// </summary>
	float channelFade = 3f;
	LeanTweenType tweenMode = LeanTweenType.linear;

	void Awake () {		
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (this);
		} else {
			Debug.LogWarning ("Destroying copy of Phony");
			if (this != _instance) {
				Destroy (gameObject);
			}
		}
			
		// Without an assigned mixer, the first AudioMixer that Resources reports is used.
		if (masterMixer == null) {
			masterMixer = Resources.FindObjectsOfTypeAll (typeof(AudioMixer)) [0] as AudioMixer;
		}

		// Group names become dictionary keys, so two groups with the same name make Add throw.
		AudioMixerGroup[] groups = masterMixer.FindMatchingGroups ("Master");
		foreach (AudioMixerGroup group in groups) {
			print ("Mixer: " + group.name);
			mixerGroups.Add (group.name, group);
		}
	}

	void Start () {
		// Duplicate ids are checked here, after every Awake, so a bad setup fails as soon as the
		// scene starts.
		ValidateIDs ();
	}

	void Update () {
		if (managed.Count > 0) {
			// Walks backwards so removing the current entry does not shift the ones still to
			// visit.
			for (int i = managed.Count - 1; i >= 0; i--) {
				// A Unity object destroyed elsewhere, for example by StopAllSounds, compares equal
				// to null and is dropped from the list here.
				if (managed [i] != null) {
					// A looping source keeps isPlaying true, so it stays until its loop is turned
					// off and the clip ends.
					if (!managed [i].isPlaying) {
						GameObject tempObj = managed [i].gameObject;
						managed.Remove (managed [i]);
						Destroy (tempObj);
					}
				} else {
					managed.RemoveAt (i);
				}
			}
		}
	}

	/// <summary>
	/// Every overload funnels into PlaySoundParams; the id overloads throw when the id matches no
	/// sound.
	/// </summary>
	public GameObject PlaySound(string soundId, GameObject target, LatchMode latch = LatchMode.Static) {
		return PlaySound (soundId, target.transform, latch);
	}

	public GameObject PlaySound(string soundId, Transform target, LatchMode latch = LatchMode.Static) {
		PhonySound sound = FindSound (soundId);

		if (sound != null) {
			return PlaySound (sound, target, latch);
		} else {
			throw(new System.Exception ("The passed string [" + soundId + "] does not match any sound ID in the manager. (check spelling/case?)"));
		}
	}

	public GameObject PlaySound(string soundId, Vector3 target) {
		PhonySound sound = FindSound (soundId);

		if (sound != null) {
			return PlaySound (sound, target);
		} else {
			throw(new System.Exception ("The passed string [" + soundId + "] does not match any sound ID in the manager. (check spelling/case?)"));
		}
	}

	/// <summary>
	/// Plays at the main camera's position and does not return the created object.
	/// </summary>
	public void PlaySound(string soundId) {
		PlaySound (soundId, Camera.main.transform.position);
	}

	public GameObject PlaySound(PhonySound sound, GameObject target, LatchMode latch = LatchMode.Static) {
		return PlaySound (sound, target.transform, latch);
	}

	public GameObject PlaySound(PhonySound sound, Transform target, LatchMode latch = LatchMode.Static) {
		if (sound != null) {
			return PlaySoundParams (sound, latch, target, target.position);
		} else {
			throw(new System.Exception ("The passed sound is null."));
		}
	}

	/// <summary>
	/// Position-only plays are always Static, with no transform to follow.
	/// </summary>
	public GameObject PlaySound(PhonySound sound, Vector3 target) {
		if (sound != null) {
			return PlaySoundParams (sound, LatchMode.Static, null, target);
		} else {
			throw(new System.Exception ("The passed sound is null."));
		}
	}

	/// <summary>
	/// Picks one entry at random; integer Random.Range excludes the upper bound, so with 3 ids it
	/// returns 0, 1 or 2. An id that is not found gives a null sound, which the PhonySound overload
	/// rejects with an exception.
	/// </summary>
	public GameObject PlaySound(List<string> soundIds, GameObject target, LatchMode latch = LatchMode.Static) {
		return PlaySound (FindSound (soundIds [Random.Range (0, soundIds.Count)]), target, latch);
	}

	public GameObject PlaySound(List<string> soundIds, Transform target, LatchMode latch = LatchMode.Static) {
		return PlaySound (FindSound (soundIds [Random.Range (0, soundIds.Count)]), target, latch);
	}

	public GameObject PlaySound(List<string> soundIds, Vector3 target) {
		return PlaySound (FindSound (soundIds [Random.Range (0, soundIds.Count)]), target);
	}

	public GameObject PlaySound(List<PhonySound> sounds, GameObject target, LatchMode latch = LatchMode.Static) {
		return PlaySound (sounds [Random.Range (0, sounds.Count)], target, latch);
	}

	public GameObject PlaySound(List<PhonySound> sounds, Transform target, LatchMode latch = LatchMode.Static) {
		return PlaySound (sounds [Random.Range (0, sounds.Count)], target, latch);
	}

	public GameObject PlaySound(List<PhonySound> sounds, Vector3 target) {
		return PlaySound (sounds [Random.Range (0, sounds.Count)], target);
	}

	/// <summary>
	/// Builds the sound's GameObject but does not start it: the PhonyPlayer added here plays the
	/// clip on its first Refresh and registers the source through ManageSound.
	/// </summary>
	GameObject PlaySoundParams(PhonySound sound, LatchMode latch, Transform tran, Vector3 vec) {
		GameObject tempSourceObj;

		if (latch == LatchMode.Mime) {
			tempSourceObj = new GameObject ("PhonySound(" + sound.id + ")", typeof(AudioSource), typeof(PhonyPlayer), typeof(Mime));
			tempSourceObj.GetComponent<Mime> ().target = tran;
		} else {
			tempSourceObj = new GameObject (sound.id, typeof(AudioSource), typeof(PhonyPlayer));

			if (latch == LatchMode.Child) {
				// With worldPositionStays false the child keeps a zero local position, so it sits
				// at the target's origin and moves and is destroyed with it.
				tempSourceObj.transform.SetParent (tran, false);
			} else {
				tempSourceObj.transform.position = vec;
			}

		}

		ImprintSound (sound, tempSourceObj.GetComponent<AudioSource> ());

		return tempSourceObj;
	}

	/// <summary>
	/// Update later drops the null entries these destroyed objects leave in the list.
	/// </summary>
	public void StopAllSounds() {
		foreach (AudioSource src in managed) {
			Destroy (src.gameObject);
		}
	}

	/// <summary>
	/// Reuses the channel already holding this track or registers a new one; an unknown id makes
	/// RegisterChannel log an error and return null, so nothing plays.
	/// </summary>
	public void PlayChannel(string trackId, bool parallel = false) {
		Channel channel = FindChannel (trackId);
		if (channel == null)
			channel = RegisterChannel (trackId);

		// Non-parallel: every other playing channel fades to 0 while this one fades up to its
		// track volume, but the faded channels keep playing silently.
		if (channel != null) {
			foreach (Channel c in channels) {
				if (!parallel && c != channel && c.audioSource.isPlaying) {
					LeanTween.value (c.gameObject, c.audioSource.volume, 0f, channelFade).setEase (tweenMode).setOnUpdate (c.UpdateVolume);
				}
			}

			// Fades from the current volume, so a new track rises from the 0 set by ImprintTrack,
			// while a channel caught mid-fade continues from its present level.
			LeanTween.value (channel.gameObject, channel.audioSource.volume, channel.track.volume, channelFade).setEase (tweenMode).setOnUpdate (channel.UpdateVolume);
			channel.audioSource.Play ();
		}
	}

	/// <summary>
	/// Stops other channels outright instead of fading and sets the track volume at once; the
	/// channel is not registered here, so it must already exist.
	/// </summary>
	public void PlayChannelInstant(string trackId, bool parallel = false) {
		Channel channel = FindChannel (trackId);

		if (!parallel) {
			foreach (Channel c in channels) {
				if (c.audioSource.isPlaying) {
					c.audioSource.Stop ();
				}
			}
		}

		channel.audioSource.volume = channel.track.volume;

		channel.audioSource.Play ();
	}

	public void StopChannel(string trackId) {
		Channel channel = FindChannel (trackId);

		if (channel != null)
			channel.audioSource.Stop ();
	}

	public void StopChannel(Channel channel) {
		channel.audioSource.Stop ();
	}

	public void StopAllChannels() {
		if (channels.Count > 0) {
			foreach (Channel c in channels) {
				StopChannel (c);
			}
		}
	}

	/// <summary>
	/// Creates an empty channel under the manager, named by the count before it is added, e.g. the
	/// fourth channel is Channel 3; it has no track until AssignChannel runs.
	/// </summary>
	public Channel RegisterChannel ()
	{
		Channel channel = new Channel ();

		GameObject channelObject = new GameObject ("Channel " + channels.Count, typeof(AudioSource));

		channels.Add (channel);

		channel.gameObject = channelObject;
		channel.audioSource = channel.gameObject.GetComponent<AudioSource> ();
		channel.gameObject.transform.SetParent (transform);

		return channel;
	}

	public Channel RegisterChannel (PhonyTrack track)
	{
		if (track == null)
		{
			Debug.LogError ("The track is null.");
			return null;
		}

		Channel channel = RegisterChannel ();
		AssignChannel (channel, track);

		return channel;
	}

	public Channel RegisterChannel(string trackId) {
		if (FindTrack (trackId) == null)
		{
			Debug.LogError ("The track couldn't be found.");
			return null;
		}

		Channel channel = RegisterChannel ();

		AssignChannel (channel, FindTrack (trackId));

		return channel;
	}

	/// <summary>
	/// A track id may sit on at most one channel, so assigning one already in use throws;
	/// ImprintTrack leaves the source silent until a play call sets its volume.
	/// </summary>
	public void AssignChannel (Channel channel, PhonyTrack track) {
		if (FindChannel (track.id) != null)
		{
			throw new System.Exception ();
		}

		channel.track = track;
		ImprintTrack (track, channel.audioSource);
	}

	public void AssignChannel (int channel, PhonyTrack track) {
		if (FindChannel (track.id) != null)
		{
			throw new System.Exception ();
		}

		channels [channel].track = track;
		ImprintTrack (track, channels [channel].audioSource);
	}

	/// <summary>
	/// Assigns to the most recently registered channel, so it belongs right after a bare
	/// RegisterChannel.
	/// </summary>
	public void AssignChannel(PhonyTrack track) {
		if (FindChannel (track.id) != null) {
			throw new System.Exception ();
		} 

		channels [channels.Count - 1].track = track;
		ImprintTrack (track, channels [channels.Count - 1].audioSource);
	}
		
	/// <summary>
	/// Removing by channel or by index leaves the other channel names unchanged; only the track-id
	/// overload calls RenameChannels.
	/// </summary>
	public void UnregisterChannel (Channel channel)
	{
		if (!channels.Contains (channel))
		{
			Debug.LogError ("The channel could not be unregistered as it does not seem to be registered.");
			return;
		}

		channels.Remove (channel);
		Destroy (channel.gameObject);
	}

	public void UnregisterChannel (int channelIndex)
	{
		if (channelIndex > channels.Count - 1) {
			Debug.LogError ("The channel could not be unregistered as the index is too high.");
			return;
		} else {

			Channel channel = channels [channelIndex];

			channels.RemoveAt (channelIndex);
			Destroy (channel.gameObject);
		}
	}

	public void UnregisterChannel (string trackId)
	{
		if (FindChannel (trackId) == null)
		{
			Debug.LogError ("The channel could not be unregistered as it does not seem to be registered.");
			return;
		}

		Channel channel = FindChannel (trackId);

		channels.Remove (channel);
		Destroy (channel.gameObject);

		RenameChannels ();
	}

	public void UnregisterAllChannels ()
	{
		if (channels.Count > 0) {
			// Iterates over a copy because UnregisterChannel removes from channels, and changing a
			// List during a foreach over it throws.
			foreach (Channel c in new List<Channel> (channels)) {
				UnregisterChannel (c);
			}
		}
	}

	/// <summary>
	/// Channels without a track are skipped, so a fresh channel from the bare RegisterChannel is
	/// never found by id.
	/// </summary>
	public Channel FindChannel(string trackId) {
		if (channels.Count > 0) {
			foreach (Channel c in channels) {
				if (c.track != null) {
					if (c.track.id == trackId) {
						return c;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Renumbers object names to current list positions, e.g. after Channel 1 of three is removed,
	/// the former Channel 2 becomes Channel 1.
	/// </summary>
	public void RenameChannels ()
	{
		for (int i = 0; i < channels.Count; i++) {
			channels [i].gameObject.name = "Channel " + i;
		}
	}

	public void SetTweenMode(LeanTweenType mode) {
		tweenMode = mode;
	}

	/// <summary>
	/// Linear search that returns the first match; ValidateIDs keeps ids unique.
	/// </summary>
	public PhonySound FindSound(string soundId) {
		foreach (PhonySound sound in sounds) {
			if (sound.id == soundId) {
				return sound;
			}
		}

		return null;
	}

	public PhonyTrack FindTrack(string trackId) {
		foreach (PhonyTrack track in music) {
			if (track.id == trackId) {
				return track;
			}
		}

		return null;
	}

	/// <summary>
	/// Pitch is the base pitch plus a random offset scaled by pitchDisparity, clamped to [-3, 3]:
	/// pitch 1, disparity 0.5 and a draw of 2 give 2, while disparity 1 and a draw of 2.5 give 3.5,
	/// which is clamped to 3.
	/// </summary>
	public void ImprintSound(PhonySound src, AudioSource dest) {
		dest.clip = src.clip;
		dest.volume = src.volume;
		dest.pitch = Mathf.Clamp(src.pitch + (Random.Range (-3f, 3f) * src.pitchDisparity), -3f, 3f);
		dest.panStereo = src.panStereo;
		dest.loop = src.loop;
		dest.outputAudioMixerGroup = mixerGroups[soundMixerGroup];
	}

	/// <summary>
	/// Volume starts at 0 so PlayChannel can fade in, and spatialBlend 0 keeps music fully 2D
	/// wherever the channel object is.
	/// </summary>
	public void ImprintTrack(PhonyTrack src, AudioSource dest) {
		dest.clip = src.clip;
		dest.volume = 0f;
		dest.loop = src.loop;
		dest.spatialBlend = 0f;

		dest.outputAudioMixerGroup = mixerGroups[musicMixerGroup];
	}

	public void ManageSound(AudioSource audioSource) {
		managed.Add (audioSource);
	}

	/// <summary>
	/// With two tracks sharing a clip, the first one in music is returned.
	/// </summary>
	public PhonyTrack TraceImprintedTrack(AudioSource target) {
		foreach (PhonyTrack m in music) {
			// Matches by the clip that ImprintTrack put on the source.
			if (m.clip == target.clip) {
				return m;
			}
		}

		return null;
	}

	public void SetChannelFade (float time) {
		channelFade = time;
	}

	/// <summary>
	/// These setters write exposed mixer parameters by name, so the assigned mixer must expose
	/// masterPitch, masterVol, sfxVol and musicVol.
	/// </summary>
	public void SetMasterPitch(float pitch) {
		masterMixer.SetFloat ("masterPitch", pitch);
	}

	public void SetMasterVolume(float vol) {
		masterMixer.SetFloat ("masterVol", vol);
	}

	public void SetSoundVolume(float vol) {
		masterMixer.SetFloat ("sfxVol", vol);
	}

	public void SetMusicVolume(float vol) {
		masterMixer.SetFloat ("musicVol", vol);
	}

	/// <summary>
	/// Compares each pair once, with j starting after i; ids a, b, a throw at i 0, j 2. Sounds and
	/// music are checked separately, so a sound and a track may share an id.
	/// </summary>
	public void ValidateIDs()
	{
		for (int i = 0; i < sounds.Length; i++)
		{
			for (int j = i + 1; j < sounds.Length; j++)
			{
				if (sounds[i].id == sounds[j].id)
				{
					throw(new System.Exception("One or more sound IDs have collided"));
				}
			}
		}

		for (int i = 0; i < music.Length; i++)
		{
			for (int j = i + 1; j < music.Length; j++)
			{
				if (music[i].id == music[j].id)
				{
					throw(new System.Exception("One or more track IDs have collided"));
				}
			}
		}
	}
}
