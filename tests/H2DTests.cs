/*
 * Tests for the platformer character controller and the parts around it: character stats and the
 * life HUD, collectables, animation-event spawners, follow camera, level exit and sprite toggle.
 * Each test builds a scene in a Load callback with the World harness's Add helper, which takes an
 * optional parent and an x, y position. It then drives fake Input axes and buttons and advances
 * frames. OnGround is the shared setup for the movement tests: a character standing on a
 * Land-layer box with its ground mask pointing at that layer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class H2DTests : World
{
	/// <summary>A ground box on the Land layer with a character standing on it, its ground check at its feet.</summary>
	static H2DCharacterController OnGround()
	{
		// The box is 1 unit tall centred at y -1, so it spans -1.5 to -0.5. The Feet point at -0.6
		// lies inside it, which is what lets the ground check succeed.
		var ground = Add<BoxCollider2D>("Ground", null, 0, -1);
		ground.size = new Vector2(40, 1);
		ground.gameObject.layer = LayerMask.NameToLayer("Land");
		var hero = Add<H2DCharacterController>("Hero");
		// Gives the jump sound a source so a test can check isPlaying.
		hero.gameObject.AddComponent<AudioSource>();
		hero.groundCheck = Add<Transform>("Feet", hero.transform, 0, -0.6f);
		// whatIsGround is a bit mask, so the layer index becomes a single set bit.
		hero.whatIsGround = 1 << LayerMask.NameToLayer("Land");
		return hero;
	}

	static Vector2 Velocity(Component c) { return c.GetComponent<Rigidbody2D>().velocity; }

	[Fact]
	public void CharacterWalksRunsAndCrouchesAtItsCappedSpeedAndFlips()
	{
		H2DCharacterController hero = null;
		Load(() =>
		{
			hero = OnGround();
			hero.canRun = true;
		});
		Input.SetAxis("Horizontal", 1);
		Run(0.1f);
		// Walking with the axis at 1 caps x at 5, and the Animator receives the same 5 as Speed
		// with Ground set.
		Assert.Equal(new Vector2(5, 0), Velocity(hero));
		Assert.Equal(5, hero.GetComponent<Animator>().GetFloat("Speed"));
		Assert.True(hero.GetComponent<Animator>().GetBool("Ground"));
		Input.SetButton("Run", true);
		Run(0.1f);
		// With canRun on, holding Run raises the cap to 7.
		Assert.Equal(7, Velocity(hero).x);
		Input.SetAxis("Vertical", -1);
		Input.SetAxis("Horizontal", -1);
		Run(0.1f);
		// Crouching (Vertical -1) while walking left cuts the speed to 1.5. The left turn shows as
		// a negative x scale.
		Assert.Equal(-1.5f, Velocity(hero).x);
		Assert.True(hero.transform.localScale.x < 0);
		hero.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 30);
		Run(0.1f);
		// A vertical speed set by hand is still 30 after 0.1 s, so only x is capped.
		Assert.Equal(30, Velocity(hero).y);
	}

	[Fact]
	public void CharacterJumpsSuperJumpsFromCrouchAndAirJumpsWeaker()
	{
		H2DCharacterController hero = null;
		Load(() =>
		{
			hero = OnGround();
			hero.airMovement = H2DCharacterController.InAirMovementType.SetForce;
			hero.airJumpsAllowed = 2;
			hero.jumpSound = Clip(1);
		});
		// Crouching for 0.1 s and then releasing before the jump gives the crouch super jump of
		// 680 instead of a normal jump.
		Input.SetAxis("Vertical", -1);
		Run(0.1f);
		Input.SetAxis("Vertical", 0);
		Input.SetButton("Jump", true);
		PlayerLoop.Frame();
		Assert.Equal(680, Velocity(hero).y);
		Assert.True(hero.GetComponent<AudioSource>().isPlaying);
		float[] airJumps = new float[3];
		// Each pass releases Jump and waits 0.1 s before pressing it again, so every press counts
		// as a new air jump.
		for (int i = 0; i < 3; i++)
		{
			Input.SetButton("Jump", false);
			Run(0.1f);
			Input.SetButton("Jump", true);
			PlayerLoop.Frame();
			airJumps[i] = Velocity(hero).y;
		}
		// Each air jump is 0.9 times the one before: 549 × 0.9 = 494.1, then 549 × 0.81 = 444.69.
		Assert.Equal(549 * 0.9f, airJumps[0], 2);
		Assert.Equal(549 * 0.81f, airJumps[1], 2);
		// A third air jump goes past airJumpsAllowed = 2, so it changes nothing.
		Assert.Equal(airJumps[1], airJumps[2]);
	}

	[Fact]
	public void WithNoAirMovementAnAirborneCharacterNeitherSteersNorTurns()
	{
		H2DCharacterController hero = null;
		Load(() => { hero = OnGround(); hero.airMovement = H2DCharacterController.InAirMovementType.None; });
		Run(0.1f);
		Input.SetButton("Jump", true);
		// Three frames with Jump held lift the character off the ground before its velocity is
		// recorded.
		PlayerLoop.Run(3);
		Vector2 leaving = Velocity(hero);
		Input.SetAxis("Horizontal", -1);
		Run(0.2f);
		// With InAirMovementType.None, 0.2 s of left input changes neither the velocity nor the
		// facing.
		Assert.Equal(leaving, Velocity(hero));
		Assert.True(hero.transform.localScale.x > 0);
	}

	[Fact]
	public void HitsShowOnTheHudDeathSpawnsTheBodyTheCameraFollowsAndReloadsTheLevel()
	{
		H2DCharacterStats stats = null;
		Image[] lives = null;
		Load(() =>
		{
			// Only the hurt sound is registered with the sound manager.
			var sounds = Add<H2DSoundManager>("Sounds");
			sounds.soundFiles.Add(new H2DSoundManager.SoundFile { id = "hurt", file = Clip(1) });
			var hud = Add<H2DHudLifeBar>("HUD");
			hud.lifeImages = lives = new[] { Add<Image>(), Add<Image>(), Add<Image>() };
			Add<CameraFollow>("Camera").gameObject.AddComponent<Camera>().tag = "MainCamera";
			stats = Add<H2DCharacterStats>("Hero");
			Add<SpriteRenderer>("Sprite", stats.transform);
			// Dying should spawn this prefab, which is why it is looked up later under the name
			// Body(Clone).
			stats.deadBody = PlayerLoop.Prefab(Add<Rigidbody2D>("Body").gameObject);
		}, "Level");
		PlayerLoop.Frame();
		Rigidbody2D body = stats.GetComponent<Rigidbody2D>();
		// The body mass is 88 pounds in kilograms, about 39.916.
		Assert.Equal(88 * 0.453592f, body.mass, 3);
		stats.Damage(1, new Vector2(10, 0));
		stats.Damage(1, Vector2.zero);
		// Two hits of 1 from 3 lives hide the third life image.
		Assert.Equal(new[] { true, true, false }, lives.Select(i => i.enabled));
		// The (10, 0) knockback arrives as an impulse, so the velocity is 10 divided by the mass.
		Assert.Equal(10 / body.mass, body.velocity.x, 3);
		Assert.Equal(2, stats.GetHP());
		stats.AddHP(1);
		Assert.True(lives[2].enabled);
		Run(1.6f);
		// R kills the character: one frame later the dead body exists, moves up at 500, the camera
		// follows it, the hero's sprite is hidden and every life image is off.
		Press(KeyCode.R);
		PlayerLoop.Frame();
		Rigidbody2D dead = Object.FindObjectsOfType<Rigidbody2D>().Single(r => r.name == "Body(Clone)");
		Assert.Same(dead.transform, Camera.main.GetComponent<CameraFollow>().target);
		Assert.Equal(500, dead.velocity.y);
		Assert.False(stats.GetComponentInChildren<SpriteRenderer>().enabled);
		Assert.False(lives[0].enabled);
		H2DCharacterStats first = stats;
		Run(3.1f);
		// Unity's overloaded == reports the destroyed original as null after 3.1 s, while
		// Assert.NotNull checks only the plain reference.
		Assert.True(first == null);
		Assert.NotNull(stats);
	}

	[Fact]
	public void CollectablesGoIntoTheInventoryOnceAndAreDestroyed()
	{
		H2DInventory player = null;
		H2DCollectable coin = null, heart = null;
		Load(() =>
		{
			player = Add<H2DInventory>("Player");
			player.tag = "Player";
			player.gameObject.AddComponent<Rigidbody2D>();
			player.gameObject.AddComponent<BoxCollider2D>();
			coin = Add<H2DCollectable>("Coin", null, 3, 0);
			coin.type = H2DCollectable.CollectableType.Coin;
			coin.amount = 2;
			coin.onlyPlayerCollectable = true;
			heart = Add<H2DCollectable>("Heart", null, 6, 0);
			heart.type = H2DCollectable.CollectableType.Health;
			foreach (var c in new[] { coin, heart }) c.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
		});
		// The player visits the coin, then the heart, then empty ground, then the heart's old spot
		// again, which must not give a second heart.
		foreach (float x in new[] { 3f, 6f, 9f, 6f })
		{
			player.transform.position = new Vector3(x, 0, 0);
			Run(0.1f);
		}
		// The single coin adds its amount of 2, and the one heart does not reach 2.
		Assert.True(player.HasItem(H2DCollectable.CollectableType.Coin, 2));
		Assert.False(player.HasItem(H2DCollectable.CollectableType.Health, 2));
		// Both collectables are destroyed once collected.
		Assert.True(coin == null && heart == null);
	}

	[Fact]
	public void AnimationEventsSpawnPrefabsPlayTheirSoundsAndDestroyTheObject()
	{
		H2DCreateFromAnimationEvent events = null;
		Load(() =>
		{
			events = Add<H2DCreateFromAnimationEvent>("Hero", null, 2, 3);
			GameObject spark = PlayerLoop.Prefab(new GameObject("Spark"));
			events.objects = new[] { new H2DCreateFromAnimationEvent.ObjectProperties { prefab = spark, source = H2DCreateFromAnimationEvent.CreationType.Attack2 } };
			events.sounds = new[] { new H2DCreateFromAnimationEvent.SoundProperties { sound = Clip(1), source = H2DCreateFromAnimationEvent.CreationType.Walk } };
			events.gameObject.AddComponent<H2DDestroyFromAnimationEvent>();
		});
		PlayerLoop.Frame();
		events.SendMessage("EventCreateAttack2");
		// The Attack2 event spawns the Spark prefab at the object's own position (2, 3).
		Assert.Equal(new Vector3(2, 3, 0), GameObject.Find("Spark(Clone)").transform.position);
		events.SendMessage("EventAudioJump");
		// Only Walk has a sound configured, so the Jump audio event plays nothing.
		Assert.False(events.GetComponent<AudioSource>().isPlaying);
		events.SendMessage("EventAudioWalk");
		Assert.True(events.GetComponent<AudioSource>().isPlaying);
		events.SendMessage("DestroySelf");
		PlayerLoop.Frame();
		// DestroySelf takes effect by the next frame.
		Assert.True(events == null);
	}

	[Fact]
	public void FollowCamCentresOnItsTargetsWithinItsClampKeepingItsDepth()
	{
		H2DFollowCam cam = null;
		Load(() =>
		{
			cam = Add<H2DFollowCam>("Camera");
			cam.transform.position = new Vector3(0, 0, -10);
			cam.targets = new[] { new GameObject("A"), new GameObject("B") };
			cam.targets[1].transform.position = new Vector3(4, 2, 5);
		});
		PlayerLoop.Frame();
		// The camera centres on the midpoint of its targets, (0,0) and (4,2) giving (2,1), and
		// keeps its own z of -10 whatever the targets' z.
		Assert.Equal(new Vector3(2, 1, -10), cam.transform.position);
		cam.maxPositions = Add<Transform>("Max", null, 1, 9);
		cam.targets[1].transform.position = new Vector3(8, 6, 0);
		PlayerLoop.Frame();
		// With a max position of (1, 9), the midpoint (4, 3) is clamped to x 1, while y 3 stays
		// under 9.
		Assert.Equal(new Vector3(1, 3, -10), cam.transform.position);
	}

	[Fact]
	public void LevelProgressorSavesAndGoesToItsLevelThroughTheGameManager()
	{
		Rigidbody2D player = null;
		SceneManagerAdd("Level2", () => new GameObject("Level2Start"));
		Load(() =>
		{
			var exit = Add<H2DLevelProgressor>("Exit");
			exit.levelName = "Level2";
			exit.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			player = Body("Player", 5);
			player.tag = "Player";
		});
		player.transform.position = Vector3.zero;
		// Touching the exit prints the save placeholder and loads Level2. The single-mode load
		// destroys the player with the old scene.
		Assert.Contains("TODO Save Data", Output(() => Run(0.1f)));
		Assert.NotNull(GameObject.Find("Level2Start"));
		Assert.True(player == null);
	}

	/// <summary>
	/// This file does not import UnityEngine.SceneManagement, so the helper names the type in full.
	/// </summary>
	static void SceneManagerAdd(string name, System.Action build) { UnityEngine.SceneManagement.SceneManager.AddScene(name, build); }

	[Fact]
	public void SpriteToggleSwapsTheSprite()
	{
		H2DSpriteToggle toggle = null;
		Load(() =>
		{
			toggle = Add<H2DSpriteToggle>("Switch");
			toggle.spriteRenderer = toggle.gameObject.AddComponent<SpriteRenderer>();
			toggle.onState = new Sprite();
			toggle.offState = new Sprite();
			toggle.state = H2DSpriteToggle.ToggleStatus.On;
		});
		PlayerLoop.Frame();
		// After the first frame the renderer shows the sprite for the configured On state.
		Assert.Same(toggle.onState, toggle.spriteRenderer.sprite);
		toggle.ToggleState();
		// ToggleState and SetState change the sprite at once, with no frame in between.
		Assert.Same(toggle.offState, toggle.spriteRenderer.sprite);
		toggle.SetState(H2DSpriteToggle.ToggleStatus.On);
		Assert.Same(toggle.onState, toggle.spriteRenderer.sprite);
	}
}
