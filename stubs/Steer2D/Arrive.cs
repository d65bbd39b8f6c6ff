// Stand-in for Steer2D's Arrive and FollowPathTransforms behaviours: seek a point (or each transform of a path in turn), slow inside SlowRadius, stop inside StopRadius and raise OnArriveEvent once.
using System;
using UnityEngine;

namespace Steer2D
{
	public class Arrive : SteeringBehaviour
	{
		public Vector2 TargetPoint = Vector2.zero;
		public float SlowRadius = 1f;
		public float StopRadius = 0.2f;
		public bool DrawGizmos = false;
		public event Action OnArriveEvent;
		bool arrived;

		public override Vector2 GetVelocity()
		{
			return Approach(this, TargetPoint, SlowRadius, StopRadius, ref arrived, OnArriveEvent);
		}

		// Shared by the path follower for its last point.
		internal static Vector2 Approach(SteeringBehaviour b, Vector2 target, float slowRadius, float stopRadius, ref bool arrived, Action onArrive)
		{
			SteeringAgent a = b.GetComponent<SteeringAgent>();
			Vector2 offset = target - (Vector2)b.transform.position;
			float dist = offset.magnitude;
			if (dist <= stopRadius)
			{
				if (!arrived)
				{
					arrived = true;
					if (onArrive != null) onArrive();
				}
				return -a.CurrentVelocity;
			}
			arrived = false;
			float speed = dist < slowRadius ? a.MaxVelocity * dist / slowRadius : a.MaxVelocity;
			if (Time.deltaTime > 0f) speed = Mathf.Min(speed, dist / Time.deltaTime);
			return offset / dist * speed - a.CurrentVelocity;
		}
	}

	public class FollowPathTransforms : SteeringBehaviour
	{
		public Transform[] Path = new Transform[0];
		public float NextCoordRadius = 1f;
		public float SlowRadius = 1f;
		public float StopRadius = 0.2f;
		public bool DrawGizmos = false;
		public event Action OnArriveEvent;
		int current;
		bool arrived;

		public void SetNewPath(Transform[] path)
		{
			Path = path ?? new Transform[0];
			current = 0;
			arrived = false;
		}

		public override Vector2 GetVelocity()
		{
			if (Path.Length == 0) return -agent.CurrentVelocity;
			while (current < Path.Length - 1 && Vector2.Distance(transform.position, Path[current].position) < NextCoordRadius) current++;
			Vector2 target = Path[current].position;
			if (current < Path.Length - 1)
			{
				Vector2 offset = target - (Vector2)transform.position;
				return offset.normalized * agent.MaxVelocity - agent.CurrentVelocity;
			}
			return Arrive.Approach(this, target, SlowRadius, StopRadius, ref arrived, OnArriveEvent);
		}
	}
}
