// Test helpers: each test starts from a reset stand-in world, builds its scene as a scene file
// would (Awake after every object exists) and drives it by input and frames.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
	protected World()
	{
		PlayerLoop.Reset();
		UnityEngine.Random.InitState(1);
	}

	/// <summary>Registers the builder as a scene, loads it and runs one frame.</summary>
	protected static void Load(Action build, string name = "Test")
	{
		SceneManager.AddScene(name, build);
		SceneManager.LoadScene(name);
		PlayerLoop.Frame();
	}

	protected static T Add<T>(string name = "Object", Transform parent = null, float x = 0, float y = 0) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go.AddComponent<T>();
	}

	/// <summary>A moving body with a box collider.</summary>
	protected static Rigidbody2D Body(string name, float x, float y = 0)
	{
		var body = Add<Rigidbody2D>(name, null, x, y);
		body.gameObject.AddComponent<BoxCollider2D>();
		return body;
	}

	protected static AudioClip Clip(float seconds) { return AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false); }
	protected static void Run(float seconds) { PlayerLoop.Run((int)Math.Round(seconds * 60)); }

	protected static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		PlayerLoop.Frame();
		Input.SetKey(key, false);
	}

	/// <summary>Sets a private serialized field, as the scene file would.</summary>
	protected static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	protected static string Output(Action act)
	{
		var writer = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(writer);
		try { act(); } finally { Console.SetOut(old); }
		return writer.ToString();
	}
}
