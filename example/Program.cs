// The start: does Unity's part for the two-player jam game. It builds the two scenes as their
// scene files would, then plays a round by input only; what the scripts log goes to standard output.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using State = RC_GameManager.GameState;

/// <summary>Unity's part for the jam game; its scene builders serve the tests too.</summary>
public static class Program
{
	/// <summary>
	/// The one name both registers the arena builder and fills the level-select screen's
	/// levelNames, so the only level that list can offer is a scene that exists.
	/// </summary>
	public const string Arena = "Arena";

	static void Main()
	{
		// Both scenes are registered before LoadScene names one of them.
		SceneManager.AddScene("MainMenu", BuildMainMenu);
		SceneManager.AddScene(Arena, BuildArena);
		// A fixed seed makes whatever the scripts draw from Random repeat on every run.
		UnityEngine.Random.InitState(7);
		SceneManager.LoadScene("MainMenu");
		// Sixty frames let the menu's scripts start before any key is sent.
		PlayerLoop.Run(60);
		// RightArrow is the key that the menu screen's keyToStateList maps to LevelSelect.
		Press(KeyCode.RightArrow);
		// RunUntil stops after 3000 frames even if its condition is still false, so the run goes
		// on either way.
		RunUntil(() => RC_GameManager.instance.CurrentGameState == State.Playing);
		PlayRound();
		// Player gives each player three children, so a child count of 0 means all of them are
		// gone; one more frame runs before the log line.
		RunUntil(() => GameObject.Find("Player2").transform.childCount == 0);
		PlayerLoop.Frame();
		Console.WriteLine("[example] player 2 explodes");
		// Two things must both hold: the state is back at MainMenu and the MainMenu scene is
		// loaded.
		RunUntil(() => RC_GameManager.instance.CurrentGameState == State.MainMenu && SceneManager.GetSceneByName("MainMenu").isLoaded);
		PlayerLoop.Run(60);
		Console.WriteLine("[example] round over, back in " + RC_GameManager.instance.CurrentGameState);
	}

	/// <summary>Player 1 fetches each of its targets and delivers it at the table until it wins.</summary>
	static void PlayRound()
	{
		GameObject player = GameObject.Find("Player1");
		RC_Inventory inventory = player.GetComponent<RC_Inventory>();
		GGJ_TargetItems targets = UnityEngine.Object.FindObjectOfType<GGJ_TargetItems>();
		GGJ_RitualTable table = UnityEngine.Object.FindObjectOfType<GGJ_RitualTable>();
		// There are at most 60 tries, and the loop ends early once player 1 has no targets left or
		// the state leaves Playing.
		for (int tries = 0; tries < 60 && targets.p1Targets.Count > 0 && RC_GameManager.instance.CurrentGameState == State.Playing; tries++)
		{
			// Player 1 always heads for the first remaining target.
			Walk(player, targets.p1Targets[0].transform.position);
			Press(KeyCode.Slash);
			// If no held item matches any of player 1's targets, the pickup missed or took another
			// item; a held item gets a second Slash press, 20 frames pass and that try is spent.
			if (!targets.p1Targets.Exists(t => inventory.HasHeldItem(t.id)))
			{
				if (inventory.IsHoldingItem()) Press(KeyCode.Slash);
				PlayerLoop.Run(20);
				continue;
			}
			// The table's 2 by 2 trigger sits at (0, 6); after arriving, 5 frames pass before the
			// bar is read.
			Walk(player, table.transform.position);
			PlayerLoop.Run(5);
			Console.WriteLine("[example] player 1's bar: " + table.player1ProgressBar.value);
		}
	}

