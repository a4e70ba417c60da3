// Part of the plain stand-in for the Unity engine (see README): the one world of objects, the
// player loop, messages, and the host-side members with which the example and the tests play
// Unity's part (PlayerLoop, Input.Set*, SceneManager.AddScene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Host side: runs frames of the player loop, marks prefabs and resets the world.
	/// </summary>
	public static class PlayerLoop
	{
		/// <summary>One frame: starts, fixed steps with physics, Update, timers and coroutines, LateUpdate, audio, destroys and scene loads.</summary>
		public static void Frame(float seconds = 1f / 60f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			World.RunStarts();
			World.fixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (Time.timeScale > 0 && Time.fixedDeltaTime > 0 && World.fixedTime >= Time.fixedDeltaTime)
			{
				World.fixedTime -= Time.fixedDeltaTime;
				// Time.time is not advanced inside the fixed steps, so FixedUpdate sees the
				// previous frame's time in this stub, unlike Unity, where Time.time inside
				// FixedUpdate returns Time.fixedTime.
				Time.deltaTime = Time.fixedDeltaTime;
				World.Broadcast("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Time.time += frameDelta;
			World.Broadcast("Update");
			World.RunTimers();
			World.Broadcast("LateUpdate");
			foreach (AudioSource source in World.SceneComponents().OfType<AudioSource>().ToList()) source.Advance(Time.deltaTime);
			World.EndOfFrame();
		}

		public static void Run(int frames, float seconds = 1f / 60f)
		{
			for (int i = 0; i < frames; i++) Frame(seconds);
		}

		/// <summary>Marks a GameObject as a prefab: it stays out of the scene, and Instantiate makes active copies.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.isPrefab = true;
			return go;
		}

		/// <summary>Destroys every object (with OnDisable and OnDestroy) and clears time, input, scenes and physics.</summary>
		public static void Reset()
		{
			World.pendingScene = null;
			for (int i = 0; i < 4 && World.objects.Count > 0; i++)
			{
				World.destroyQueue.AddRange(World.objects.Where(g => g.transform.parent == null));
				World.EndOfFrame();
			}
			World.all.Clear();
			World.coroutines.Clear();
			World.invokes.Clear();
			World.fixedTime = 0;
			World.activeScene = "";
			SceneManager.Reset();
			Input.Reset();
			Physics2D.Reset();
			Time.Reset();
		}
	}

	internal static class World
	{
		internal const string DontDestroy = "DontDestroyOnLoad";
		internal static readonly List<Object> all = new List<Object>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
		internal static List<Component> loading;
		internal static string activeScene = "", loadingScene, pendingScene;
		internal static LoadSceneMode pendingMode;
		internal static float fixedTime;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static string NewObjectScene { get { return loadingScene ?? activeScene; } }

		internal static IEnumerable<Component> SceneComponents()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
		}

		internal static void Walk(GameObject go, Func<GameObject, bool> enter, Action<GameObject> visit)
		{
			if (!enter(go)) return;
			visit(go);
			foreach (Transform child in go.transform.children.ToList()) Walk(child.gameObject, enter, visit);
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return methods[(type, name)] = found;
		}

		/// <summary>Calls a message by name on one component; false when it has no such method.</summary>
		internal static bool Call(Component c, string name, object arg = null)
		{
			if (c.destroyed) return false;
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("Exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
			return true;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) any |= Call(mb, name, arg);
			return any;
		}

		internal static void Broadcast(string name)
		{
			foreach (MonoBehaviour mb in SceneComponents().OfType<MonoBehaviour>())
				if (mb.started && mb.isActiveAndEnabled) Call(mb, name);
		}

		internal static void Wake(Component c)
		{
			if (loading != null) { loading.Add(c); return; }
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void Propagate(GameObject go, bool active)
		{
			Walk(go, g => g == go || g.activeSelf, g =>
			{
				foreach (Component c in g.components.ToList())
				{
					if (active && !c.awoken) Wake(c);
					else if (c.awoken && c is Behaviour b && b.enabled) Call(c, active ? "OnEnable" : "OnDisable");
				}
			});
		}

		internal static void RunStarts()
		{
			List<MonoBehaviour> pending;
			while ((pending = SceneComponents().OfType<MonoBehaviour>().Where(m => !m.started && m.awoken && m.isActiveAndEnabled).ToList()).Count > 0)
				foreach (MonoBehaviour mb in pending)
				{
					mb.started = true;
					Call(mb, "Start");
				}
		}

		internal static void Step(Coroutine co)
		{
			if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); return; }
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message); more = false; }
			if (!more) { coroutines.Remove(co); return; }
			// Any other yielded value, including a Coroutine, only waits for a later frame in this
			// stub, unlike Unity, where yielding a Coroutine waits until that coroutine has
			// finished.
			co.resumeAt = Time.time + (co.routine.Current is WaitForSeconds w ? w.seconds : 0);
			co.yieldFrame = Time.frameCount;
			if (!coroutines.Contains(co)) coroutines.Add(co);
		}

		internal static void RunTimers()
		{
			foreach (var invoke in invokes.Where(i => i.Key <= Time.time).ToList())
			{
				invokes.Remove(invoke);
				invoke.Value();
			}
			foreach (Coroutine co in coroutines.ToList())
				if (coroutines.Contains(co) && Time.frameCount > co.yieldFrame && Time.time >= co.resumeAt) Step(co);
		}

		internal static void EndOfFrame()
		{
			do
			{
				while (destroyQueue.Count > 0)
				{
					List<Object> queue = destroyQueue.Distinct().ToList();
					destroyQueue.Clear();
					foreach (Object o in queue) DestroyNow(o);
				}
				if (pendingScene != null) LoadPending();
			} while (destroyQueue.Count > 0);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Propagate(go, false);
				var doomed = new List<GameObject>();
				Walk(go, g => true, doomed.Add);
				foreach (Component c in doomed.SelectMany(g => g.components).ToList())
					if (c.awoken) Call(c, "OnDestroy");
				if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
				foreach (GameObject g in doomed)
				{
					foreach (Component c in g.components) Gone(c);
					objects.Remove(g);
					Gone(g);
				}
			}
			else if (o is Component c)
			{
				if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
				if (c.awoken) Call(c, "OnDestroy");
				c.gameObject.components.Remove(c);
				Gone(c);
			}
			else Gone(o);
		}

		static void Gone(Object o)
		{
			o.destroyed = true;
			all.Remove(o);
			coroutines.RemoveAll(co => co.owner == o);
		}

		static void LoadPending()
		{
			string name = pendingScene;
			pendingScene = null;
			if (pendingMode == LoadSceneMode.Single)
			{
				foreach (GameObject g in objects.Where(g => g.transform.parent == null && g.scene != DontDestroy).ToList()) DestroyNow(g);
				activeScene = name;
			}
			loading = new List<Component>();
			loadingScene = name;
			try { SceneManager.builders[name](); }
			finally
			{
				List<Component> woken = loading;
				loading = null;
				loadingScene = null;
				SceneManager.loaded.Add(name);
				foreach (Component c in woken) if (c.gameObject.activeInHierarchy) Wake(c);
			}
		}

		/// <summary>Unity's Inspector defaults: null serialized strings, arrays, lists and [Serializable] classes start empty.</summary>
		internal static void SerializedDefaults(object target, int depth)
		{
			// Nested [Serializable] defaults are filled only down to depth 7 in this stub, while
			// Unity's serializer stops at a depth limit of 10.
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (t == typeof(string)) value = "";
					else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t) || IsPlainSerializable(t)) value = Activator.CreateInstance(t);
					f.SetValue(target, value);
				}
				if (value != null && IsPlainSerializable(t)) SerializedDefaults(value, depth + 1);
			}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& !t.IsArray && t.GetConstructor(Type.EmptyTypes) != null && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")))
						yield return f;
		}

		/// <summary>Instantiate: copies the hierarchy, its components and their serialized fields; references into the copy point at the copies.</summary>
		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
				foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
					f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
				CopyEngineState((Component)pair.Key, (Component)pair.Value);
			if (root.activeInHierarchy) Propagate(root, true);
			return root;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.SetActiveSilently(source.activeSelf);
			if (source.transform is RectTransform) copy.transform.ReplaceWith(new RectTransform { gameObject = copy });
			Transform t = copy.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (parent != null) { t._parent = parent; parent.children.Add(t); }
			map[source] = copy;
			map[source.transform] = t;
			foreach (Component c in source.components.Skip(1))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType());
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, t, map);
			return copy;
		}

		static void CopyEngineState(Component from, Component to)
		{
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
				if (f.DeclaringType.Namespace != null && f.DeclaringType.Namespace.StartsWith("UnityEngine") && f.DeclaringType != typeof(Component) && f.DeclaringType != typeof(Object) && !f.IsInitOnly)
					f.SetValue(to, CopyValue(f.GetValue(from), new Dictionary<Object, Object>()));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (IsList(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			if (!IsPlainSerializable(t)) return value;
			object clone = Activator.CreateInstance(t);
			foreach (FieldInfo f in SerializedFields(t)) f.SetValue(clone, CopyValue(f.GetValue(value), map));
			return clone;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float unscaledDeltaTime { get; internal set; }
		internal static int frameCount;

		internal static void Reset()
		{
			deltaTime = time = unscaledDeltaTime = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public enum KeyCode
	{
		None = 0, Period = 46, Slash = 47, A = 97, D = 100, E = 101, Q = 113, R = 114, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Escape = 27,
		Joystick1Button0 = 350, Joystick1Button4 = 354
	}

	/// <summary>Keys, buttons and axes as the host side sets them; a Down or Up is seen in the frame of the change only.</summary>
	public static class Input
	{
		static readonly Dictionary<string, int> held = new Dictionary<string, int>(), down = new Dictionary<string, int>(), up = new Dictionary<string, int>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetKey(KeyCode key, bool pressed) { Set("key:" + key, pressed); }
		public static void SetButton(string button, bool pressed) { Set(button, pressed); }
		public static void SetAxis(string axis, float value) { axes[axis] = value; }

		static void Set(string name, bool pressed)
		{
			if (held.ContainsKey(name) == pressed) return;
			if (pressed) { held[name] = 1; down[name] = Time.frameCount + 1; }
			else { held.Remove(name); up[name] = Time.frameCount + 1; }
		}

		static bool In(Dictionary<string, int> d, string name) { return d.TryGetValue(name, out int f) && f == Time.frameCount; }

		public static bool GetKey(KeyCode key) { return held.ContainsKey("key:" + key); }
		public static bool GetKeyDown(KeyCode key) { return In(down, "key:" + key); }
		public static bool GetKeyUp(KeyCode key) { return In(up, "key:" + key); }
		/// <summary>
		/// A button that was never set gives false in this stub, unlike Unity, which throws an
		/// ArgumentException for a button not set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string button) { return held.ContainsKey(button); }
		public static bool GetButtonDown(string button) { return In(down, button); }
		/// <summary>
		/// The value set by SetAxis is returned at once in this stub, unlike Unity, where
		/// keyboard-driven axes move toward their target with smoothing.
		/// </summary>
		public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float v) ? v : 0f; }

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			axes.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static int loadedLevel { get { return SceneManager.order.IndexOf(World.activeScene); } }
		public static void LoadLevel(int index) { SceneManager.LoadScene(SceneManager.order[index], LoadSceneMode.Single); }
		/// <summary>
		/// Only prints a line and lets the loop go on in this stub, unlike Unity, where Quit shuts
		/// down the running player.
		/// </summary>
		public static void Quit() { Console.WriteLine("Application.Quit"); }
	}

	public static class Resources
	{
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return World.all.Where(type.IsInstanceOfType).ToArray();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string name;
		public bool isLoaded { get { return name != null && SceneManager.loaded.Contains(name); } }
	}

	/// <summary>A scene is a builder registered by the host side; loading runs it at the end of the frame.</summary>
	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly List<string> order = new List<string>();
		internal static readonly HashSet<string> loaded = new HashSet<string>();

		public static void AddScene(string name, Action builder)
		{
			if (!builders.ContainsKey(name)) order.Add(name);
			builders[name] = builder;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!builders.ContainsKey(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded."); return; }
			if (mode == LoadSceneMode.Single) loaded.Clear();
			World.pendingScene = sceneName;
			World.pendingMode = mode;
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void UnloadScene(string sceneName)
		{
			loaded.Remove(sceneName);
			foreach (GameObject g in World.objects.Where(g => g.transform.parent == null && g.scene == sceneName)) Object.Destroy(g);
		}

		public static Scene GetSceneByName(string name) { return new Scene { name = name }; }

		internal static void Reset()
		{
			builders.Clear();
			order.Clear();
			loaded.Clear();
		}
	}
}
