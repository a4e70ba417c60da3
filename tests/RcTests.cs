/*
 * Tests for the game-state manager and the pieces built on its state: screens and their
 * transitions, state-driven toggles, the 2D fish character, inventory collectables, damage areas,
 * level exits and teleporters. Manager adds a game manager with a chosen start state. Screen adds
 * a screen shown for one state, and Current reads the live state. The manager's events are static,
 * so every test that subscribes also unsubscribes in a finally block; otherwise the handler would
 * stay attached into later tests.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using State = RC_GameManager.GameState;

public class RcTests : World
{
	static RC_GameManager Manager(State start)
	{
		var gm = Add<RC_GameManager>("GameManager");
		gm.startState = start;
		return gm;
	}

	static State Current { get { return RC_GameManager.instance.CurrentGameState; } }

	static RC_GameScreen Screen(string name, State state, float y = 0)
	{
		var screen = Add<RC_GameScreen>(name, null, 0, y);
		screen.shownState = state;
		return screen;
	}

	[Fact]
	public void StatesChangeWithTheirEventAndPauseOnlyFromPlaying()
	{
		var changes = new List<string>();
		// Records every change as from>to so the order can be checked.
		RC_GameManager.GameStateChangedEvent record = (from, to) => changes.Add(from + ">" + to);
		Load(() => { Manager(State.Playing).pauseResumeState = State.Options; new AudioMixer("Mixer"); });
		RC_GameManager.OnGameStateChanged += record;
		try
		{
			Press(KeyCode.Escape);
			Assert.Equal(State.Paused, Current);
			Assert.Equal(0, Time.timeScale);
			Press(KeyCode.Escape);
			// The second Escape resumes into pauseResumeState, here Options, and restores time
			// scale 1.
			Assert.Equal(State.Options, Current);
			Assert.Equal(1, Time.timeScale);
			Press(KeyCode.Escape);
			// Escape does nothing outside Playing and Paused.
			Assert.Equal(State.Options, Current);
			RC_GameManager.instance.CurrentGameState = State.Options;
			// Setting the state it already holds raises no event, so only two changes are
			// recorded.
			Assert.Equal(new[] { "Playing>Paused", "Paused>Options" }, changes);
			Assert.Equal(State.Paused, RC_GameManager.instance.PreviousGameState);
		}
		finally { RC_GameManager.OnGameStateChanged -= record; }
	}

	[Fact]
	public void SetTimeScalesPhysicsAndPitchAndSetTimeForDurationEasesBack()
	{
		AudioMixer mixer = null;
		int started = 0, completed = 0;
		RC_GameManager.TimeResetEvent start = () => started++;
		RC_GameManager.TimeResetCompleteEvent complete = () => completed++;
		// The mixer created here is the one whose masterPitch SetTime writes.
		Load(() => { Manager(State.Playing); mixer = new AudioMixer("Mixer"); });
		RC_GameManager.OnTimeResetStart += start;
		RC_GameManager.OnTimeResetComplete += complete;
		try
		{
			RC_GameManager.instance.SetTime(0.5f);
			// Half speed also halves the fixed step, from Unity's default 0.02 to 0.01, and sets
			// the mixer pitch to 0.5.
			Assert.Equal(0.01f, Time.fixedDeltaTime, 5);
			mixer.GetFloat("masterPitch", out float pitch);
			Assert.Equal(0.5f, pitch);
			RC_GameManager.instance.SetTimeForDuration(0.25f, 1);
			Run(0.9f);
			// The slowed scale of 0.25 holds for the whole 1 s duration.
			Assert.Equal(0.25f, Time.timeScale);
			Run(0.3f);
			Assert.Equal(1, started);
			// By 1.2 s the reset has started, so the start event has fired once while the scale
			// eases up.
			Assert.InRange(Time.timeScale, 0.26f, 0.99f);
			Run(0.5f);
			Assert.Equal(1f, Time.timeScale);
			// By 1.7 s the scale is back at 1 and the complete event has fired once.
			Assert.Equal(1, completed);
		}
		finally
		{
			RC_GameManager.OnTimeResetStart -= start;
			RC_GameManager.OnTimeResetComplete -= complete;
		}
	}

	[Fact]
	public void ScenesLoadAndUnloadTheGameEndsAndTheCameraShakes()
	{
		int loaded = 0, ended = 0;
		RC_GameManager.SceneLoadedEvent onLoaded = () => loaded++;
		RC_GameManager.EndGameEvent onEnd = () => ended++;
		RC_GameManager copy = null;
		Camera cam = null;
		SceneManager.AddScene("Extra", () => new GameObject("ExtraThing"));
		Load(() => { Manager(State.MainMenu); copy = Manager(State.Playing); cam = Add<Camera>("Camera"); cam.tag = "MainCamera"; });
		RC_GameManager.OnSceneLoaded += onLoaded;
		RC_GameManager.OnEndGame += onEnd;
		try
		{
			// A second manager is destroyed, and the state of the first one (MainMenu) stays.
			Assert.True(copy == null);
			Assert.Equal(State.MainMenu, Current);
			Assert.Contains("TODO Save Data", Output(RC_GameManager.instance.SaveData));
			RC_GameManager.instance.LoadScene("Extra", LoadSceneMode.Additive);
			Run(0.1f);
			Assert.Equal(1, loaded);
			Assert.NotNull(GameObject.Find("ExtraThing"));
			// An additive load raises OnSceneLoaded once and keeps the current camera.
			Assert.NotNull(Camera.main);
			RC_GameManager.instance.UnloadScene("Extra");
			PlayerLoop.Frame();
			Assert.Null(GameObject.Find("ExtraThing"));
			RC_GameManager.instance.EndGame();
			Assert.Equal(1, ended);
			RC_GameManager.ShakeCamera(cam, 10, 1, Vector3.up);
			Run(0.5f);
			// A 1 s shake on the up axis turns the camera about y while it runs and returns it to
			// 0 afterward.
			Assert.NotEqual(0, cam.transform.eulerAngles.y);
			Run(0.6f);
			Assert.Equal(0, cam.transform.eulerAngles.y);
		}
		finally
		{
			RC_GameManager.OnSceneLoaded -= onLoaded;
			RC_GameManager.OnEndGame -= onEnd;
		}
	}

	[Fact]
	public void TheCurrentStatesScreenShowsAndStateChangesMoveScreensOutAndIn()
	{
		RC_GameScreen menu = null, options = null, title = null;
		CanvasGroup group = null;
		Image shop = null;
		var events = new List<string>();
		Load(() =>
		{
			Manager(State.MainMenu);
			menu = Screen("Menu", State.MainMenu);
			options = Screen("Options", State.Options, 50);
			options.TransitionInType = RC_GameScreen.TransitionType.FadeInUI;
			options.TransitionOutType = RC_GameScreen.TransitionType.FadeOutUI;
			options.UIGroup = group = Add<CanvasGroup>("Group", options.transform);
			title = Screen("Title", State.Options);
			shop = Screen("Shop", State.Shopping).gameObject.AddComponent<Image>();
			shop.gameObject.AddComponent<RectTransform>();
			shop.GetComponent<RC_GameScreen>().TransitionInType = RC_GameScreen.TransitionType.FadeInImageUI;
		});
		options.OnWillShow += () => events.Add("will " + group.alpha);
		options.OnDidShow += () => events.Add("did " + group.alpha);
		// After three frames only the screen for the current state is active.
		PlayerLoop.Run(3);
		Assert.True(menu.gameObject.activeSelf);
		Assert.False(options.gameObject.activeSelf);
		Run(0.2f);
		// The menu slides in from above: y is partway after 0.2 s and 0 after 0.6 s.
		Assert.InRange(menu.transform.localPosition.y, 1, 499);
		Run(0.4f);
		Assert.Equal(0, menu.transform.localPosition.y);
		RC_GameScreenManager.Instance.GoToOptions();
		Run(0.6f);
		// OnWillShow fires before the fade at alpha 0 and OnDidShow after it at alpha 1.
		Assert.Equal(new[] { "will 0", "did 1" }, events);
		// The old screen leaves to y -500 and is then deactivated, while Title, another screen for
		// Options, becomes active too.
		Assert.Equal(-500, menu.transform.localPosition.y);
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(title.gameObject.activeSelf);
		RC_GameScreenManager.Instance.GoToCredits();
		Run(0.6f);
		// Going to Credits fades the Options group to 0 and deactivates every screen, since none
		// is set for Credits.
		Assert.Equal(0, group.alpha);
		Assert.False(options.gameObject.activeSelf || menu.gameObject.activeSelf || title.gameObject.activeSelf);
		RC_GameScreenManager.Instance.GoToShopping();
		Run(0.3f);
		// FadeInImageUI fades the Image's alpha from 0 to 1 over about 0.6 s.
		Assert.InRange(shop.color.a, 0.1f, 0.9f);
		Run(0.3f);
		Assert.Equal(1, shop.color.a);
		Assert.Contains("Application.Quit", Output(RC_GameScreenManager.Instance.QuitGame));
	}

	[Fact]
	public void ScreenHelpersCountDownAnimateGoOnAndLoadALevel()
	{
		Text text = null;
		RC_UITransition title = null;
		SceneManager.AddScene("Level", () => new GameObject("LevelStart"));
		Load(() =>
		{
			Manager(State.MainMenu);
			var menu = Screen("Menu", State.MainMenu).gameObject.AddComponent<RC_GameScreenTransitioner>();
			// On the menu screen, RightArrow switches the state to PlayingBegin.
			menu.keyToStateList = new[] { new RC_GameScreenTransitioner.KeyToState { key = KeyCode.RightArrow, state = State.PlayingBegin } };
			var countdown = Screen("Countdown", State.PlayingBegin).gameObject.AddComponent<RC_ScreenCountdown>();
			countdown.textList.AddRange(new[] { "3", "2", "1" });
			countdown.uiText = text = Add<Text>("Text");
			title = Add<RC_UITransition>("Title", null, 7, 2);
			title.screen = countdown.GetComponent<RC_GameScreen>();
			title.startPosition = Add<Transform>("From", null, -10);
			title.endPosition = Add<Transform>("To", null, 10);
			var go = Screen("Playing", State.Playing).gameObject.AddComponent<RC_GoToScreen>();
			go.state = State.LevelSelect;
			Screen("Levels", State.LevelSelect).gameObject.AddComponent<LoadRandomLevel>().levelNames = new[] { "Level" };
		});
		Run(0.6f);
		Press(KeyCode.RightArrow);
		Assert.Equal(State.PlayingBegin, Current);
		Assert.Equal("3", text.text);
		// At the start of the countdown the title jumps to the start x of -10 and keeps its own y
		// of 2.
		Assert.Equal(new Vector3(-10, 2, 0), title.transform.position);
		Run(0.6f);
		Assert.Equal("2", text.text);
		Run(1);
		Assert.Equal("1", text.text);
		// By the last entry, "1", the title has reached the end x of 10.
		Assert.Equal(new Vector3(10, 2, 0), title.transform.position);
		Run(1);
		Assert.Equal(State.Playing, Current);
		Run(2.5f);
		// RC_GoToScreen on the Playing screen moves on to LevelSelect by itself within 2.5 s.
		Assert.Equal(State.LevelSelect, Current);
		var playing = GameObject.Find("Playing");
		Object.Destroy(playing.GetComponent<RC_GoToScreen>());
		PlayerLoop.Frame();
		// Reads the private OnDidShow event field by reflection; null shows the destroyed
		// RC_GoToScreen left no handler behind.
		Assert.Null(typeof(RC_GameScreen).GetField("OnDidShow", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(playing.GetComponent<RC_GameScreen>()));
		Run(0.6f);
		// LoadRandomLevel has only one name, so the level it loads must be Level.
		Assert.NotNull(GameObject.Find("LevelStart"));
	}

	[Fact]
	public void StateAndObjectTogglesFollowTheirStatesAndInputs()
	{
		GameObject lamp = null, hidden = null, door = null, room = null, enter = null;
		Load(() =>
		{
			Manager(State.MainMenu);
			lamp = new GameObject("Lamp");
			hidden = new GameObject("Hidden");
			var onState = Add<RC_EnableOnState>("OnState");
			onState.target = lamp;
			onState.shouldEnable = false;
			onState.state = State.Credits;
			var component = Add<RC_ComponentEnableOnState>("ComponentOnState");
			component.state = State.Options;
			component.component = Add<RC_EnableGameObject>("Switch");
			component.enableComponent = false;
			var components = Add<RC_ComponentsEnableOnState>("ComponentsOnState");
			components.states = new[] { State.Options };
			components.components.Add(Add<RC_EnableGameObject>("Switch2"));
			var awake = Add<RC_EnableOnAwake>("Awake");
			awake.shouldEnable = false;
			awake.targets.Add(hidden);
			room = new GameObject("Room");
			door = Add<RC_EnableGameObject>("Door", room.transform).gameObject;
			door.GetComponent<RC_EnableGameObject>().target = door;
			var input = Add<RC_MessageOnInput>("Input");
			input.input = "Fire1";
			input.target = room;
			input.useBroadcast = true;
			input.message = "DisableGameObject";
			Add<RC_StateOnDisable>("Leave").state = State.Credits;
			var onEnable = Add<RC_StateOnEnable>("Enter");
			onEnable.state = State.Options;
			(enter = onEnable.gameObject).SetActive(false);
		});
		PlayerLoop.Frame();
		// RC_EnableOnAwake with shouldEnable false deactivates its targets in the first frame.
		Assert.False(hidden.activeSelf);
		var toggled = (Behaviour)GameObject.Find("Switch").GetComponent<RC_EnableGameObject>();
		var listed = (Behaviour)GameObject.Find("Switch2").GetComponent<RC_EnableGameObject>();
		// The components list, tied to Options, is disabled while the state is anything else.
		Assert.False(listed.enabled);
		// Activating Enter sets Options. In Options the single-component toggle disables Switch
		// and the list toggle enables Switch2.
		enter.SetActive(true);
		Assert.Equal(State.Options, Current);
		Assert.False(toggled.enabled);
		Assert.True(listed.enabled);
		toggled.enabled = true;
		// Deactivating Leave sets Credits. Switch, turned back on by hand, stays on, while Switch2
		// is disabled again and the lamp is deactivated.
		GameObject.Find("Leave").SetActive(false);
		Assert.Equal(State.Credits, Current);
		Assert.True(toggled.enabled);
		Assert.False(listed.enabled);
		Assert.False(lamp.activeSelf);
		Input.SetButton("Fire1", true);
		// Fire1 broadcasts DisableGameObject to Room, which reaches the Door child below it.
		PlayerLoop.Frame();
		Assert.False(door.activeSelf);
	}

	[Fact]
	public void Character2DTurnsOnOneKeyChargesOnBothAndDashesOnRelease()
	{
		RC_PlayerController2D player = null;
		RC_Character2D whale = null;
		Load(() =>
		{
			Manager(State.Playing);
			player = Add<RC_PlayerController2D>("Fish");
			player.IsPlayerControlled = true;
			Add<RelativeJoint2D>("Tail", player.transform);
			whale = Add<RC_Character2D>("Whale", null, 50);
			// _size is set through the World Set helper before the first frame.
			Set(whale, "_size", 2f);
			Add<RelativeJoint2D>("Fin", whale.transform);
		});
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		RC_Character2D fish = player.GetComponent<RC_Character2D>();
		Input.SetKey(KeyCode.LeftArrow, true);
		PlayerLoop.Frame();
		// One arrow key turns the fish: 0.06 radians per frame shown in degrees, since 57.29578 =
		// 180/π.
		Assert.Equal(0.06f * 57.29578f, body.angularVelocity, 3);
		Input.SetKey(KeyCode.RightArrow, true);
		Run(0.3f);
		Input.SetKey(KeyCode.RightArrow, false);
		Run(0.1f);
		Input.SetKey(KeyCode.RightArrow, true);
		// Letting go of one key between charges restarts the count: 0.3 s plus 0.4 s of holding is
		// not charged, but 0.6 s held without a break is.
		Run(0.4f);
		Assert.False(player.isDashCharged);
		Run(0.2f);
		Assert.True(player.isDashCharged);
		Vector2 before = body.velocity;
		Input.SetKey(KeyCode.LeftArrow, false);
		PlayerLoop.Frame();
		// Releasing a key while charged adds a dash of exactly 100 to the velocity.
		Assert.Equal(100, (body.velocity - before).magnitude, 3);
		RC_GameManager.instance.CurrentGameState = State.MainMenu;
		body.velocity = Vector2.zero;
		PlayerLoop.Frame();
		// Outside Playing, the player-controlled fish does not move.
		Assert.Equal(Vector2.zero, body.velocity);
		fish.Size = 2;
		// Size 2 gives Speed 0.5, TurnPower 6, mass 12 and a joint x offset of 6.
		Assert.Equal(new[] { 0.5f, 6, 12, 6 }, new[] { fish.Speed, fish.TurnPower, body.mass, fish.GetComponentInChildren<RelativeJoint2D>().linearOffset.x });
		fish.Speed = 2;
		// Setting Speed 2 brings Size to 0.5, the inverse of the Speed that Size 2 gave.
		Assert.Equal(0.5f, fish.Size);
		whale.Size = 2;
		Assert.Equal(1f, whale.Speed);
		player.IsPlayerControlled = false;
		RC_GameManager.instance.CurrentGameState = State.PlayerSelect;
		Run(0.5f);
		// A fish that is not player-controlled moves by itself in PlayerSelect.
		Assert.NotEqual(Vector2.zero, body.velocity);
	}

	static RC_Inventory Holder(float x)
	{
		var holder = Add<RC_Inventory>("Player", null, x);
		holder.gameObject.AddComponent<Rigidbody2D>();
		holder.gameObject.AddComponent<BoxCollider2D>();
		return holder;
	}

	static RC_Collectable2D Gem(string id, float x, bool touch = true)
	{
		var gem = Add<RC_Collectable2D>(id, null, x);
		gem.id = id;
		gem.collectOnCollision = touch;
		gem.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
		return gem;
	}

	[Fact]
	public void TouchedCollectablesGoIntoTheInventoryOneAtATime()
	{
		RC_Inventory player = null, player3D = null;
		RC_Collectable2D ruby = null, opal = null;
		Load(() =>
		{
			player = Holder(9);
			ruby = Gem("ruby", 0);
			opal = Gem("opal", 3);
			player3D = Add<RC_Inventory>("Player3D", null, 20);
			player3D.gameObject.AddComponent<Rigidbody>();
			player3D.gameObject.AddComponent<SphereCollider>();
			var cube = Add<RC_Collectable3D>("cube", null, 20);
			cube.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		});
		player.transform.position = Vector3.zero;
		Run(0.1f);
		// Ids are held in upper case, and the collected object is deactivated, not destroyed.
		Assert.True(player.HasHeldItem("RUBY"));
		Assert.False(ruby.gameObject.activeSelf);
		player.transform.position = new Vector3(3, 0, 0);
		Run(0.1f);
		Assert.Equal("RUBY", player.GetHeldItemName());
		// While RUBY is held, touching the opal changes neither the held item nor the opal, so
		// only one item is held at a time.
		Assert.True(opal.gameObject.activeSelf);
		// A 3D collectable with no id set is held under UNIQUEID.
		Assert.True(player3D.HasHeldItem("UNIQUEID"));
	}

	[Fact]
	public void DangerHurtsWithKnockbackAndDangerousTagsSendTheMessage()
	{
		RC_CollisionManager2D hero = null;
		RC_DamageArea spikes = null;
		GameObject lamp = null;
		Load(() =>
		{
			new GameObject("HUD");
			Add<H2DSoundManager>("Sounds");
			hero = Add<RC_CollisionManager2D>("Hero");
			hero.gameObject.AddComponent<H2DCharacterStats>();
			hero.gameObject.AddComponent<BoxCollider2D>();
			spikes = Add<RC_DamageArea>("Spikes", null, 9);
			spikes.tag = "Danger";
			spikes.knockback = 6;
			spikes.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			var checker = hero.gameObject.AddComponent<RC_CollisionChecker2D>();
			checker.dangerousTags = new[] { "Lava", "Danger" };
			checker.methodNameOnCollision = "DisableGameObject";
			hero.gameObject.AddComponent<RC_EnableGameObject>().target = lamp = new GameObject("Lamp");
		});
		H2DCharacterStats stats = hero.GetComponent<H2DCharacterStats>();
		spikes.transform.position = new Vector3(0.5f, 0, 0);
		PlayerLoop.Run(2);
		// The first touch with the Danger-tagged spikes costs a hit point. The checker's dangerous
		// tags also call DisableGameObject, which turns the lamp off.
		Assert.Equal(2, stats.GetHP());
		// The push is the offset from the spikes to the hero, -0.5 in x, times 500 divided by the
		// mass.
		Assert.Equal(-0.5f * 500 / hero.GetComponent<Rigidbody2D>().mass, hero.GetComponent<Rigidbody2D>().velocity.x, 3);
		Assert.False(lamp.activeSelf);
		spikes.knockback = 2;
		spikes.transform.position = new Vector3(9, 0, 0);
		// The spikes are moved away and 1.6 s pass before the second touch.
		Run(1.6f);
		hero.transform.position = Vector3.zero;
		hero.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		spikes.transform.position = new Vector3(0.5f, 0, 0);
		PlayerLoop.Run(2);
		Assert.Equal(1, stats.GetHP());
		// With knockback 2 the second touch still costs a hit point, but the velocity stays zero.
		Assert.Equal(Vector2.zero, hero.GetComponent<Rigidbody2D>().velocity);
	}

	[Fact]
	public void LevelProgressorsSaveAndLoadTheNextLevel()
	{
		SceneManager.AddScene("Cave", () =>
		{
			// The Cave builder puts its 3D exit and player together at the origin, so that scene
			// moves on to End by itself.
			var exit = Add<RC_LevelProgressor3D>("Exit3D");
			exit.nextLevelName = "End";
			exit.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			var player = Add<Rigidbody>("Player3D");
			player.tag = "Player";
			player.gameObject.AddComponent<SphereCollider>();
		});
		SceneManager.AddScene("End", () => new GameObject("EndMarker"));
		Load(() =>
		{
			var exit = Add<RC_LevelProgressor2D>("Exit");
			exit.nextLevelName = "Cave";
			exit.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			Holder(0).tag = "Player";
		});
		// The 2D exit prints the save placeholder and loads Cave.
		Assert.Contains("TODO Save Data", Output(() => Run(0.2f)));
		Run(0.2f);
		Assert.NotNull(GameObject.Find("EndMarker"));
	}

	[Fact]
	public void TeleportersMoveOnlyAllowedTags()
	{
		Rigidbody2D player = null, enemy = null;
		Rigidbody ball = null;
		Load(() =>
		{
			var gate = Add<RC_Teleporter2D>("Gate");
			gate.allowedTags = new[] { "Player" };
			gate.destination = Add<Transform>("Exit", null, 50, 5);
			gate.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			player = Holder(0).GetComponent<Rigidbody2D>();
			player.tag = "Player";
			enemy = Holder(0).GetComponent<Rigidbody2D>();
			var portal = Add<RC_Teleporter3D>("Portal", null, 20);
			portal.allowedTags = new[] { "Player" };
			portal.destination = gate.destination;
			portal.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			ball = Add<Rigidbody>("Ball", null, 20);
			ball.tag = "Player";
			ball.gameObject.AddComponent<SphereCollider>();
		});
		Run(0.1f);
		Assert.Equal(new Vector3(50, 5, 0), player.transform.position);
		Assert.Equal(new Vector3(50, 5, 0), ball.transform.position);
		// Both holders start on the gate, but only the one tagged Player is moved to (50, 5, 0).
		// The 3D portal moves its tagged ball to the same place.
		Assert.Equal(Vector3.zero, enemy.transform.position);
	}
}
