// Stand-in for UnityEngine.Physics, RaycastHit, Collision and ContactPoint: scene queries tested against enabled colliders' shapes and layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public struct RaycastHit
	{
		Collider m_Collider;
		public Vector3 point, normal;
		public float distance;

		internal RaycastHit(Collider c, Vector3 point, Vector3 normal, float distance) { m_Collider = c; this.point = point; this.normal = normal; this.distance = distance; }

		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
		public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
		public float separation;

		public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider; separation = 0f;
		}
	}

	// What OnCollisionEnter/Stay/Exit receive; the host or a test builds it, as the physics engine would.
	public class Collision
	{
		public Collision() { contacts = new ContactPoint[0]; }

		public Collision(Collider other, ContactPoint[] contacts = null, Vector3 relativeVelocity = default(Vector3))
		{
			collider = other;
			this.contacts = contacts ?? new ContactPoint[0];
			this.relativeVelocity = relativeVelocity;
		}

		public Collider collider { get; private set; }
		public ContactPoint[] contacts { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		/// <summary>
		/// Stays zero unless set from inside this assembly, where Unity fills in the contact's
		/// total impulse.
		/// </summary>
		public Vector3 impulse { get; internal set; }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers = true;
		static readonly HashSet<long> ignoredLayers = new HashSet<long>();
		static readonly HashSet<long> ignoredPairs = new HashSet<long>();

		static bool Accept(Collider c, int layerMask, QueryTriggerInteraction q)
		{
			if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
			if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers))) return false;
			return true;
		}

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f) return hits;
			Vector3 d = direction.normalized;
			foreach (Collider c in Collider.Active())
			{
				float t;
				Vector3 n;
				if (!Accept(c, layerMask, q) || !c.Cast(origin, d, radius, out t, out n) || t > maxDistance) continue;
				hits.Add(new RaycastHit(c, origin + d * t - n * radius, n, t));
			}
			// Unity returns the hits of RaycastAll and SphereCastAll in no set order; here they
			// always come nearest first, so code that relies on that order can pass here and not
			// in Unity.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).Count > 0; }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return First(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo); }

		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction); }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray(); }

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction); }

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ RaycastHit h; return Linecast(start, end, out h, layerMask, queryTriggerInteraction); }

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return First(Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo); }

		public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction).Count > 0; }

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction); }

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray(); }

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<Collider> r = new List<Collider>();
			foreach (Collider c in Collider.Active()) if (Accept(c, layerMask, queryTriggerInteraction) && c.Overlaps(position, radius)) r.Add(c);
			return r.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{ return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0; }

		static long Key(int a, int b) { return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a; }

		/// <summary>
		/// Ignored pairs and layers are only recorded for GetIgnoreCollision and
		/// GetIgnoreLayerCollision, since nothing here simulates contacts; in Unity they stop those
		/// colliders or layers from colliding.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			long k = Key(collider1.GetInstanceID(), collider2.GetInstanceID());
			if (ignore) ignoredPairs.Add(k); else ignoredPairs.Remove(k);
		}

		public static bool GetIgnoreCollision(Collider collider1, Collider collider2) { return ignoredPairs.Contains(Key(collider1.GetInstanceID(), collider2.GetInstanceID())); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { if (ignore) ignoredLayers.Add(Key(layer1, layer2)); else ignoredLayers.Remove(Key(layer1, layer2)); }

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(Key(layer1, layer2)); }

		internal static void Reset() { gravity = new Vector3(0f, -9.81f, 0f); queriesHitTriggers = true; ignoredLayers.Clear(); ignoredPairs.Clear(); Physics2D.Reset(); }
	}
}
