// A small working replacement of the iTween tweening library (see README), written from the
// scripts' calls: MoveTo with a hash and ShakeRotation, each run by an iTween component on the
// tweened object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;
	float time, delay, passed;
	bool shake, begun;
	Vector3 from, to, amount;
	Quaternion rest;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	static float Number(Hashtable args, string key) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f; }

	/// <summary>Moves the object to "position" over "time" after "delay", then sends "oncomplete" to it.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.to = (Vector3)args["position"];
		tween.time = args.ContainsKey("time") ? Number(args, "time") : 1f;
		tween.delay = Number(args, "delay");
	}

	/// <summary>Turns the object randomly within amount (degrees per axis), dying out over time; its rotation is restored at the end.</summary>
	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.shake = true;
		tween.amount = amount;
		tween.time = time;
		tween.rest = target.transform.localRotation;
	}

	void Update()
	{
		if (delay > 0f) { delay -= Time.deltaTime; return; }
		if (!begun) { begun = true; from = transform.position; }
		else passed += Time.deltaTime;
		float ratio = time <= 0f ? 1f : Math.Min(passed / time, 1f);
		if (shake)
		{
			Vector3 a = amount * (1f - ratio);
			transform.localRotation = rest * Quaternion.Euler(new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y), UnityEngine.Random.Range(-a.z, a.z)));
			if (ratio < 1f) return;
			transform.localRotation = rest;
			Destroy(this);
			return;
		}
		float k = args["easetype"] as string == "easeInExpo" ? (ratio <= 0f ? 0f : (float)Math.Pow(2, 10 * ratio - 10)) : ratio;
		Vector3 previous = transform.position;
		transform.position = Vector3.Lerp(from, to, k);
		if (args["orienttopath"] is bool orient && orient && transform.position != previous) Face(transform.position - previous);
		if (ratio < 1f) return;
		Destroy(this);
		if (args["oncomplete"] is string message) gameObject.SendMessage(message);
	}

	/// <summary>Turns the object's forward toward the direction of travel, eased over "looktime".</summary>
	void Face(Vector3 direction)
	{
		Vector3 f = direction.normalized;
		float yaw = (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI), pitch = (float)(-Math.Asin(Math.Clamp(f.y, -1f, 1f)) * 180 / Math.PI);
		Quaternion look = Quaternion.Euler(new Vector3(pitch, yaw, 0));
		float look_time = Number(args, "looktime"), k = look_time <= 0f ? 1f : Math.Min(Time.deltaTime / look_time, 1f);
		Quaternion r = transform.rotation;
		if (r.x * look.x + r.y * look.y + r.z * look.z + r.w * look.w < 0) look = new Quaternion(-look.x, -look.y, -look.z, -look.w);
		var q = new Quaternion(r.x + (look.x - r.x) * k, r.y + (look.y - r.y) * k, r.z + (look.z - r.z) * k, r.w + (look.w - r.w) * k);
		float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		transform.rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
	}
}
