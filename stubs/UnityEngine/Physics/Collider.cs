// Stand-in for UnityEngine.Collider and its shapes (Box, Sphere, Capsule, Wheel): world bounds from the shape and the transform, ray tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		internal static readonly List<Collider> all = new List<Collider>();
		bool m_Enabled = true;
		PhysicMaterial m_Material;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
		public float contactOffset = 0.01f;

		public Collider() { all.Add(this); }

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Rigidbody attachedRigidbody { get { return gameObject == null ? null : GetComponentInParent<Rigidbody>(); } }
		public PhysicMaterial material
		{
			get
			{
				if (m_Material == null) { m_Material = new PhysicMaterial(); if (sharedMaterial != null) { m_Material.name = sharedMaterial.name + " (Instance)"; m_Material.dynamicFriction = sharedMaterial.dynamicFriction; m_Material.staticFriction = sharedMaterial.staticFriction; m_Material.bounciness = sharedMaterial.bounciness; } }
				return m_Material;
			}
			set { m_Material = sharedMaterial = value; }
		}

		/// <summary>
		/// Unlike Unity, whose bounds are empty while the collider is disabled or its object is
		/// inactive, this getter and each override here compute the shape's box whatever the
		/// enabled state.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal bool Live { get { return !destroyed && m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

		internal static List<Collider> Active()
		{
			List<Collider> r = new List<Collider>();
			all.RemoveAll(c => c.destroyed);
			foreach (Collider c in all) if (c.Live) r.Add(c);
			return r;
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float t;
			Vector3 n;
			if (!Live || !Cast(ray.origin, ray.direction.normalized, 0f, out t, out n) || t > maxDistance) return false;
			hitInfo = new RaycastHit(this, ray.origin + ray.direction.normalized * t, n, t);
			return true;
		}

		// Where a sphere of the radius (0 for a ray) moving along the unit direction first touches the shape;
		// a start already inside or touching is not a hit, as in Unity.
		internal virtual bool Cast(Vector3 o, Vector3 d, float radius, out float t, out Vector3 normal)
		{
			Bounds b = bounds;
			return Slab(o, d, b.min - Vector3.one * radius, b.max + Vector3.one * radius, out t, out normal);
		}

		internal virtual bool Overlaps(Vector3 p, float radius) { return bounds.SqrDistance(p) <= radius * radius; }

		internal static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			t = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i], s = -1f;
				if (t1 > t2) { float k = t1; t1 = t2; t2 = k; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f) return false;
			t = tmin;
			normal[axis] = sign;
			return true;
		}

		internal static bool SphereHit(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
			if (cc <= 0f || b > 0f) return false;
			float disc = b * b - cc;
			if (disc < 0f) return false;
			t = -b - Mathf.Sqrt(disc);
			normal = (o + d * t - c).normalized;
			return true;
		}

		internal static Bounds BoxBounds(Transform tr, Vector3 c, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(tr.TransformPoint(c - h), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(tr.TransformPoint(c + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
			return b;
		}

		internal static float MaxScale(Transform tr)
		{
			Vector3 s = tr.lossyScale;
			return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		/// <summary>
		/// A rotated box becomes the axis-aligned box around its eight transformed corners, and
		/// with no Cast override of its own, rays and sphere casts hit that larger box, where Unity
		/// tests the rotated box.
		/// </summary>
		public override Bounds bounds { get { return BoxBounds(transform, center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius { get { return radius * MaxScale(transform); } }
		public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); } }
		internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 normal) { return SphereHit(o, d, WorldCenter, WorldRadius + r, out t, out normal); }
		internal override bool Overlaps(Vector3 p, float r) { float s = WorldRadius + r; return (p - WorldCenter).sqrMagnitude <= s * s; }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		/// <summary>
		/// Capsules have no Cast or Overlaps of their own, so queries hit this enclosing box,
		/// corners included, where Unity tests the rounded shape.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.one * (2f * radius);
				s[Mathf.Clamp(direction, 0, 2)] = Mathf.Max(height, 2f * radius);
				return BoxBounds(transform, center, s);
			}
		}
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point, normal, forwardDir, sidewaysDir;
		public float force, forwardSlip, sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 20f, forceAppPointDistance, wheelDampingRate = 0.25f;
		/// <summary>
		/// motorTorque and brakeTorque are only stored here and never move or slow the body, unlike
		/// Unity's wheel simulation.
		/// </summary>
		public float motorTorque, brakeTorque, steerAngle;

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * MaxScale(transform))); } }

		// Wheels are not hit by queries; they only look down for ground.
		internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 normal) { t = 0f; normal = Vector3.zero; return false; }
		internal override bool Overlaps(Vector3 p, float r) { return false; }

		public float rpm
		{
			get
			{
				Rigidbody rb = attachedRigidbody;
				if (rb == null || radius <= 0f) return 0f;
				Vector3 fwd = Quaternion.AngleAxis(steerAngle, transform.up) * transform.forward;
				return Vector3.Dot(rb.GetPointVelocity(transform.position), fwd) / (2f * Mathf.PI * radius) * 60f;
			}
		}

		public bool isGrounded { get { WheelHit h; return GetGroundHit(out h); } }

		// The ground under the wheel: a downward ray from its centre, reaching the suspension plus the radius.
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			Rigidbody body = attachedRigidbody;
			Vector3 o = transform.TransformPoint(center), down = -transform.up;
			float reach = suspensionDistance + radius, best = float.PositiveInfinity;
			foreach (Collider c in Active())
			{
				float t;
				Vector3 n;
				if (c == this || c.isTrigger || (body != null && c.attachedRigidbody == body)) continue;
				if (!c.Cast(o, down, 0f, out t, out n) || t > reach || t >= best) continue;
				best = t;
				hit.collider = c;
				hit.point = o + down * t;
				hit.normal = n;
				hit.forwardDir = transform.forward;
				hit.sidewaysDir = transform.right;
				// The force is a fixed quarter of the body's weight and both slips stay 0, where
				// Unity reports the suspension force and the tyre slip.
				hit.force = body == null ? 0f : body.mass * Physics.gravity.magnitude * 0.25f;
			}
			return hit.collider != null;
		}
	}
}
