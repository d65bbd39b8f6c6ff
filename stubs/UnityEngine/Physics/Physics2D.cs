// Stand-in for UnityEngine.Physics2D, Rigidbody2D, the 2D colliders, RaycastHit2D and Collision2D: queries against colliders' x/y bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, mass = 1f, drag, angularDrag = 0.05f, gravityScale = 1f, inertia = 1f;
		public bool isKinematic, freezeRotation, simulated = true;
		Vector2 deltaV;
		float deltaW;
		bool sleeping;

		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation { get { return transform.eulerAngles.z; } set { Vector3 e = transform.eulerAngles; e.z = value; transform.eulerAngles = e; } }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			sleeping = false;
			deltaV += force / Mathf.Max(mass, 1e-7f) * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}

		public void AddRelativeForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { AddForce(transform.TransformDirection(force), mode); }

		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			sleeping = false;
			deltaW += torque / Mathf.Max(inertia, 1e-7f) * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}

		/// <summary>
		/// Sets the position at once, where Unity moves the body there during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector2 position) { this.position = position; }

		public void MoveRotation(float angle) { rotation = angle; }

		public void Sleep() { sleeping = true; velocity = Vector2.zero; angularVelocity = 0f; }

		public void WakeUp() { sleeping = false; }

		public bool IsSleeping() { return sleeping; }

		internal override void OnEngineFixedStep()
		{
			float dt = Time.fixedDeltaTime;
			if (isKinematic || sleeping || !simulated) { deltaV = Vector2.zero; deltaW = 0f; return; }
			velocity += deltaV + Physics2D.gravity * gravityScale * dt;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity = freezeRotation ? 0f : (angularVelocity + deltaW) * Mathf.Clamp01(1f - angularDrag * dt);
			deltaV = Vector2.zero;
			deltaW = 0f;
			// Only velocity, gravity and drag move the body, and no collider is consulted, so
			// bodies pass through one another, unlike Unity, which resolves contacts.
			transform.position += (Vector3)(velocity * dt);
			if (angularVelocity != 0f) rotation += angularVelocity * dt;
		}
	}

	public class Collider2D : Behaviour
	{
		internal static readonly List<Collider2D> all = new List<Collider2D>();
		public bool isTrigger;
		public Vector2 offset;

		public Collider2D() { all.Add(this); }

		public Rigidbody2D attachedRigidbody { get { return gameObject == null ? null : GetComponentInParent<Rigidbody2D>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }

		public virtual bool OverlapPoint(Vector2 point)
		{
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}

		internal static List<Collider2D> Active()
		{
			List<Collider2D> r = new List<Collider2D>();
			all.RemoveAll(c => c.destroyed);
			foreach (Collider2D c in all) if (c.isActiveAndEnabled) r.Add(c);
			return r;
		}

		internal static Bounds Flat(Bounds b) { return new Bounds(new Vector3(b.center.x, b.center.y, b.center.z), new Vector3(b.size.x, b.size.y, 0f)); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		/// <summary>
		/// A rotated box becomes the axis-aligned box around its corners, so OverlapPoint, raycasts
		/// and overlaps test that larger box where Unity tests the rotated one.
		/// </summary>
		public override Bounds bounds { get { return Flat(Collider.BoxBounds(transform, offset, size)); } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), new Vector3(2f * WorldRadius, 2f * WorldRadius, 0f)); } }
		public override bool OverlapPoint(Vector2 point) { return (point - (Vector2)transform.TransformPoint(offset)).sqrMagnitude <= WorldRadius * WorldRadius; }
	}

	public struct RaycastHit2D
	{
		Collider2D m_Collider;
		public Vector2 point, normal, centroid;
		public float distance, fraction;

		internal RaycastHit2D(Collider2D c, Vector2 point, Vector2 normal, float distance, float fraction)
		{
			m_Collider = c; this.point = centroid = point; this.normal = normal; this.distance = distance; this.fraction = fraction;
		}

		public Collider2D collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
		public Rigidbody2D rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point, normal;
		public Collider2D collider, otherCollider;

		public ContactPoint2D(Vector2 point, Vector2 normal, Collider2D collider, Collider2D otherCollider)
		{
			this.point = point; this.normal = normal; this.collider = collider; this.otherCollider = otherCollider;
		}
	}

	// What OnCollisionEnter2D/Stay2D/Exit2D receive; the host or a test builds it, as the physics engine would.
	public class Collision2D
	{
		public Collision2D() { contacts = new ContactPoint2D[0]; }

		public Collision2D(Collider2D collider, Collider2D otherCollider = null, ContactPoint2D[] contacts = null, Vector2 relativeVelocity = default(Vector2))
		{
			this.collider = collider;
			this.otherCollider = otherCollider;
			this.contacts = contacts ?? new ContactPoint2D[0];
			this.relativeVelocity = relativeVelocity;
		}

		/// <summary>
		/// Always true in this stub; in Unity it is false when the contact has been disabled, for
		/// example by an effector.
		/// </summary>
		public bool enabled { get { return true; } }
		public Collider2D collider { get; private set; }
		public Collider2D otherCollider { get; private set; }
		public ContactPoint2D[] contacts { get; private set; }
		public Vector2 relativeVelocity { get; private set; }
		public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers = true, queriesStartInColliders = true;

		static bool Accept(Collider2D c, int layerMask, float minDepth, float maxDepth)
		{
			if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) return false;
			float z = c.transform.position.z;
			return z >= minDepth && z <= maxDepth;
		}

		static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 d = direction.sqrMagnitude < 1e-12f ? Vector2.zero : direction.normalized;
			foreach (Collider2D c in Collider2D.Active())
			{
				if (!Accept(c, layerMask, minDepth, maxDepth)) continue;
				Bounds b = c.bounds;
				Vector3 o = new Vector3(origin.x, origin.y, b.center.z), min = b.min, max = b.max;
				if (c.OverlapPoint(origin))
				{
					if (queriesStartInColliders) hits.Add(new RaycastHit2D(c, origin, -d, 0f, 0f));
					continue;
				}
				float t;
				Vector3 n;
				min.z = max.z = o.z;
				if (d == Vector2.zero || !Collider.Slab(o, new Vector3(d.x, d.y, 0f), min, max, out t, out n) || t > distance) continue;
				hits.Add(new RaycastHit2D(c, origin + d * t, new Vector2(n.x, n.y), t, float.IsInfinity(distance) ? 0f : t / Mathf.Max(distance, 1e-7f)));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask, minDepth, maxDepth);
			return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{ return Cast(origin, direction, distance, layerMask, minDepth, maxDepth).ToArray(); }

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{ return Raycast(start, end - start, (end - start).magnitude, layerMask, minDepth, maxDepth); }

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			List<Collider2D> r = new List<Collider2D>();
			foreach (Collider2D c in Collider2D.Active())
			{
				if (!Accept(c, layerMask, minDepth, maxDepth)) continue;
				CircleCollider2D circle = c as CircleCollider2D;
				if (circle != null) { float s = radius + circle.WorldRadius; if ((point - (Vector2)c.transform.TransformPoint(c.offset)).sqrMagnitude <= s * s) r.Add(c); continue; }
				Bounds b = c.bounds;
				Vector2 q = new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
				if ((q - point).sqrMagnitude <= radius * radius) r.Add(c);
			}
			return r.ToArray();
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			Collider2D[] r = OverlapCircleAll(point, radius, layerMask, minDepth, maxDepth);
			return r.Length > 0 ? r[0] : null;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			foreach (Collider2D c in Collider2D.Active()) if (Accept(c, layerMask, minDepth, maxDepth) && c.OverlapPoint(point)) return c;
			return null;
		}

		internal static void Reset() { gravity = new Vector2(0f, -9.81f); queriesHitTriggers = queriesStartInColliders = true; }
	}
}