	static void Walk(GameObject player, Vector3 goal)
	{
		// Each frame sets the four arrow keys from the remaining offset with a 0.2 dead zone per
		// axis, so the player stops near the goal rather than stepping back and forth over it;
		// 2000 frames is the cap.
		for (int i = 0; i < 2000; i++)
		{
			Vector3 d = goal - player.transform.position;
			Input.SetKey(KeyCode.RightArrow, d.x > 0.2f);
			Input.SetKey(KeyCode.LeftArrow, d.x < -0.2f);
			Input.SetKey(KeyCode.UpArrow, d.y > 0.2f);
			Input.SetKey(KeyCode.DownArrow, d.y < -0.2f);
			PlayerLoop.Frame();
			// The offset d was taken before this frame's move, so the loop exits one frame after
			// the player is within 0.2 on both axes, or at once when play ends.
			if (Math.Abs(d.x) <= 0.2f && Math.Abs(d.y) <= 0.2f || RC_GameManager.instance.CurrentGameState != State.Playing) break;
		}
	}

	static void Press(KeyCode key)
	{
		// The key is held for one frame and released on the next, so scripts get a frame that sees
		// the press and a frame that sees the release.
		Input.SetKey(key, true);
		PlayerLoop.Frame();
		Input.SetKey(key, false);
		PlayerLoop.Frame();
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 3000 && !done(); i++) PlayerLoop.Frame();
	}

	/// <summary>
	/// SetParent with false keeps local values, so a child starts at its parent's origin; a null
	/// parent leaves the object at the root.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	public static void BuildMainMenu()
	{
		// The manager starts in MainMenu, the state this menu screen is shown in.
		Add<RC_GameManager>("GameManager").startState = State.MainMenu;
		var menu = Add<RC_GameScreenTransitioner>("MainMenuScreen");
		menu.gameObject.AddComponent<RC_GameScreen>().shownState = State.MainMenu;
		menu.keyToStateList = new[] { new RC_GameScreenTransitioner.KeyToState { key = KeyCode.RightArrow, state = State.LevelSelect } };
		var levels = Add<LoadRandomLevel>("LevelSelectScreen");
		// This line calls GetComponent, not AddComponent, so it needs the RC_GameScreen to come
		// with LoadRandomLevel; the countdown screen relies on the same thing.
		levels.GetComponent<RC_GameScreen>().shownState = State.LevelSelect;
		levels.levelNames = new[] { Arena };
	}

	public static void BuildArena()
	{
		Add<RC_StateOnEnable>("Begin").state = State.PlayingBegin;
		var countdown = Add<RC_ScreenCountdown>("PlayingBeginScreen");
		countdown.GetComponent<RC_GameScreen>().shownState = State.PlayingBegin;
		countdown.uiText = Add<Text>("Countdown", countdown.transform);
		countdown.textList.AddRange(new[] { "3", "2", "1" });

		var phony = Add<Phony>("Phony");
		// This mixer has a Master group with Sounds and Music under it, as Master/Sounds and
		// Master/Music.
		phony.masterMixer = new AudioMixer("Master", "Sounds", "Music");
		phony.sounds = new[] { Sound("Collect"), Sound("Error"), Sound("Explode") };

		// Both players start 6 below the origin, 3 to either side of it, so the table at (0, 6) is
		// 12 units above them.
		GameObject player1 = Player("Player1", true, new Vector3(-3, -6, 0)), player2 = Player("Player2", false, new Vector3(3, -6, 0));
		Camera camera1 = Add<Camera>("Camera1"), camera2 = Add<Camera>("Camera2");
		camera1.tag = "MainCamera";
		camera1.gameObject.AddComponent<FollowTarget>().target = player1.transform;
		camera2.gameObject.AddComponent<FollowTarget>().target = player2.transform;

		var spawner = Add<GGJ_ItemSpawning>("ItemSpawner");
		spawner.GetComponent<BoxCollider2D>().size = new Vector2(14, 8);
		spawner.GetComponent<BoxCollider2D>().isTrigger = true;
		// Seven items are built, each made into a prefab by Item and added to the spawner's list.
		foreach (string id in new[] { "apple", "bone", "candle", "skull", "feather", "goblet", "rune" }) spawner.items.Add(Item(id));

		var ui = new GameObject("UI");
		var finder = Add<GGJ_TargetItems>("TargetItems");
		finder.hud1 = Hud("Hud1", ui.transform);
		finder.hud2 = Hud("Hud2", ui.transform);
		player1.GetComponent<GGJ_CharacterController>().hudCanvas = finder.hud1.gameObject;

		var table = Add<GGJ_RitualTable>("RitualTable");
		table.transform.position = new Vector3(0, 6, 0);
		var trigger = table.gameObject.AddComponent<BoxCollider2D>();
		trigger.isTrigger = true;
		trigger.size = new Vector2(2, 2);
		table.targetFinder = finder;
		table.player1Camera = camera1;
		table.player2Camera = camera2;
		table.player1ProgressBar = Add<Slider>("Bar1", ui.transform);
		table.player2ProgressBar = Add<Slider>("Bar2", ui.transform);
		// Both bars run from 0 to 3, matching the three target images on each HUD.
		table.player1ProgressBar.maxValue = table.player2ProgressBar.maxValue = 3;
		table.allUI = ui;
		var explosion = Add<ForceRegion>("Explosion");
		explosion.fireOnce = true;
		// The explosion object becomes a prefab with fireOnce set, for the table to use.
		table.explosionForce = PlayerLoop.Prefab(explosion.gameObject);
	}

	static Phony.PhonySound Sound(string id)
	{
		// 22050 samples at 44100 Hz make a mono clip 0.5 s long.
		return new Phony.PhonySound { id = id, clip = AudioClip.Create(id, 22050, 1, 44100, false) };
	}

	public static GameObject Player(string name, bool isPlayer1, Vector3 position)
	{
		var controller = Add<GGJ_CharacterController>(name);
		GameObject player = controller.gameObject;
		player.tag = "Player";
		player.transform.position = position;
		controller.isPlayer1 = isPlayer1;
		// Only player 2 is given new keys: W, S, A and D to move, E to interact and Q for the HUD;
		// player 1 keeps the controller's defaults.
		if (!isPlayer1)
		{
			controller.upKey = KeyCode.W;
			controller.downKey = KeyCode.S;
			controller.leftKey = KeyCode.A;
			controller.rightKey = KeyCode.D;
			controller.interactKey = KeyCode.E;
			controller.hudKey = KeyCode.Q;
		}
		player.AddComponent<RC_Inventory>();
		player.AddComponent<BoxCollider2D>();
		// Body, Head and Reach are the three children that Main waits to see gone.
		Add<SpriteRenderer>("Body", player.transform).sprite = new Sprite { name = name };
		Add<SpriteRenderer>("Head", player.transform).sprite = new Sprite { name = name + "Head" };
		// The Reach child is a trigger that carries GGJ_PlayerCollection, apart from the solid
		// BoxCollider2D on the player itself.
		var reach = Add<CircleCollider2D>("Reach", player.transform);
		reach.isTrigger = true;
		reach.gameObject.AddComponent<GGJ_PlayerCollection>();
		return player;
	}

	public static GameObject Item(string id)
	{
		var item = Add<RC_Collectable2D>(id);
		item.id = id;
		// The SpriteRenderer is fetched, not added, so it must come with RC_Collectable2D.
		item.GetComponent<SpriteRenderer>().sprite = new Sprite { name = id };
		item.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
		return PlayerLoop.Prefab(item.gameObject);
	}

	static GGJ_Hud Hud(string name, Transform parent)
	{
		var hud = Add<GGJ_Hud>(name, parent);
		// Each HUD gets a RectTransform and three images, Target1 to Target3.
		hud.gameObject.AddComponent<RectTransform>();
		hud.image1 = Add<Image>("Target1", hud.transform);
		hud.image2 = Add<Image>("Target2", hud.transform);
		hud.image3 = Add<Image>("Target3", hud.transform);
		return hud;
	}
}
