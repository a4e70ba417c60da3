/*
 * Exercises the Phony audio manager, its event components (PhonyEvent, PhonyMusicEvent,
 * PlayOnInput, PlayOnEvent, the 2D and 3D hit events, PlayFromList), and H2DSoundManager with
 * H2DSoundEvent, inside the World scene harness. Each test builds its scene through Load, then
 * advances time with PlayerLoop.Frame or Run and checks sources, volumes, mixer groups and object
 * lifetimes. The Phony tests share AddPhony, which stores the scene's Phony in a static field.
 * Destroyed objects are checked with == null rather than Assert.Null, because a destroyed object
 * compares equal to null while the reference itself remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class AudioTests : World
{
	/// <summary>
	/// Static, so it outlives each test; only tests that called AddPhony in their own Load read it.
	/// </summary>
	static Phony phony;

	/// <summary>A Phony as a scene holds it: mixer, sounds (Hit; Hum loops) and tracks, with a main camera.</summary>
	static void AddPhony()
	{
		// The mixer's groups are named Sounds and Music, and later tests match these names on each
		// source's outputAudioMixerGroup. The half-second clips end within Run(0.6f), and the
		// 30-second tracks keep playing through every crossfade. The camera is tagged MainCamera
		// so that Camera.main finds it.
		phony = Add<Phony>("Phony");
		phony.masterMixer = new AudioMixer("Mixer", "Sounds", "Music");
		phony.sounds = new[] { new Phony.PhonySound { id = "Hit", clip = Clip(0.5f) }, new Phony.PhonySound { id = "Hum", clip = Clip(0.5f), loop = true } };
		phony.music = new[] { new Phony.PhonyTrack { id = "Calm", clip = Clip(30) }, new Phony.PhonyTrack { id = "Battle", clip = Clip(30) } };
		Add<Camera>("Camera").tag = "MainCamera";
	}

	/// <summary>
	/// Matches sources by their object's name, so it relies on each spawned sound object being
	/// named after its sound ID. Stopped sources are left out.
	/// </summary>
	static AudioSource[] Playing(string name) { return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.name == name && s.isPlaying).ToArray(); }

	[Fact]
	public void PlaySoundAtAPointPlaysThroughTheSoundsGroupAndIsRemovedOnceSilent()
	{
		Load(AddPhony);
		GameObject sound = phony.PlaySound("Hit", new Vector3(1, 2, 0));
		PlayerLoop.Frame();
		AudioSource source = sound.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		// 0.8 is the volume these tests expect for every Phony sound and channel at full level.
		Assert.Equal(0.8f, source.volume);
		Assert.Equal("Sounds", source.outputAudioMixerGroup.name);
		Assert.Equal(new Vector3(1, 2, 0), sound.transform.position);
		// 0.6 seconds outlasts the 0.5-second Hit clip, after which the sound object is expected
		// to be destroyed.
		Run(0.6f);
		Assert.True(sound == null);
	}

	[Fact]
	public void ChildSoundsGoWithTheTargetAndMimeSoundsOutliveIt()
	{
		GameObject target = null;
		Load(() => { AddPhony(); target = new GameObject("Target"); });
		target.transform.position = new Vector3(3, 0, 0);
		// Three latch modes are used on one target. The default places the sound at the target's
		// current position, Child parents it to the target, and Mime follows the target's position
		// each frame without becoming a child.
		GameObject still = phony.PlaySound("Hum", target);
		GameObject child = phony.PlaySound("Hum", target, Phony.LatchMode.Child);
		GameObject mime = phony.PlaySound("Hum", target.transform, Phony.LatchMode.Mime);
		Assert.Equal(new Vector3(3, 0, 0), still.transform.position);
		Assert.Same(target.transform, child.transform.parent);
		target.transform.position = new Vector3(5, 1, 0);
		PlayerLoop.Frame();
		Assert.Equal(new Vector3(5, 1, 0), mime.transform.position);
		// Destroying the target takes the child sound with it. The mime sound survives, and
		// because Hum loops, it is still playing after a second even though its clip is 0.5
		// seconds long.
		UnityEngine.Object.Destroy(target);
		Run(1);
		Assert.True(child == null);
		Assert.True(mime.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void SoundListsStopAllSoundsAndAnUnknownId()
	{
		Load(AddPhony);
		// An unknown ID throws rather than returning null, and the message names the ID in
		// brackets.
		Exception e = Assert.Throws<Exception>(() => phony.PlaySound("Nope", Vector3.zero));
		Assert.Contains("[Nope] does not match any sound ID", e.Message);
		// Both list overloads are given a single Hum, one by ID and one by PhonySound, so two Hum
		// sources play and StopAllSounds removes both after a frame.
		GameObject a = phony.PlaySound(new List<string> { "Hum" }, Vector3.zero);
		GameObject b = phony.PlaySound(new List<Phony.PhonySound> { phony.sounds[1] }, Vector3.zero);
		PlayerLoop.Frame();
		Assert.Equal(2, Playing("Hum").Length);
		phony.StopAllSounds();
		PlayerLoop.Frame();
		Assert.True(a == null && b == null);
	}

	[Fact]
	public void PlayChannelCrossfadesToTheNewTrack()
	{
		Load(AddPhony);
		// A one-second linear fade makes volumes predictable. Halfway into the switch to Battle,
		// Calm should be near 0.8 × (1 − 0.5) = 0.4, and the 0.3 to 0.5 range allows for frame
		// steps.
		phony.SetChannelFade(1);
		phony.SetTweenMode(LeanTweenType.linear);
		phony.PlayChannel("Calm");
		Run(1.1f);
		AudioSource calm = phony.FindChannel("Calm").audioSource;
		Assert.Equal(0.8f, calm.volume, 3);
		Assert.Equal("Music", calm.outputAudioMixerGroup.name);
		phony.PlayChannel("Battle");
		Run(0.5f);
		Assert.InRange(calm.volume, 0.3f, 0.5f);
		Run(0.6f);
		// After the fade, Calm sits at volume 0 but is still playing, so a crossfade silences the
		// old channel without stopping it.
		Assert.Equal(0f, calm.volume, 3);
		Assert.True(calm.isPlaying);
		Assert.Equal(0.8f, phony.FindChannel("Battle").audioSource.volume, 3);
		// With the second argument true, Calm fades back in while Battle keeps its full 0.8.
		phony.PlayChannel("Calm", true);
		Run(1.1f);
		Assert.Equal(0.8f, calm.volume, 3);
		Assert.Equal(0.8f, phony.FindChannel("Battle").audioSource.volume, 3);
	}

	[Fact]
	public void ChannelsAreOnePerTrackAndUnregisterByChannelIndexOrId()
	{
		Load(AddPhony);
		Phony.Channel calm = phony.RegisterChannel("Calm");
		// A channel can hold a given track only once. Calm already has one, so assigning music[0]
		// to a fresh empty channel throws. An unknown track ID logs "couldn't be found" and
		// returns null instead.
		Assert.Throws<Exception>(() => phony.AssignChannel(phony.RegisterChannel(), phony.music[0]));
		Assert.Contains("couldn't be found", Output(() => Assert.Null(phony.RegisterChannel("Missing"))));
		phony.AssignChannel(phony.music[1]);
		// TraceImprintedTrack maps a channel's source back to the PhonyTrack it was given.
		Assert.Same(phony.music[1], phony.TraceImprintedTrack(phony.FindChannel("Battle").audioSource));
		phony.UnregisterChannel("Calm");
		PlayerLoop.Frame();
		Assert.True(calm.gameObject == null);
		// After Calm is removed, the remaining channel is expected to be renamed after its new
		// index. An out-of-range index only logs "index is too high".
		Assert.Equal("Channel 0", phony.FindChannel("Battle").gameObject.name);
		Assert.Contains("index is too high", Output(() => phony.UnregisterChannel(5)));
		phony.RegisterChannel("Calm");
		// Each unregister form is used here in turn: by index, by Channel and finally all at once.
		// After a frame, no sources are left under the Phony.
		phony.UnregisterChannel(0);
		phony.UnregisterChannel(phony.FindChannel("Calm"));
		phony.RegisterChannel("Battle");
		phony.RegisterChannel("Calm");
		phony.RegisterChannel();
		phony.UnregisterAllChannels();
		PlayerLoop.Frame();
		Assert.Empty(phony.GetComponentsInChildren<AudioSource>());
	}

	[Fact]
	public void InstantChannelsStopAndTheMixerTakesMasterValues()
	{
		Load(AddPhony);
		phony.RegisterChannel("Calm");
		phony.RegisterChannel("Battle");
		// Instant play switches without a fade: starting Battle stops Calm at once, with no frame
		// in between.
		phony.PlayChannelInstant("Calm");
		phony.PlayChannelInstant("Battle");
		Assert.False(phony.FindChannel("Calm").audioSource.isPlaying);
		Assert.Equal(0.8f, phony.FindChannel("Battle").audioSource.volume);
		phony.StopChannel("Battle");
		Assert.False(phony.FindChannel("Battle").audioSource.isPlaying);
		phony.PlayChannelInstant("Calm", true);
		phony.StopAllChannels();
		Assert.False(phony.FindChannel("Calm").audioSource.isPlaying);
		phony.SetMasterPitch(0.5f);
		phony.SetMasterVolume(-10);
		phony.SetSoundVolume(-20);
		phony.SetMusicVolume(-30);
		// Each master setter writes its value unchanged to a mixer parameter, in the order pitch,
		// master, sound and music.
		var values = new[] { "masterPitch", "masterVol", "sfxVol", "musicVol" }.Select(n => { phony.masterMixer.GetFloat(n, out float v); return v; });
		Assert.Equal(new[] { 0.5f, -10f, -20f, -30f }, values);
	}

	[Fact]
	public void DuplicateIdsThrowAndASecondPhonyIsDestroyed()
	{
		Phony second = null;
		Load(() => { AddPhony(); second = Add<Phony>("Second"); });
		// The second Phony is destroyed during Load, so only the first instance is kept.
		Assert.True(second == null);
		// Repeating the same track makes ValidateIDs throw on the collided ID.
		phony.music = new[] { phony.music[0], phony.music[0] };
		Assert.Contains("track IDs have collided", Assert.Throws<Exception>(() => phony.ValidateIDs()).Message);
	}

	[Fact]
	public void PhonyEventPlaysItsReferencedOrInlineSoundOnItsEvents()
	{
		PhonyEvent enabled = null, visible = null;
		Load(() =>
		{
			AddPhony();
			// The Torch is placed at x 2. Its enable sound, its mouse-down sound and its disable
			// sound give three Hit sources. The Bell's inline sound plays on becoming visible and
			// again on being destroyed, giving two Inline sources.
			enabled = Add<PhonyEvent>("Torch", null, 2, 0);
			enabled.onEnable = enabled.onDisable = enabled.onMouseDown = true;
			enabled.referenceSound = "Hit";
			visible = Add<PhonyEvent>("Bell");
			visible.onVisible = visible.onDestroyed = true;
			visible.uniqueSound = new Phony.PhonySound { id = "Inline", clip = Clip(1) };
		});
		PlayerLoop.Frame();
		Assert.Equal(new Vector3(2, 0, 0), Playing("Hit").Single().transform.position);
		enabled.SendMessage("OnMouseDown");
		enabled.gameObject.SetActive(false);
		visible.SendMessage("OnBecameVisible");
		UnityEngine.Object.Destroy(visible.gameObject);
		PlayerLoop.Frame();
		PlayerLoop.Frame();
		Assert.Equal(3, Playing("Hit").Length);
		Assert.Equal(2, Playing("Inline").Length);
	}

	[Fact]
	public void PhonyEventTriggerSoundStopsLoopingOnExit()
	{
		Rigidbody2D body = null;
		Load(() =>
		{
			AddPhony();
			var sensor = Add<PhonyEvent>("Sensor");
			sensor.onTrigger = true;
			sensor.referenceSound = "Hum";
			sensor.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			body = Body("Body", 5);
			Body("Second", 5);
		});
		// Moving the body to the origin puts it inside the sensor's trigger, and the looping Hum
		// starts exactly once.
		body.transform.position = Vector3.zero;
		Run(0.1f);
		AudioSource hum = Playing("Hum").Single();
		Assert.True(hum.loop);
		GameObject.Find("Second").transform.position = Vector3.zero;
		Run(0.1f);
		// After both bodies leave the trigger, no Hum source is still looping, even though a
		// second body had entered while the first was inside.
		body.transform.position = GameObject.Find("Second").transform.position = new Vector3(5, 0, 0);
		Run(0.1f);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "Hum" && s.loop);
	}

	[Fact]
	public void PhonyMusicEventSwitchesTrackAfterEnableAndOnTriggerExit()
	{
		Rigidbody2D body = null;
		Load(() =>
		{
			AddPhony();
			var music = Add<PhonyMusicEvent>("Zone");
			music.onEnable = music.onTriggerExit = true;
			music.referenceTrack = "Battle";
			music.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			body = Body("Body", 5);
		});
		// No Battle channel exists right after Load. The enable sound only starts within the first
		// 0.25 seconds of play.
		Assert.Null(phony.FindChannel("Battle"));
		Run(0.25f);
		Assert.True(phony.FindChannel("Battle").audioSource.isPlaying);
		phony.PlayChannel("Calm");
		// Each 3.1-second wait is expected to cover a whole crossfade. Only the exit at x 5
		// switches back to Battle, leaving Calm at 0.
		Run(3.1f);
		body.transform.position = Vector3.zero;
		Run(0.1f);
		body.transform.position = new Vector3(5, 0, 0);
		Run(3.1f);
		Assert.Equal(0.8f, phony.FindChannel("Battle").audioSource.volume, 3);
		Assert.Equal(0f, phony.FindChannel("Calm").audioSource.volume, 3);
	}

	[Fact]
	public void PlayOnInputPlaysAtItsTarget()
	{
		Load(() =>
		{
			AddPhony();
			var input = Add<PlayOnInput>("Input");
			input.input = "Fire1";
			input.sound = "Hit";
			input.targetTransform = new GameObject("Spot").transform;
			input.targetTransform.position = new Vector3(4, 4, 0);
		});
		// The button is held for two frames. The sound plays at the target transform's position,
		// not at the Input object's.
		Input.SetButton("Fire1", true);
		PlayerLoop.Run(2);
		Assert.Equal(new Vector3(4, 4, 0), Playing("Hit").Single().transform.position);
	}

	[Fact]
	public void PlayOnEventHandsDisableSoundToAServitorThatLeavesOnceSilent()
	{
		PlayOnEvent player = null;
		Load(() =>
		{
			player = Add<PlayOnEvent>("Chest");
			player.GetComponent<AudioSource>().clip = Clip(0.5f);
			// The mode is set through the harness's Set helper, not by plain assignment.
			Set(player, "mode", PlayOnEvent.EventMode.OnDisable);
		});
		player.gameObject.SetActive(false);
		PlayerLoop.Frame();
		// When the object is disabled, the sound plays on a separate object named "Chest
		// [servitor]", which is gone once the 0.5-second clip ends.
		Assert.True(GameObject.Find("Chest [servitor]").GetComponent<AudioSource>().isPlaying);
		Run(0.6f);
		Assert.Null(GameObject.Find("Chest [servitor]"));
		// Disabling an already inactive object and enabling it twice produces no new servitor, so
		// only a real disable counts.
		player.gameObject.SetActive(false);
		player.gameObject.SetActive(true);
		player.gameObject.SetActive(true);
		PlayerLoop.Frame();
		Assert.Null(GameObject.Find("Chest [servitor]"));
		Set(player, "mode", PlayOnEvent.EventMode.OnEnable);
		player.gameObject.SetActive(false);
		player.gameObject.SetActive(true);
		// In OnEnable mode, the object's own source plays at once on enable, without waiting for a
		// frame.
		Assert.True(player.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void PlayOnHitEventsPlayOnlyOnTheChosenContact()
	{
		PlayOnHit2DEvent flat = null;
		PlayOnHit3DEvent solid = null;
		Rigidbody2D body = null;
		Rigidbody ball = null;
		Load(() =>
		{
			flat = Add<PlayOnHit2DEvent>("Pad");
			flat.gameObject.AddComponent<BoxCollider2D>();
			Set(flat, "mode", PlayOnHit2DEvent.Hit2DEventMode.OnCollisionExit);
			solid = Add<PlayOnHit3DEvent>("Plate");
			solid.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			Set(solid, "mode", PlayOnHit3DEvent.Hit3DEventMode.OnTriggerEnter);
			foreach (AudioSource s in new Component[] { flat, solid }.Select(c => c.GetComponent<AudioSource>())) s.clip = Clip(5);
			body = Body("Body", 9);
			ball = Add<Rigidbody>("Ball", null, 9, 0);
			ball.gameObject.AddComponent<SphereCollider>();
		});
		// Both bodies are moved onto their pads at once. The 3D plate plays on trigger entry, but
		// the 2D pad waits, since only the collision's exit counts. Five-second clips keep both
		// sources playing through the checks.
		body.transform.position = ball.transform.position = Vector3.zero;
		Run(0.1f);
		Assert.False(flat.GetComponent<AudioSource>().isPlaying);
		Assert.True(solid.GetComponent<AudioSource>().isPlaying);
		body.transform.position = new Vector3(9, 0, 0);
		Run(0.1f);
		Assert.True(flat.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void PlayFromListPlaysARandomClipAfterARandomDelayAgainAndAgain()
	{
		PlayFromList list = null;
		Load(() =>
		{
			list = Add<PlayFromList>("Birds");
			list.audioList.AddRange(new[] { Clip(0.5f), Clip(0.5f) });
		});
		AudioSource source = list.GetComponent<AudioSource>();
		while (!source.isPlaying && Time.time < 3) PlayerLoop.Frame();
		Assert.InRange(Time.time, 1f, 2.1f);
		Assert.Contains(source.clip, list.audioList);
		int starts = 0;
		// was starts true so that a clip already playing when counting begins is not counted. Only
		// changes from silent to playing count as starts.
		for (bool was = true; Time.time < 12; was = source.isPlaying)
		{
			PlayerLoop.Frame();
			if (source.isPlaying && !was) starts++;
		}
		// As an example, a 0.5-second clip plus a 1 to 2 second wait makes cycles of 1.5 to 2.5
		// seconds, or about 3 to 6 starts in the roughly 9 seconds counted. The range 3 to 7
		// leaves room for random waits.
		Assert.InRange(starts, 3, 7);
	}

	static H2DSoundManager AddManager()
	{
		var manager = Add<H2DSoundManager>("Sounds");
		manager.soundFiles.Add(new H2DSoundManager.SoundFile { id = "hurt", file = Clip(1) });
		// The "empty" entry has no clip. With two entries here, a later duplicate lands at index 2
		// and EditorAddNew's entry at index 3.
		manager.soundFiles.Add(new H2DSoundManager.SoundFile { id = "empty" });
		return manager;
	}

	[Fact]
	public void SoundManagerPlaysPausesAndStopsItsSoundsById()
	{
		H2DSoundManager manager = null, copy = null;
		Load(() => { manager = AddManager(); copy = AddManager(); });
		// The second manager is destroyed during Load, and instance refers to the first.
		Assert.True(copy == null);
		Assert.Null(H2DSoundManager.instance.GetSoundByName("nope"));
		H2DSoundManager.instance.PlayClipByName("hurt");
		Assert.True(manager.IsSoundPlaying());
		manager.PauseSound();
		Assert.False(manager.IsSoundPlaying());
		manager.PlayClipEvent(new H2DSoundEvent.SoundEvent { soundName = "hurt", loop = true, volume = 0.5f });
		// Two seconds outlasts the one-second clip, so the source still playing shows the event's
		// loop flag took effect, along with its 0.5 volume.
		Run(2);
		AudioSource source = manager.GetComponent<AudioSource>();
		Assert.True(source.isPlaying && source.loop);
		Assert.Equal(0.5f, source.volume);
		manager.StopSound();
		Assert.False(manager.IsSoundPlaying());
	}

	[Fact]
	public void SoundManagerEditorHelpersEditTheLibrary()
	{
		H2DSoundManager manager = null;
		Load(() => manager = AddManager());
		Assert.Same(manager, H2DSoundManager.instance);
		manager.soundFiles.Add(new H2DSoundManager.SoundFile { id = "hurt", file = Clip(1), editorToggle = true });
		Assert.Contains("found 1 ID conflicts", Output(manager.EditorCheckConflicts));
		manager.EditorAddNew();
		Assert.StartsWith("_Sound_", manager.soundFiles[3].id);
		manager.soundFiles.Insert(0, new H2DSoundManager.SoundFile { id = "zeta", file = Clip(1) });
		// The result shows that Clean drops "empty" and the entry added by EditorAddNew, and that
		// Sort orders by ID, leaving hurt, hurt, zeta.
		manager.EditorClean();
		manager.EditorSort();
		Assert.Equal(new[] { "hurt", "hurt", "zeta" }, manager.soundFiles.Select(s => s.id));
		manager.EditorCollapseAll();
		Assert.DoesNotContain(manager.soundFiles, s => s.editorToggle);
		var soundEvent = new H2DSoundEvent.SoundEvent { soundName = "hurt", pitch = 1, pitchVariation = 0.1f };
		manager.EditorPreviewSound(soundEvent);
		AudioSource source = manager.GetComponent<AudioSource>();
		// A pitch of 1 with a variation of 0.1 should give a preview pitch between 0.9 and 1.1.
		Assert.InRange(source.pitch, 0.9f, 1.1f);
		source.clip.name = "other";
		// After the clip's name is changed, applying the event's updates is expected to leave the
		// source playing.
		manager.EditorApplyUpdates(soundEvent);
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void SoundEventPlaysTheManagersSoundsOnItsEvents()
	{
		H2DSoundEvent events = null;
		H2DSoundManager manager = null;
		Rigidbody2D body = null;
		Load(() =>
		{
			manager = AddManager();
			events = Add<H2DSoundEvent>("Door");
			events.onEnable = events.onTrigger = events.onDestroyed = events.onMouseEnter = true;
			events.onEnableEvent.soundName = events.onDestroyedEvent.soundName = "hurt";
			events.onTriggerEvent = new H2DSoundEvent.SoundEvent { soundName = "hurt", loop = true };
			events.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			body = Body("Body", 5);
		});
		AudioSource own = events.GetComponent<AudioSource>();
		// The enable event plays through the Door's own source as soon as Load ends.
		Assert.True(own.isPlaying);
		// No sound name is set for the mouse-enter event, and the log reports it as "Unknown".
		Assert.Contains("SoundEvent Unknown not found in Manager", Output(() => events.SendMessage("OnMouseEnter")));
		body.transform.position = Vector3.zero;
		Run(0.1f);
		// The trigger event's loop flag holds only while the body is inside, and it is cleared on
		// exit.
		Assert.True(own.loop);
		body.transform.position = new Vector3(5, 0, 0);
		Run(0.1f);
		Assert.False(own.loop);
		UnityEngine.Object.Destroy(events.gameObject);
		PlayerLoop.Frame();
		// The destroy event is expected to play through the manager, since the Door's own source
		// is gone.
		Assert.True(manager.IsSoundPlaying());
		UnityEngine.Object.Destroy(manager.gameObject);
		PlayerLoop.Frame();
		var lamp = Add<H2DSoundEvent>("Lamp");
		lamp.onDisable = true;
		// With the manager destroyed, disabling a new event component must log no exception.
		Assert.DoesNotContain("Exception", Output(() => lamp.enabled = false));
	}
}
