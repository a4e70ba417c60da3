// Part of the plain stand-in for the Unity engine (see README): plain 2D and 3D physics. No
// gravity and no collision response: rigidbodies move by their velocities, and overlapping
// colliders get Unity's trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float gravityScale = 1f;

		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			velocity = velocity + force * ((mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) / mass);
		}

		/// <summary>Torque changes the angular velocity (degrees per second), with the mass as the inertia.</summary>
		public void AddTorque(float torque, ForceMode2D mode)
		{
			angularVelocity += torque * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) / mass * 57.29578f;
		}

		/// <summary>
		/// Empty in this stub, which has no sleeping bodies, unlike Unity, where WakeUp wakes a
		/// sleeping body.
		/// </summary>
		public void WakeUp() { }
	}

	/// <summary>
	/// Has no members in this stub, and Simulate moves only Rigidbody2D, so a 3D body never moves,
	/// unlike Unity, where a Rigidbody moves by its velocity and falls under gravity.
	/// </summary>
	public class Rigidbody : Component { }

	public class RelativeJoint2D : Behaviour
	{
		/// <summary>
		/// Stored only: nothing in this stub reads it, unlike Unity, where the joint drives the
		/// body toward this offset from the connected body.
		/// </summary>
		public Vector2 linearOffset;
	}

	/// <summary>A collider's world shape: an axis-aligned box or a circle/sphere; flat shapes ignore z.</summary>
	internal struct Shape
	{
		internal Vector3 c, half;
		internal float r;
		internal bool round, flat;

		internal static bool Overlap(Shape a, Shape b)
		{
			if (a.round && b.round) return Dist(a.c - b.c, a.flat) < a.r + b.r;
			if (a.round || b.round)
			{
				Shape box = a.round ? b : a, ball = a.round ? a : b;
				Vector3 d = ball.c - box.c;
				var near = new Vector3(Mathf.Clamp(d.x, -box.half.x, box.half.x), Mathf.Clamp(d.y, -box.half.y, box.half.y), Mathf.Clamp(d.z, -box.half.z, box.half.z));
				return Dist(d - near, a.flat) < ball.r;
			}
			Vector3 e = a.c - b.c;
			return Math.Abs(e.x) < a.half.x + b.half.x && Math.Abs(e.y) < a.half.y + b.half.y && (a.flat || Math.Abs(e.z) < a.half.z + b.half.z);
		}

		static float Dist(Vector3 d, bool flat) { return flat ? new Vector2(d.x, d.y).magnitude : d.magnitude; }
		internal Vector3 Extent { get { return round ? new Vector3(r, r, r) : half; } }

		/// <summary>Distance along a ray (unit direction) to where it enters the shape; 0 from inside; -1 for a miss.</summary>
		internal float Enter(Vector2 o, Vector2 d)
		{
			Vector2 rel = o - (Vector2)c;
			if (round)
			{
				float bq = rel.x * d.x + rel.y * d.y, cq = rel.x * rel.x + rel.y * rel.y - r * r;
				if (cq < 0) return 0;
				float disc = bq * bq - cq;
				return disc < 0 || -bq - Math.Sqrt(disc) < 0 ? -1 : (float)(-bq - Math.Sqrt(disc));
			}
			float tmin = 0, tmax = float.MaxValue;
			for (int i = 0; i < 2; i++)
			{
				float p = i == 0 ? rel.x : rel.y, dir = i == 0 ? d.x : d.y, h = i == 0 ? half.x : half.y;
				if (Math.Abs(dir) < 1e-8f) { if (Math.Abs(p) > h) return -1; continue; }
				float t1 = (-h - p) / dir, t2 = (h - p) / dir;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmin <= tmax ? tmin : -1;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal abstract Shape shape { get; }
		internal Rigidbody2D attachedRigidbody { get { return InParents<Rigidbody2D>(); } }

		public Bounds bounds
		{
			get { Shape s = shape; return new Bounds(s.c, s.Extent * 2f); }
		}

		/// <summary>
		/// The offset is scaled but not turned by the transform's rotation in this stub, unlike
		/// Unity, where it rotates with the transform.
		/// </summary>
		internal Vector3 Center { get { Vector3 s = transform.lossyScale; return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override Shape shape
		{
			// The box ignores the transform's rotation and stays axis-aligned in this stub, unlike
			// Unity, where a BoxCollider2D turns with its transform.
			get { Vector3 s = transform.lossyScale; return new Shape { c = Center, half = new Vector3(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, 0), flat = true }; }
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape shape
		{
			get { Vector3 s = transform.lossyScale; return new Shape { c = Center, r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), round = true, flat = true }; }
		}
	}

	public abstract class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 center;
		internal abstract Shape shape { get; }
		internal Rigidbody attachedRigidbody { get { return InParents<Rigidbody>(); } }
		internal Vector3 Center { get { return transform.position + Vector3.Scale(transform.lossyScale, center); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Shape shape
		{
			get { Vector3 s = Vector3.Scale(transform.lossyScale, size); return new Shape { c = Center, half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2 }; }
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override Shape shape
		{
			get { Vector3 s = transform.lossyScale; return new Shape { c = Center, r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))), round = true }; }
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 normal;
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public ContactPoint2D[] contacts;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public float distance;
	}

	public static class Physics2D
	{
		static readonly bool[,] ignored = new bool[32, 32];
		static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
		{
			if (ignore) { ignoredPairs.Add((collider1, collider2)); ignoredPairs.Add((collider2, collider1)); }
			else { ignoredPairs.Remove((collider1, collider2)); ignoredPairs.Remove((collider2, collider1)); }
		}

		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return World.SceneComponents().OfType<Collider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0);
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~4)
		{
			var circle = new Shape { c = point, r = radius, round = true, flat = true };
			return Colliders(layerMask).Where(c => Shape.Overlap(circle, c.shape)).ToArray();
		}

		/// <summary>The nearest collider that the ray enters within distance; a ray that starts inside one hits it at 0.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 d = ((Vector3)direction).normalized;
			var hit = new RaycastHit2D { distance = float.MaxValue };
			foreach (Collider2D c in Colliders(layerMask))
			{
				float t = c.shape.Enter(origin, d);
				if (t >= 0 && t <= distance && t < hit.distance) hit = new RaycastHit2D { collider = c, distance = t };
			}
			return hit;
		}

		internal static void Reset()
		{
			Array.Clear(ignored, 0, ignored.Length);
			ignoredPairs.Clear();
			touching.Clear();
		}

		/// <summary>One fixed step: bodies move by their velocities, then Enter, Stay and Exit messages for the overlapping pairs.</summary>
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody2D body in World.SceneComponents().OfType<Rigidbody2D>())
			{
				body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
				if (body.angularVelocity != 0) body.transform.rotation = Quaternion.AngleAxis(body.angularVelocity * dt, Vector3.forward) * body.transform.rotation;
			}
			var now = new HashSet<(Component, Component)>();
			List<Collider2D> flat = World.SceneComponents().OfType<Collider2D>().Where(c => c.enabled).ToList();
			for (int i = 0; i < flat.Count; i++)
				for (int j = i + 1; j < flat.Count; j++)
				{
					Collider2D a = flat[i], b = flat[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra != null || rb != null) && ra != rb && !ignored[a.gameObject.layer, b.gameObject.layer] && !ignoredPairs.Contains((a, b)) && Shape.Overlap(a.shape, b.shape)) now.Add((a, b));
				}
			List<Collider> solid = World.SceneComponents().OfType<Collider>().Where(c => c.enabled).ToList();
			for (int i = 0; i < solid.Count; i++)
				for (int j = i + 1; j < solid.Count; j++)
				{
					Collider a = solid[i], b = solid[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra != null || rb != null) && ra != rb && Shape.Overlap(a.shape, b.shape)) now.Add((a, b));
				}
			foreach (var pair in now) Report(pair, touching.Contains(pair) ? "Stay" : "Enter");
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Report(pair, "Exit");
			touching = now;
		}

		static void Report((Component, Component) pair, string phase)
		{
			Tell(pair.Item1, pair.Item2, phase);
			Tell(pair.Item2, pair.Item1, phase);
		}

		static void Tell(Component self, Component other, string phase)
		{
			if (!self || !self.gameObject.activeInHierarchy) return;
			bool flat = self is Collider2D, trigger = flat ? ((Collider2D)self).isTrigger || ((Collider2D)other).isTrigger : ((Collider)self).isTrigger || ((Collider)other).isTrigger;
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase + (flat ? "2D" : "");
			Component body = flat ? (Component)((Collider2D)self).attachedRigidbody : ((Collider)self).attachedRigidbody;
			Component otherBody = flat ? (Component)((Collider2D)other).attachedRigidbody : ((Collider)other).attachedRigidbody;
			object arg = other;
			if (!trigger && flat)
			{
				Shape s = ((Collider2D)self).shape, o = ((Collider2D)other).shape;
				Vector3 d = s.c - o.c, overlap = s.Extent + o.Extent - new Vector3(Math.Abs(d.x), Math.Abs(d.y), 0);
				var normal = overlap.x < overlap.y ? new Vector2(Math.Sign(d.x), 0) : new Vector2(0, Math.Sign(d.y));
				arg = new Collision2D { gameObject = (otherBody ?? other).gameObject, contacts = new[] { new ContactPoint2D { normal = normal } } };
			}
			else if (!trigger) arg = new Collision { gameObject = (otherBody ?? other).gameObject };
			World.Send(self.gameObject, message, arg);
			if (body != null && body.gameObject != self.gameObject) World.Send(body.gameObject, message, arg);
		}
	}
}
