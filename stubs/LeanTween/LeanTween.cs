// A small working replacement of the LeanTween tweening library (see README), written from the
// scripts' calls: tweens advance each frame from a hidden updater object on the stand-in engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only three ease types exist in this stub, while LeanTween's LeanTweenType defines many more.
/// </summary>
public enum LeanTweenType { linear, easeOutExpo, easeInOutElastic }

/// <summary>One tween: four channels from a start value to an end value over time, after a delay.</summary>
public class LTDescr
{
	internal GameObject obj;
	internal float[] from, to;
	internal Func<float[]> read;
	internal Action<float[]> write;
	internal float time, delay, passed;
	internal bool hasFrom, started, ignoreTimeScale, done;
	internal LeanTweenType ease = LeanTweenType.linear;
	Action<float[]> onUpdate;
	Action onComplete;

	public LTDescr setOnUpdate(Action<float> action) { onUpdate = v => action(v[0]); return this; }
	public LTDescr setOnUpdate(Action<Vector2> action) { onUpdate = v => action(new Vector2(v[0], v[1])); return this; }
	public LTDescr setOnUpdate(Action<Vector3> action) { onUpdate = v => action(new Vector3(v[0], v[1], v[2])); return this; }
	public LTDescr setOnUpdate(Action<Color> action) { onUpdate = v => action(new Color(v[0], v[1], v[2], v[3])); return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }
	public LTDescr setFrom(Vector3 from) { return From(from.x, from.y, from.z); }
	public LTDescr setFrom(float from) { return From(from, from, from); }

	LTDescr From(float x, float y, float z)
	{
		this.from = new[] { x, y, z, 0f };
		hasFrom = true;
		return this;
	}

	static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
		case LeanTweenType.easeOutExpo:
			return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		case LeanTweenType.easeInOutElastic:
			if (t <= 0f || t >= 1f) return t;
			double wave = Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5);
			return (float)(t < 0.5 ? -Math.Pow(2, 20 * t - 10) * wave / 2 : Math.Pow(2, -20 * t + 10) * wave / 2 + 1);
		default:
			return t;
		}
	}

	internal void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0f) { delay -= dt; return; }
		if (!started)
		{
			started = true;
			if (!hasFrom) from = read();
		}
		passed += dt;
		float ratio = time <= 0f ? 1f : Math.Min(passed / time, 1f), k = Ease(ease, ratio);
		float[] value = from.Select((f, i) => f + (to[i] - f) * k).ToArray();
		write?.Invoke(value);
		onUpdate?.Invoke(value);
		if (ratio >= 1f && !done)
		{
			done = true;
			onComplete?.Invoke();
		}
	}
}

public class LeanTween
{
	/// <summary>The hidden object whose Update advances every tween.</summary>
	class Updater : MonoBehaviour
	{
		internal readonly List<LTDescr> tweens = new List<LTDescr>();

		void Update()
		{
			foreach (LTDescr tween in tweens.ToList())
			{
				if (tween.done) continue;
				if (tween.obj == null) { tweens.Remove(tween); continue; }
				tween.Update();
				if (tween.done) tweens.Remove(tween);
			}
		}
	}

	static Updater updater;

	static LTDescr Add(GameObject obj, float time, float[] to, Func<float[]> read, Action<float[]> write)
	{
		if (updater == null)
		{
			updater = new GameObject("~LeanTween", typeof(Updater)).GetComponent<Updater>();
			UnityEngine.Object.DontDestroyOnLoad(updater.gameObject);
		}
		var tween = new LTDescr { obj = obj, time = time, to = to, read = read, write = write };
		updater.tweens.Add(tween);
		return tween;
	}

	static float[] V(Vector3 v) { return new[] { v.x, v.y, v.z, 0f }; }
	static float[] F(float f) { return new[] { f, f, f, 0f }; }
	static Vector3 ToV(float[] v) { return new Vector3(v[0], v[1], v[2]); }

	static LTDescr Value(GameObject obj, float[] from, float[] to, float time)
	{
		LTDescr tween = Add(obj, time, to, null, null);
		tween.from = from;
		tween.hasFrom = true;
		return tween;
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time) { return Value(gameObject, F(from), F(to), time); }
	public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time) { return Value(gameObject, V(from), V(to), time); }
	public static LTDescr value(GameObject gameObject, Color from, Color to, float time) { return Value(gameObject, new[] { from.r, from.g, from.b, from.a }, new[] { to.r, to.g, to.b, to.a }, time); }

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, V(to), () => V(t.position), v => t.position = ToV(v));
	}

	/// <summary>
	/// This stub tweens localPosition, while LeanTween's RectTransform moves tween
	/// anchoredPosition3D.
	/// </summary>
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		return Add(rectTrans.gameObject, time, V(to), () => V(rectTrans.localPosition), v => rectTrans.localPosition = ToV(v));
	}

	static LTDescr Axis(GameObject obj, float to, float time, int axis, bool local)
	{
		Transform t = obj.transform;
		Func<Vector3> get = () => local ? t.localPosition : t.position;
		return Add(obj, time, F(to), () => F(axis == 0 ? get().x : axis == 1 ? get().y : get().z), v =>
		{
			Vector3 p = get();
			if (axis == 0) p.x = v[0]; else if (axis == 1) p.y = v[0]; else p.z = v[0];
			if (local) t.localPosition = p; else t.position = p;
		});
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 0, false); }
	public static LTDescr moveY(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 1, false); }
	public static LTDescr moveZ(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 2, false); }
	public static LTDescr moveX(RectTransform rectTrans, float to, float time) { return Axis(rectTrans.gameObject, to, time, 0, true); }
	public static LTDescr moveY(RectTransform rectTrans, float to, float time) { return Axis(rectTrans.gameObject, to, time, 1, true); }
	public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 0, true); }
	public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Axis(gameObject, to, time, 1, true); }

	/// <summary>Turns the object by add degrees about its local axis.</summary>
	public static LTDescr rotateAround(RectTransform rectTrans, Vector3 axis, float add, float time)
	{
		float turned = 0;
		return Add(rectTrans.gameObject, time, F(add), () => F(0), v =>
		{
			rectTrans.localRotation = rectTrans.localRotation * Quaternion.AngleAxis(v[0] - turned, axis);
			turned = v[0];
		});
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
	{
		return Add(rectTrans.gameObject, time, V(to), () => V(rectTrans.localScale), v => rectTrans.localScale = ToV(v));
	}

	static LTDescr Alpha<T>(GameObject obj, float to, float time, Func<T, Color> get, Action<T, Color> set)
	{
		T[] targets = obj.GetComponentsInChildren<T>();
		return Add(obj, time, F(to), () => F(targets.Length > 0 ? get(targets[0]).a : 1f), v =>
		{
			foreach (T target in targets) { Color c = get(target); c.a = v[0]; set(target, c); }
		});
	}

	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		return Alpha<Renderer>(gameObject, to, time, r => r.material.color, (r, c) => r.material.color = c);
	}

	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		return Alpha<Image>(rectTrans.gameObject, to, time, g => g.color, (g, c) => g.color = c);
	}

	public static LTDescr textAlpha(RectTransform rectTrans, float to, float time)
	{
		return Alpha<Text>(rectTrans.gameObject, to, time, g => g.color, (g, c) => g.color = c);
	}

	/// <summary>Drops the object's tweens without completing them.</summary>
	public static void cancel(GameObject gameObject)
	{
		if (updater == null) return;
		foreach (LTDescr tween in updater.tweens.Where(t => t.obj == gameObject)) tween.done = true;
		updater.tweens.RemoveAll(t => t.obj == gameObject);
	}
}
