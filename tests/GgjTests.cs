using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;
using State = RC_GameManager.GameState;

public class GgjTests : World
{
	static GGJ_CharacterController Player(string name, bool isPlayer1, float x)
	{
		var player = Add<GGJ_CharacterController>(name, null, x, -6);
		player.tag = "Player";
		player.isPlayer1 = isPlayer1;
		player.gameObject.AddComponent<RC_Inventory>();
		player.gameObject.AddComponent<BoxCollider2D>();
		Add<SpriteRenderer>("Body", player.transform);
		var reach = Add<CircleCollider2D>("Reach", player.transform);
		reach.isTrigger = true;
		reach.gameObject.AddComponent<GGJ_PlayerCollection>();
		return player;
	}

	static GameObject Item(string id)
	{
		var item = Add<RC_Collectable2D>(id);
		item.id = id;
		item.GetComponent<SpriteRenderer>().sprite = new Sprite { name = id };
		item.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
		return item.gameObject;
	}

	[Fact]
	public void PlayerMovesFlipsPicksUpDropsWithAThrowAndSlidesItsHud()
	{
		GGJ_CharacterController player = null;
		GameObject gem = null;
		RectTransform hud = null;
		Load(() =>
		{
			Add<RC_GameManager>("GameManager").startState = State.Playing;
			player = Player("P1", true, 0);
			player.transform.position = Vector3.zero;
			gem = Item("gem");
			gem.transform.position = new Vector3(-0.5f, 0, 0);
			player.hudCanvas = (hud = Add<RectTransform>("Hud")).gameObject;
			var p2 = Add<GGJ_CharacterController>("P2");
			p2.isPlayer1 = false;
			p2.upKey = p2.downKey = p2.leftKey = p2.rightKey = p2.interactKey = p2.hudKey = KeyCode.W;
		});
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		Input.SetKey(KeyCode.RightArrow, true);
		Input.SetKey(KeyCode.UpArrow, true);
		Run(0.3f);
		Assert.Equal(new Vector2(5, 5), body.velocity);
		Assert.Equal(-50, hud.anchoredPosition.y);
		Input.SetKey(KeyCode.UpArrow, false);
		Input.SetKey(KeyCode.RightArrow, false);
		Input.SetKey(KeyCode.LeftArrow, true);
		player.transform.position = Vector3.zero;
		PlayerLoop.Frame();
		Assert.Equal(180, player.transform.eulerAngles.y);
		Assert.True(player.GetComponent<Animator>().GetBool("Moving"));
		Input.SetKey(KeyCode.LeftArrow, false);
		Input.SetKey(KeyCode.Period, true);
		PlayerLoop.Frame();
		Press(KeyCode.Slash);
		Assert.True(player.GetComponent<RC_Inventory>().HasHeldItem("GEM"));
		Assert.False(gem.activeSelf);
		Press(KeyCode.Slash);
		Assert.True(gem.activeSelf);
		Assert.InRange(gem.GetComponent<Rigidbody2D>().velocity.x, -11, -8);
		Assert.InRange(gem.GetComponent<Rigidbody2D>().velocity.y, -2, 1);
		Run(0.2f);
		Assert.Equal(0, hud.anchoredPosition.y);
		Input.SetAxis("Horizontal2", 1);
		PlayerLoop.Frame();
		Assert.Equal(5, GameObject.Find("P2").GetComponent<Rigidbody2D>().velocity.x);
		RC_GameManager.instance.CurrentGameState = State.Paused;
		PlayerLoop.Frame();
		Assert.Equal(Vector2.zero, body.velocity);
	}

	static GGJ_RitualTable table;

