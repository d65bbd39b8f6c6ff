// Stand-in for UnityEngine.NavMeshAgent, NavMesh and NavMeshPath: the whole world is walkable and paths are straight lines.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_Corners = new Vector3[0];
		public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
		public NavMeshPathStatus status { get; internal set; }
		public int GetCornersNonAlloc(Vector3[] results) { int n = Math.Min(results.Length, m_Corners.Length); Array.Copy(m_Corners, results, n); return n; }
		public void ClearCorners() { m_Corners = new Vector3[0]; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>
		/// Every query succeeds with a two-corner straight line from source to target and ignores
		/// the area mask, whereas Unity returns false when no path exists.
		/// </summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.m_Corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, hit = true };
			return true;
		}

		/// <summary>
		/// Nothing ever blocks the ray, so it returns false with the hit placed at the target.
		/// </summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, normal = Vector3.up, distance = Vector3.Distance(sourcePosition, targetPosition) };
			return false;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination, m_Next, m_Velocity;
		bool m_HasPath, m_Synced, m_UpdatePosition = true;

		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public float radius = 0.5f;
		public float height = 2f;
		public float baseOffset;
		public bool autoBraking = true;
		public bool autoRepath = true;
		public bool autoTraverseOffMeshLink = true;
		public int avoidancePriority = 50;
		public int areaMask = -1;
		public bool updateRotation = true;
		public bool isStopped;

		public bool updatePosition
		{
			get { return m_UpdatePosition; }
			set { if (value && !m_UpdatePosition && transform != null) transform.position = m_Next; m_UpdatePosition = value; }
		}

		Vector3 Current
		{
			get { if (!m_Synced && transform != null) { m_Next = transform.position; m_Synced = true; } return m_Next; }
		}

		public Vector3 destination { get { return m_HasPath ? m_Destination : Current; } set { SetDestination(value); } }
		public Vector3 nextPosition
		{
			get { return Current; }
			set { m_Next = value; m_Synced = true; if (m_UpdatePosition && transform != null) transform.position = value; }
		}
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 desiredVelocity { get { return m_HasPath && !isStopped ? (m_Destination - Current).normalized * speed : Vector3.zero; } }
		public Vector3 steeringTarget { get { return m_HasPath ? m_Destination : Current; } }
		public bool hasPath { get { return m_HasPath; } }
		/// <summary>
		/// Paths are ready at once in this stub, so this is never true.
		/// </summary>
		public bool pathPending { get { return false; } }
		public bool isPathStale { get { return false; } }
		public bool isOnNavMesh { get { return true; } }
		public bool isOnOffMeshLink { get { return false; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public float remainingDistance { get { return m_HasPath ? Vector3.Distance(Current, m_Destination) : 0f; } }

		public NavMeshPath path
		{
			get { NavMeshPath p = new NavMeshPath(); if (m_HasPath) NavMesh.CalculatePath(Current, m_Destination, areaMask, p); return p; }
			set { SetPath(value); }
		}

		public bool SetDestination(Vector3 target) { m_Destination = target; m_HasPath = true; return true; }
		public bool SetPath(NavMeshPath p)
		{
			Vector3[] c = p == null ? null : p.m_Corners;
			if (c == null || c.Length == 0) { ResetPath(); return false; }
			return SetDestination(c[c.Length - 1]);
		}
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath p) { return NavMesh.CalculatePath(Current, targetPosition, areaMask, p); }
		public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }
		public void Stop() { isStopped = true; m_Velocity = Vector3.zero; }
		public void Stop(bool stopUpdates) { Stop(); }
		public void Resume() { isStopped = false; }
		public bool Warp(Vector3 newPosition) { m_HasPath = false; m_Velocity = Vector3.zero; nextPosition = newPosition; if (transform != null) transform.position = newPosition; return true; }
		public void Move(Vector3 offset) { nextPosition = Current + offset; }
		public void CompleteOffMeshLink() { }
		public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit) { hit = new NavMeshHit { position = Current }; return false; }

		/// <summary>
		/// The agent moves in a straight line at full speed, with no acceleration or avoidance. At
		/// speed 3.5 and 0.1 s per frame it steps 0.35 toward the destination, never past it, and
		/// drops the path only within 0.0001 of it.
		/// </summary>
		internal override void OnEngineFrame()
		{
			if (transform == null) return;
			if (m_UpdatePosition) { m_Next = transform.position; m_Synced = true; }
			float dt = Time.deltaTime;
			if (!m_HasPath || isStopped || dt <= 0f) { m_Velocity = Vector3.zero; return; }
			Vector3 to = m_Destination - m_Next;
			float dist = to.magnitude;
			if (dist <= Math.Max(stoppingDistance, 1e-4f))
			{
				m_Velocity = Vector3.zero;
				if (dist <= 1e-4f) m_HasPath = false;
				return;
			}
			Vector3 dir = to / dist;
			float step = Math.Min(speed * dt, dist);
			m_Next += dir * step;
			m_Velocity = dir * (step / dt);
			if (m_UpdatePosition) transform.position = m_Next;
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
		}
	}
}
