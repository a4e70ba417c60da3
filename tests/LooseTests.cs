/*
 * Tests for a set of standalone components: animator speed, the roaming and patrolling AI,
 * cameras, the multiplayer character, sight cone, colour regions, force regions, movers, path
 * following, a UI tween demo, the FPS counter and a Bezier line. Each test builds objects in a
 * World Load callback, pushes fake input or moves transforms, advances frames, and checks
 * positions, velocities, renderer state or logged output. AI is the shared setup for the three
 * BasicAI tests. It adds a collider and a child sprite that starts disabled, so that turning
 * visible can be observed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

public class LooseTests : World
{
	[Fact]
	public void AnimatorStartsAboveTheThresholdAndFollowsTheBody()
	{
		AnimatorSpeedFromRigidbody speed = null;
		Load(() => speed = Add<AnimatorSpeedFromRigidbody>("Wheel"));
		speed.GetComponent<Rigidbody2D>().velocity = new Vector2(12, 16);
		PlayerLoop.Frame();
		// A velocity of (12, 16) has magnitude 20 and gives an animator speed of 2, one tenth of
		// the magnitude.
		Assert.Equal(2f, speed.GetComponent<Animator>().speed, 4);
		speed.GetComponent<Rigidbody2D>().velocity = new Vector2(3, 4);
		PlayerLoop.Frame();
		// Magnitude 5 would give 0.5 at that ratio, but the speed is 0, so small speeds fall below
		// a cutoff.
		Assert.Equal(0f, speed.GetComponent<Animator>().speed);
	}

	static BasicAI AI(BasicAI.MovementType movement, float x = 0)
	{
		var ai = Add<BasicAI>("AI", null, x, 0);
		ai.movement = movement;
		ai.gameObject.AddComponent<BoxCollider2D>();
		Add<SpriteRenderer>("Sprite", ai.transform).enabled = false;
		return ai;
	}

	[Fact]
	public void BasicAIRoamsUntilTiredAndRests()
	{
		BasicAI ai = null;
		Load(() =>
		{
			ai = AI(BasicAI.MovementType.Roam);
			ai.decisionTime = 0.1f;
			ai.movementParameters.maxEnergy = 8;
			ai.movementParameters.restTime = 1;
		});
		// With decisions every 0.1 s and a maximum energy of 8, three seconds are enough to log IM
		// TIRED.
		string log = Output(() => Run(3));
		Assert.Contains("IM TIRED", log);
		float vx = ai.GetComponent<Rigidbody2D>().velocity.x;
		// Whatever was decided, the speed is -4, 0 or 4. The facing matches its sign, and the
		// Animator gets its absolute value.
		Assert.Contains(vx, new[] { -4f, 0f, 4f });
		Assert.Equal(vx < 0, ai.transform.localScale.x < 0);
		Assert.Equal(System.Math.Abs(vx), ai.GetComponent<Animator>().GetFloat("Speed"));
	}

	[Fact]
	public void BasicAIPatrolsItsPointsInOrderAndWraps()
	{
		BasicAI ai = null;
		Load(() =>
		{
			ai = AI(BasicAI.MovementType.Patrol);
			ai.patrolParameters.stopAtPoints = false;
			// stopAtPoints is off, so the AI turns at each point without waiting.
			ai.patrolParameters.patrolPoints = new[] { Add<Transform>("East", null, 3), Add<Transform>("West", null, -3) };
		});
		Rigidbody2D body = ai.GetComponent<Rigidbody2D>();
		Run(0.6f);
		Assert.Equal(4, body.velocity.x);
		// Each loop runs until the direction flips, capped at 300 frames. The position at the flip
		// must be near that point: x 3 for East, x -3 for West.
		for (int i = 0; i < 300 && body.velocity.x > 0; i++) PlayerLoop.Frame();
		Assert.InRange(ai.transform.position.x, 2, 4);
		for (int i = 0; i < 300 && body.velocity.x < 0; i++) PlayerLoop.Frame();
		Assert.InRange(ai.transform.position.x, -4, -2);
		// After West the patrol wraps to the first point and heads east again at 4.
		Assert.Equal(4, body.velocity.x);
	}

	[Fact]
	public void BasicAIReboundsFromAWallAndShowsItsSpritesInsideTheCamera()
	{
		BasicAI ai = null;
		BoxCollider2D view = null;
		Load(() =>
		{
			ai = AI(BasicAI.MovementType.Roam);
			// A decision time of 100 s and no tiredness keep the roam from changing on its own, so
			// only the wall can turn it.
			ai.decisionTime = 100;
			ai.movementParameters.canGetTired = false;
			Add<BoxCollider2D>("Wall", null, -5);
			view = Add<BoxCollider2D>("Camera", null, 20);
			view.tag = "MainCamera";
			view.isTrigger = true;
		});
		// At x -4.2 the AI's box overlaps the wall at x -5, and 0.2 s later it moves away at +4.
		ai.transform.position = new Vector3(-4.2f, 0, 0);
		Run(0.2f);
		Assert.Equal(4, ai.GetComponent<Rigidbody2D>().velocity.x);
		view.transform.position = ai.transform.position;
		Run(0.1f);
		// The child sprite is enabled only while the MainCamera-tagged trigger overlaps the AI,
		// and disabled again once the trigger moves away.
		Assert.True(ai.GetComponentInChildren<SpriteRenderer>().enabled);
		view.transform.position = new Vector3(20, 0, 0);
		Run(0.1f);
		Assert.False(ai.GetComponentInChildren<SpriteRenderer>().enabled);
	}

	[Fact]
	public void Camera3DFocusesByBoxMeanOrFirstTargetWithEasing()
	{
		Camera3D cam = null;
		Load(() =>
		{
			cam = Add<Camera3D>("Camera");
			foreach (var p in new[] { new Vector3(-2, 0, 0), new Vector3(6, 4, 0), new Vector3(0, 8, 0) })
				cam.targets.Add(Add<Transform>("Target", null, p.x, p.y));
		});
		PlayerLoop.Frame();
		// The default mode takes the centre of the targets' bounding box: x (-2+6)/2 = 2, y
		// (0+8)/2 = 4.
		Assert.Equal(new Vector3(2, 4, 0), cam.transform.position);
		cam.focusMode = Camera3D.FocusMode.Median;
		PlayerLoop.Frame();
		// Median mode gives the mean of the three targets: x (-2+6+0)/3 = 4/3, y (0+4+8)/3 = 4.
		Assert.Equal(new Vector3(4 / 3f, 4, 0), cam.transform.position);
		cam.focusMode = Camera3D.FocusMode.First;
		cam.easing = 0.3f;
		PlayerLoop.Frame();
		// With easing 0.3, a single frame moves only part of the way toward the first target at x
		// -2.
		Assert.InRange(cam.transform.position.x, -2f, 1.33f);
		Run(3);
		// Three seconds are enough for the eased camera to reach the target exactly.
		Assert.Equal(new Vector3(-2, 0, 0), cam.transform.position);
	}

	[Fact]
	public void MultiplayerCharacterMovesAndJumpsOnItsOwnAxes()
	{
		CharacterControllerMultiplayer hero = null;
		Load(() =>
		{
			var ground = Add<BoxCollider2D>("Ground", null, 0, -1);
			ground.size = new Vector2(40, 1);
			ground.gameObject.layer = LayerMask.NameToLayer("Land");
			hero = Add<CharacterControllerMultiplayer>("P1");
			hero.groundCheck = Add<Transform>("Feet", hero.transform, 0, -0.6f);
			hero.whatIsGround = 1 << LayerMask.NameToLayer("Land");
			hero.airMovement = CharacterControllerMultiplayer.InAirMovementType.SetForce;
		});
		Rigidbody2D body = hero.GetComponent<Rigidbody2D>();
		Input.SetAxis("P2Horizontal", 1);
		Run(0.1f);
		// The character reads only the P1 axes, so P2Horizontal leaves it still.
		Assert.Equal(0, body.velocity.x);
		Input.SetAxis("P1Horizontal", -1);
		Run(0.1f);
		Assert.Equal(-4, body.velocity.x);
		Assert.True(hero.transform.localScale.x < 0);
		Input.SetButton("P1Jump", true);
		PlayerLoop.Frame();
		Assert.Equal(500, body.velocity.y);
		Input.SetButton("P1Jump", false);
		Run(0.1f);
		Input.SetButton("P1Jump", true);
		PlayerLoop.Frame();
		// The air jump gives 500 × 0.9 = 450 against the first jump's 500.
		Assert.Equal(450, body.velocity.y, 2);
		hero.airMovement = CharacterControllerMultiplayer.InAirMovementType.AppliedForce;
		Run(0.1f);
		// After the switch to AppliedForce, the vertical velocity is still 450 after 0.1 s.
		Assert.Equal(450, body.velocity.y, 2);
	}

	[Fact]
	public void CharacterSightSeesThePlayerInsideItsConeUnlessARayIsBlocked()
	{
		CharacterSight sight = null;
		Rigidbody2D player = null;
		Transform wall = null;
		Load(() =>
		{
			var ai = Add<Rigidbody2D>("AI");
			sight = Add<CharacterSight>("Eyes", ai.transform);
			sight.gameObject.layer = LayerMask.NameToLayer("Enemy");
			var circle = sight.gameObject.AddComponent<CircleCollider2D>();
			circle.radius = 5;
			circle.isTrigger = true;
			player = Body("Player", 3);
			player.tag = "Player";
			player.gameObject.layer = LayerMask.NameToLayer("Player");
			// The wall starts at y 20, outside the sight circle, so the first check has a clear
			// line.
			wall = Add<BoxCollider2D>("Wall", null, 0, 20).transform;
			wall.gameObject.layer = LayerMask.NameToLayer("Wall");
		});
		Run(0.1f);
		Assert.True(sight.playerInSight);
		// At x 1.5 the wall lies between the eyes and the player at x 3, and the ray is blocked.
		wall.position = new Vector3(1.5f, 0, 0);
		Run(0.1f);
		Assert.False(sight.playerInSight);
		wall.position = new Vector3(0, 20, 0);
		player.transform.position = new Vector3(-3, 0, 0);
		Run(0.1f);
		// The player at x -3 is inside the radius but outside the cone, which faces +x.
		Assert.False(sight.playerInSight);
		sight.transform.parent.localScale = new Vector3(-1, 1, 1);
		Run(0.1f);
		// Mirroring the parent's x scale turns the cone to face -x, so the player is seen again.
		Assert.True(sight.playerInSight);
	}

	[Fact]
	public void ColorizeRegionGivesThePlayersSpritesNewColours()
	{
		SpriteColorizer colors = null;
		Load(() =>
		{
			Add<ColorizeRegion>("Region").gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			colors = Body("Player", 5).gameObject.AddComponent<SpriteColorizer>();
			colors.tag = "Player";
			colors.spritesColor1 = new[] { Add<SpriteRenderer>("Head", colors.transform) };
			colors.spritesColor2 = new[] { Add<SpriteRenderer>("Body", colors.transform) };
		});
		Color32 first = colors.GetColor1();
		colors.transform.position = Vector3.zero;
		Run(0.1f);
		// Entering the region gives a new first colour, and the second colour is applied to the
		// sprites in the second list.
		Assert.NotEqual(first, colors.GetColor1());
		Assert.Equal((Color)colors.GetColor2(), colors.spritesColor2[0].color);
		colors.SetColor1(new Color32(1, 2, 3, 255));
		colors.SetColorsToSaved(1);
		// SetColorsToSaved(1) writes the stored first colour to the first sprite list, each
		// Color32 byte divided by 255.
		Assert.Equal(new Color(1 / 255f, 2 / 255f, 3 / 255f), colors.spritesColor1[0].color);
	}

	[Fact]
	public void DestroyAndRecreateReplacesTheTaggedObject()
	{
		Rigidbody2D crate = null;
		Load(() =>
		{
			var recreate = Add<DestroyAndRecreate>("Pit");
			recreate.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			recreate.recreatePosition = Add<Transform>("Spawn", null, 0, 9);
			recreate.objectToRecreate = PlayerLoop.Prefab(new GameObject("Crate"));
			crate = Add<Rigidbody2D>("Crate", null, 5);
			// The Selectable tag sits on a child collider of the crate, and touching the pit with
			// it is enough to replace the whole crate.
			Add<BoxCollider2D>("Handle", crate.transform).tag = "Selectable";
		});
		crate.transform.position = Vector3.zero;
		Run(0.1f);
		Assert.True(crate == null);
		// The replacement is a clone of the prefab placed at the spawn point (0, 9).
		Assert.Equal(new Vector3(0, 9, 0), GameObject.Find("Crate(Clone)").transform.position);
	}

	[Fact]
	public void ForceRegionPushesWithFalloffAndTheOneShotExplodesWithinItsRadius()
	{
		Rigidbody2D inside = null, near = null, player = null, far = null;
		Load(() =>
		{
			var region = Add<ForceRegion>("Fan");
			region.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
			region.GetComponent<BoxCollider2D>().isTrigger = true;
			inside = Body("Leaf", 0, 4);
			near = Body("Rock", 32);
			player = Body("Player", 28);
			player.tag = "Player";
			far = Body("Far", 36);
		});
		// Two explicit 0.02 s frames put the leaf inside the 10 by 10 fan at (0, 6).
		PlayerLoop.Frame(0.02f);
		PlayerLoop.Frame(0.02f);
		Assert.Equal(new Vector2(0, 6), inside.velocity);
		var blast = Add<ForceRegion>("Blast", null, 30);
		blast.fireOnce = true;
		PlayerLoop.Frame();
		// The rock 2 units from the blast gets an x velocity of 0.6 × 10 × 0.02 = 0.12.
		Assert.Equal(0.6f * 10 * 0.02f, near.velocity.x, 4);
		// The Player is also 2 units away, yet it is untouched, so the tag keeps it out of the
		// blast.
		Assert.Equal(Vector2.zero, player.velocity);
		Assert.Equal(Vector2.zero, far.velocity);
		// The far body at 6 units is outside the radius, and a fireOnce region destroys itself
		// after its single push.
		Assert.True(blast == null);
	}

	[Fact]
	public void MotionTestCirclesAndPositionMoverMoves()
	{
		MotionTest motion = null;
		PositionMover mover = null;
		Load(() =>
		{
			motion = Add<MotionTest>("Orbit", null, 1);
			motion.rate = 1;
			motion.amplitude = 2;
			mover = Add<PositionMover>("Drift");
			mover.direction = new Vector2(1, 0.5f);
			mover.speed = 2;
		});
		Run(1);
		Vector3 p = motion.transform.position;
		// The orbit moves in the x-z plane around its start at x 1: x = 1 + 2 sin t and z = 2 cos
		// t, with rate 1 and amplitude 2.
		Assert.Equal(1 + 2 * System.Math.Sin(Time.time), p.x, 3);
		Assert.Equal(2 * System.Math.Cos(Time.time), p.z, 3);
		// direction (1, 0.5) × speed 2 × 1 s = (2, 1, 0).
		Assert.Equal(new Vector3(2, 1, 0), mover.transform.position);
	}

	[Fact]
	public void RandomSpritePicksFromItsList()
	{
		RandomSprite random = null;
		Load(() => { random = Add<RandomSprite>("Tile"); random.spriteList = new[] { new Sprite(), new Sprite() }; });
		PlayerLoop.Frame();
		Assert.Contains(random.GetComponent<SpriteRenderer>().sprite, random.spriteList);
	}

	[Fact]
	public void SmoothPathMovesTheTargetThroughTheObjectsAndLoopsUnlessFireOnce()
	{
		SmoothPathToObject path = null;
		Load(() =>
		{
			path = Add<SmoothPathToObject>("Mover");
			path.target = path.gameObject;
			path.animationTime = 0.5f;
			// The path goes from the start at the origin to A (4, 0) and then to B (4, 4), taking
			// 0.5 s for each leg.
			path.objects = new[] { Add<Transform>("A", null, 4).gameObject, Add<Transform>("B", null, 4, 4).gameObject };
		});
		Run(0.3f);
		// At 0.3 s a linear move would be at x 2.4, but x is at most 1, so each leg starts slowly.
		Assert.InRange(path.transform.position.x, 0.01f, 1);
		Run(0.25f);
		Assert.True(Vector3.Distance(new Vector3(4, 0, 0), path.transform.position) < 0.05f);
		Run(0.5f);
		Assert.True(Vector3.Distance(new Vector3(4, 4, 0), path.transform.position) < 0.05f);
		Run(0.3f);
		// After B the path loops back toward the start, with y between the two ends.
		Assert.InRange(path.transform.position.y, 0.01f, 3.99f);
		path.fireOnce = true;
		Run(1);
		// With fireOnce set, the mover stops at the last object and stays there.
		Assert.Equal(new Vector3(4, 4, 0), path.transform.position);
		Run(1);
		Assert.Equal(new Vector3(4, 4, 0), path.transform.position);
	}

	[Fact]
	public void SimpleUiTweensTheButtonOrLogsThatItIsMissing()
	{
		RectTransform button = null;
		Load(() =>
		{
			button = Add<Image>("Button").gameObject.AddComponent<RectTransform>();
			Add<GeneralSimpleUiCS>("Demo").button = button;
		});
		Run(1.02f);
		// The first tween ends with the button at x 200, y near 100, coloured green, and the Demo
		// object raised to y 1.
		Assert.Equal(200, button.anchoredPosition.x, 3);
		Assert.InRange(button.anchoredPosition.y, 90, 100.01f);
		Assert.Equal(Color.green.g, button.GetComponent<Image>().color.g);
		Assert.Equal(1, GameObject.Find("Demo").transform.position.y, 4);
		Run(1.1f);
		// The tweens then run in turn: a move to (200, -100), a rotation to 90 degrees, a scale of
		// 2, and a rotation back to 0.
		Assert.Equal(new Vector2(200, -100), button.anchoredPosition);
		Run(1);
		Assert.Equal(90, button.localEulerAngles.z, 2);
		Run(1);
		Assert.Equal(Vector3.one * 2, button.localScale);
		Run(1.1f);
		Assert.Equal(0, button.localEulerAngles.z, 2);
		// A demo with no button logs an error in its first frame.
		Assert.Contains("Error: Button not assigned!", Output(() => { Add<GeneralSimpleUiCS>(); PlayerLoop.Frame(); }));
	}

	[Fact]
	public void FpsCounterShowsTheRateItsAverageAndColour()
	{
		GUIText text = null;
		Load(() => text = Add<UnityStandardAssets.Utility.RC_FPSCounter>("FPS").GetComponent<GUIText>());
		while (text.text == "") PlayerLoop.Frame();
		// At the harness's default frame time the counter shows 60 FPS and its average 60 in green
		// at the top centre of the screen.
		Assert.Equal("60.00 FPS\n60.00 Average", text.text);
		Assert.Equal(Color.green.g, text.material.color.g);
		Assert.Equal(new Vector3(0.5f, 1, 0), text.transform.position);
		// Stepping 0.05 s frames until the text changes gives 20 FPS, and the running average of
		// 60 and 20 is 40, shown in yellow.
		for (string shown = text.text; text.text == shown;) PlayerLoop.Frame(0.05f);
		Assert.Equal("20.00 FPS\n40.00 Average", text.text);
		Assert.Equal(Color.yellow.b, text.material.color.b);
		Time.timeScale = 0;
		PlayerLoop.Frame();
		Time.timeScale = 1;
		for (string shown = text.text; text.text == shown;) PlayerLoop.Frame(0.05f);
		// The average is still the mean of each update: (60 + 20 + 23.64) / 3 = 34.55.
		Assert.Equal("23.64 FPS\n34.55 Average", text.text);
	}

	[Fact]
	public void BezierLinePutsItsPointsOnTheCurve()
	{
		LineRenderer line = null;
		Load(() =>
		{
			var bezier = Add<RC_BezierLine>("Wire");
			// Fidelity 2 puts three points on the line, from the start at the origin to the end at
			// (4, 0).
			bezier.fidelity = 2;
			bezier.start = new GameObject("Start");
			bezier.end = Add<Transform>("End", null, 4).gameObject;
			line = bezier.GetComponent<LineRenderer>();
		});
		PlayerLoop.Frame();
		// Every point sits at z -0.01, with the middle point lifted off the straight line to
		// (2.375, 0.375).
		Assert.Equal(new Vector3(0, 0, -0.01f), line.GetPosition(0));
		Assert.Equal(new Vector3(2.375f, 0.375f, -0.01f), line.GetPosition(1));
		Assert.Equal(new Vector3(4, 0, -0.01f), line.GetPosition(2));
	}
}
