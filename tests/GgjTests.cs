/*
 * Tests that drive a two-player game through the shared World harness. Each test builds or loads a
 * scene, feeds keyboard and axis input or calls game methods directly, and advances time with Run
 * or PlayerLoop.Frame. It then checks velocities, HUD positions, inventory contents, playing
 * sounds and the game state. The first test builds its own scene inside a Load callback. The other
 * two share Arena, which stores the ritual table in a static field that Deliver reads, so Arena
 * must run before any Deliver call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Utility;
using Xunit;
using State = RC_GameManager.GameState;

public class GgjTests : World
{
	[Fact]
	public void PlayerMovesFlipsPicksUpDropsWithAThrowAndSlidesItsHud()
	{
		GGJ_CharacterController player = null;
		GameObject gem = null;
		RectTransform hud = null;
		Load(() =>
		{
			// The manager starts in Playing so the player answers input from the first frame; the
			// pause check at the end of the test switches this same instance to Paused.
			Add<RC_GameManager>("GameManager").startState = State.Playing;
			player = Program.Player("Player1", true, Vector3.zero).GetComponent<GGJ_CharacterController>();
			// The gem is half a unit left of the origin, where the player is put back before the
			// pickup press.
			gem = Object.Instantiate(Program.Item("gem"), new Vector3(-0.5f, 0, 0), Quaternion.identity);
			// The HUD rect is handed to the player as its hudCanvas, so its anchoredPosition shows
			// the slide: -50 while moving, back to 0 after standing still.
			player.hudCanvas = (hud = Add<RectTransform>("Hud")).gameObject;
			// The second player is passed false and starts at y 9; it is later moved by the
			// Horizontal2 axis and not by the arrow keys.
			Program.Player("Player2", false, new Vector3(0, 9, 0));
		});
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		Input.SetKey(KeyCode.RightArrow, true);
		Input.SetKey(KeyCode.UpArrow, true);
		// Holding right and up for 0.3 s leaves the body at exactly (5, 5), a speed of 5 on each
		// axis.
		Run(0.3f);
		Assert.Equal(new Vector2(5, 5), body.velocity);
		Assert.Equal(-50, hud.anchoredPosition.y);
		Input.SetKey(KeyCode.UpArrow, false);
		Input.SetKey(KeyCode.RightArrow, false);
		Input.SetKey(KeyCode.LeftArrow, true);
		// Returning to the origin puts the player half a unit from the gem before the pickup.
		player.transform.position = Vector3.zero;
		PlayerLoop.Frame();
		// Facing left is shown as a 180 degree turn about y, and the Animator's Moving flag is set
		// in the same frame.
		Assert.Equal(180, player.transform.eulerAngles.y);
		Assert.True(player.GetComponent<Animator>().GetBool("Moving"));
		Input.SetKey(KeyCode.LeftArrow, false);
		// Period stays held from here on, while the Slash presses that follow pick the gem up and
		// then let it go.
		Input.SetKey(KeyCode.Period, true);
		PlayerLoop.Frame();
		Press(KeyCode.Slash);
		// The item is reported under the upper-case id GEM. Picking it up deactivates the gem
		// object but keeps it.
		Assert.True(player.GetComponent<RC_Inventory>().HasHeldItem("GEM"));
		Assert.False(gem.activeSelf);
		// The second Slash reactivates the gem with an x velocity between -11 and -8, toward the
		// left the player now faces, and a y velocity near zero.
		Press(KeyCode.Slash);
		Assert.True(gem.activeSelf);
		Assert.InRange(gem.GetComponent<Rigidbody2D>().velocity.x, -11, -8);
		Assert.InRange(gem.GetComponent<Rigidbody2D>().velocity.y, -2, 1);
		Run(0.2f);
		// After 0.2 s without movement the HUD has slid back to 0.
		Assert.Equal(0, hud.anchoredPosition.y);
		Input.SetAxis("Horizontal2", 1);
		PlayerLoop.Frame();
		// Player2 reaches x speed 5 from its own axis in one frame, while the first player stands
		// still.
		Assert.Equal(5, GameObject.Find("Player2").GetComponent<Rigidbody2D>().velocity.x);
		RC_GameManager.instance.CurrentGameState = State.Paused;
		PlayerLoop.Frame();
		// Once the state is Paused, the next frame leaves the first player's body at zero
		// velocity.
		Assert.Equal(Vector2.zero, body.velocity);
	}

	/// <summary>
	/// Set by Arena and read by Deliver and the round test; it stays null until Arena has run.
	/// </summary>
	static GGJ_RitualTable table;

	/// <summary>Loads the example's MainMenu, goes to LevelSelect by its key and runs until the arena plays.</summary>
	static void Arena()
	{
		// The arena is registered with its builder before the menu loads, so the menu can later
		// load it by name.
		SceneManager.AddScene(Program.Arena, Program.BuildArena);
		Load(Program.BuildMainMenu, "MainMenu");
		Run(0.5f);
		Press(KeyCode.RightArrow);
		// Polls for at most 600 frames until the state reaches Playing, so a menu that never gets
		// there cannot hang the test.
		for (int i = 0; i < 600 && RC_GameManager.instance.CurrentGameState != State.Playing; i++) PlayerLoop.Frame();
		table = Object.FindObjectOfType<GGJ_RitualTable>();
	}

	/// <summary>
	/// Counts every AudioSource whose object is named id and that is playing now; two sources with
	/// that name count as 2.
	/// </summary>
	static int Sounds(string id) { return Object.FindObjectsOfType<AudioSource>().Count(s => s.name == id && s.isPlaying); }

	static void Deliver(GameObject player, RC_Collectable2D item)
	{
		// Each delivery first puts the player one frame away at (0, -6). The item is collected
		// there, and only then is the player placed on the table.
		player.transform.position = new Vector3(0, -6, 0);
		PlayerLoop.Frame();
		player.GetComponent<RC_Inventory>().CollectItem(item);
		player.transform.position = table.transform.position;
		// 0.05 s gives the table time to react to the player arriving with the held item.
		Run(0.05f);
	}

	[Fact]
	public void ARoundSpawnsItemsSetsTargetsAndTheFirstFullBarWins()
	{
		Arena();
		GGJ_TargetItems finder = table.targetFinder;
		RC_Collectable2D[] items = Object.FindObjectsOfType<RC_Collectable2D>();
		// A round spawns exactly 10 collectables, all with x between -7 and 7.
		Assert.Equal(10, items.Length);
		Assert.All(items, i => Assert.InRange(i.transform.position.x, -7, 7));
		// Six distinct ids across both target lists. With three HUD images for player 1, the two
		// players share no target.
		Assert.Equal(6, finder.p1Targets.Concat(finder.p2Targets).Distinct().Count());
		// Player 1's target images appear on hud1's three images in list order.
		Assert.Equal(finder.p1Targets.Select(t => t.GetImage()), new[] { finder.hud1.image1, finder.hud1.image2, finder.hud1.image3 }.Select(i => i.sprite));
		GameObject p1 = GameObject.Find("Player1"), p2 = GameObject.Find("Player2");
		// An item that is not one of player 1's targets plays the Error sound and leaves the bar
		// at 0. It is then dropped so it cannot get in the way of the later deliveries.
		Deliver(p1, items.First(i => !finder.p1Targets.Exists(t => t.id == i.id)));
		Assert.Equal(1, Sounds("Error"));
		Assert.Equal(0, table.player1ProgressBar.value);
		p1.GetComponent<RC_Inventory>().RemoveHeldItem();
		// Delivering player 2's second target plays Collect, fills its bar to 1 and cuts its list
		// from 3 to 2, so a target is removed wherever it sits in the list.
		Deliver(p2, finder.p2Targets[1]);
		Assert.Equal(1, Sounds("Collect"));
		Assert.Equal(1, table.player2ProgressBar.value);
		Assert.Equal(2, finder.p2Targets.Count);
		while (finder.p1Targets.Count > 0) Deliver(p1, finder.p1Targets[0]);
		// A full bar ends the round at once: PlayingEnd, player 1's camera follows the table at
		// depth 1, and the shared UI is hidden.
		Assert.Equal(State.PlayingEnd, RC_GameManager.instance.CurrentGameState);
		Assert.Same(table.transform, table.player1Camera.GetComponent<FollowTarget>().target);
		Assert.Equal(1, table.player1Camera.depth);
		Assert.False(table.allUI.activeSelf);
		Run(2.1f);
		// By 2.1 s the winner's camera covers the full screen height.
		Assert.Equal(1, table.player1Camera.rect.height);
		Run(3.5f);
		// By 5.6 s the loser has no children left, the winner still has 3, and one Explode sound
		// is playing.
		Assert.Equal(0, p2.transform.childCount);
		Assert.Equal(3, p1.transform.childCount);
		Assert.Equal(1, Sounds("Explode"));
		Run(2.1f);
		// About 2 s after the explosion the game is back in MainMenu with the menu screen loaded.
		Assert.Equal(State.MainMenu, RC_GameManager.instance.CurrentGameState);
		Assert.NotNull(GameObject.Find("MainMenuScreen"));
	}

	[Fact]
	public void TimesUpExplodesBothPlayersAndGoesBackToTheMenu()
	{
		Arena();
		GameObject p1 = GameObject.Find("Player1"), p2 = GameObject.Find("Player2");
		// EndGame is called directly, with no bar filled.
		RC_GameManager.instance.EndGame();
		Run(2.1f);
		// Here both players lose all their children with a single Explode sound, while the state
		// is still Playing.
		Assert.Equal(0, p1.transform.childCount + p2.transform.childCount);
		Assert.Equal(1, Sounds("Explode"));
		Assert.Equal(State.Playing, RC_GameManager.instance.CurrentGameState);
		Run(2.1f);
		// A further 2.1 s later the game has returned to MainMenu.
		Assert.Equal(State.MainMenu, RC_GameManager.instance.CurrentGameState);
		Assert.NotNull(GameObject.Find("MainMenuScreen"));
	}
}