	/// <summary>The arena as its scene file holds it: players with cameras, spawned items, targets with HUDs, the table.</summary>
	static void Arena()
	{
		Add<RC_GameManager>("GameManager").startState = State.Playing;
		var phony = Add<Phony>("Phony");
		phony.masterMixer = new AudioMixer("Mixer", "Sounds", "Music");
		phony.sounds = new[] { "Collect", "Error", "Explode" }.Select(id => new Phony.PhonySound { id = id, clip = Clip(0.5f) }).ToArray();
		GGJ_CharacterController p1 = Player("P1", true, -3), p2 = Player("P2", false, 3);
		Camera c1 = Add<Camera>("Camera1"), c2 = Add<Camera>("Camera2");
		c1.tag = "MainCamera";
		c1.gameObject.AddComponent<FollowTarget>().target = p1.transform;
		c2.gameObject.AddComponent<FollowTarget>().target = p2.transform;
		var spawner = Add<GGJ_ItemSpawning>("Spawner");
		spawner.GetComponent<BoxCollider2D>().size = new Vector2(14, 8);
		spawner.GetComponent<BoxCollider2D>().isTrigger = true;
		spawner.spawnCount = 8;
		foreach (string id in new[] { "a", "b", "c", "d", "e", "f" }) spawner.items.Add(PlayerLoop.Prefab(Item(id)));
		var ui = new GameObject("UI");
		var finder = Add<GGJ_TargetItems>("Targets");
		finder.hud1 = Add<GGJ_Hud>("Hud1", ui.transform);
		finder.hud2 = Add<GGJ_Hud>("Hud2", ui.transform);
		foreach (GGJ_Hud hud in new[] { finder.hud1, finder.hud2 }) { hud.image1 = Add<Image>(); hud.image2 = Add<Image>(); hud.image3 = Add<Image>(); }
		table = Add<GGJ_RitualTable>("Table", null, 0, 20);
		table.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		table.targetFinder = finder;
		table.player1Camera = c1;
		table.player2Camera = c2;
		table.player1ProgressBar = Add<Slider>("Bar1", ui.transform);
		table.player2ProgressBar = Add<Slider>("Bar2", ui.transform);
		table.player1ProgressBar.maxValue = table.player2ProgressBar.maxValue = 3;
		table.allUI = ui;
		var blast = Add<ForceRegion>("Blast");
		blast.fireOnce = true;
		table.explosionForce = PlayerLoop.Prefab(blast.gameObject);
	}

	static int Sounds(string id) { return Object.FindObjectsOfType<AudioSource>().Count(s => s.name == id && s.isPlaying); }

	static void Deliver(GameObject player, RC_Collectable2D item)
	{
		player.transform.position = new Vector3(0, -6, 0);
		PlayerLoop.Frame();
		player.GetComponent<RC_Inventory>().CollectItem(item);
		player.transform.position = table.transform.position;
		Run(0.05f);
	}

	[Fact]
	public void ARoundSpawnsItemsSetsTargetsAndTheFirstFullBarWins()
	{
		SceneManager.AddScene("MainMenu", () => new GameObject("Menu"));
		Load(Arena, "Arena");
		PlayerLoop.Frame();
		GGJ_TargetItems finder = table.targetFinder;
		RC_Collectable2D[] items = Object.FindObjectsOfType<RC_Collectable2D>();
		Assert.Equal(8, items.Length);
		Assert.All(items, i => Assert.InRange(i.transform.position.x, -7, 7));
		Assert.Equal(6, finder.p1Targets.Concat(finder.p2Targets).Distinct().Count());
		Assert.Equal(finder.p1Targets.Select(t => t.GetImage()), new[] { finder.hud1.image1, finder.hud1.image2, finder.hud1.image3 }.Select(i => i.sprite));
		GameObject p1 = GameObject.Find("P1"), p2 = GameObject.Find("P2");
		Deliver(p1, items.First(i => !finder.p1Targets.Contains(i)));
		Assert.Equal(1, Sounds("Error"));
		Assert.Equal(0, table.player1ProgressBar.value);
		p1.GetComponent<RC_Inventory>().RemoveHeldItem();
		Deliver(p2, finder.p2Targets[1]);
		Assert.Equal(1, Sounds("Collect"));
		Assert.Equal(1, table.player2ProgressBar.value);
		Assert.Equal(2, finder.p2Targets.Count);
		while (finder.p1Targets.Count > 0) Deliver(p1, finder.p1Targets[0]);
		Assert.Equal(State.PlayingEnd, RC_GameManager.instance.CurrentGameState);
		Assert.Same(table.transform, table.player1Camera.GetComponent<FollowTarget>().target);
		Assert.Equal(1, table.player1Camera.depth);
		Assert.False(table.allUI.activeSelf);
		Run(2.1f);
		Assert.Equal(1, table.player1Camera.rect.height);
		Run(3.5f);
		Assert.Equal(0, p2.transform.childCount);
		Assert.Equal(2, p1.transform.childCount);
		Assert.Equal(1, Sounds("Explode"));
		Run(2.1f);
		Assert.Equal(State.MainMenu, RC_GameManager.instance.CurrentGameState);
		Assert.NotNull(GameObject.Find("Menu"));
	}

	[Fact]
	public void TimesUpExplodesBothPlayersAndGoesBackToTheMenu()
	{
		SceneManager.AddScene("MainMenu", () => new GameObject("Menu"));
		Load(Arena, "Arena");
		GameObject p1 = GameObject.Find("P1"), p2 = GameObject.Find("P2");
		RC_GameManager.instance.EndGame();
		Run(2.1f);
		Assert.Equal(0, p1.transform.childCount + p2.transform.childCount);
		Assert.Equal(1, Sounds("Explode"));
		Assert.Equal(State.Playing, RC_GameManager.instance.CurrentGameState);
		Run(2.1f);
		Assert.Equal(State.MainMenu, RC_GameManager.instance.CurrentGameState);
		Assert.NotNull(GameObject.Find("Menu"));
	}
}
