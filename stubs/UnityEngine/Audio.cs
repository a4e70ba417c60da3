// Part of the plain stand-in for the Unity engine (see README): audio without output. A source
// plays for its clip's length / |pitch| seconds of scaled time unless it loops.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float length;

		/// <summary>A blank clip of lengthSamples / frequency seconds.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float panStereo;
		public float spatialBlend;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		bool playing;
		float played;
		readonly List<float> oneShots = new List<float>();

		public bool isPlaying { get { return playing || oneShots.Count > 0; } }

		public void Play()
		{
			playing = clip != null;
			played = 0;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) oneShots.Add(clip.length);
		}

		public void Stop()
		{
			playing = false;
			oneShots.Clear();
		}

		public void Pause()
		{
			playing = false;
			oneShots.Clear();
		}

		internal void Advance(float dt)
		{
			float step = dt * Math.Abs(pitch);
			for (int i = oneShots.Count - 1; i >= 0; i--) if ((oneShots[i] -= step) <= 0) oneShots.RemoveAt(i);
			if (!playing || loop) return;
			played += step;
			if (clip == null || played >= clip.length) playing = false;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		internal string path;
	}

	/// <summary>A mixer with a Master group and, under it, the groups named when it is made.</summary>
	public class AudioMixer : Object
	{
		readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public AudioMixer(string name, params string[] groupNames)
		{
			this.name = name;
			foreach (string group in new[] { "Master" }.Concat(groupNames))
				groups.Add(new AudioMixerGroup { name = group, path = group == "Master" ? group : "Master/" + group });
		}

		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			return groups.Where(g => g.path.StartsWith(subPath)).ToArray();
		}

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}
