// Stand-in for Steer2D's SteeringAgent and SteeringBehaviour: each frame the agent adds up its enabled behaviours' steering, clamps the velocity to MaxVelocity and moves its transform.
using UnityEngine;

namespace Steer2D
{
	public class SteeringAgent : MonoBehaviour
	{
		public float MaxVelocity = 1f;
		public float Mass = 1f;
		[HideInInspector] public Vector2 CurrentVelocity;

		void Update()
		{
			Vector2 steering = Vector2.zero;
			foreach (SteeringBehaviour b in GetComponents<SteeringBehaviour>())
			{
				if (b.enabled) steering += b.GetVelocity() * b.Weight;
			}
			CurrentVelocity += steering / Mathf.Max(Mass, 0.0001f);
			if (CurrentVelocity.magnitude > MaxVelocity) CurrentVelocity = CurrentVelocity.normalized * MaxVelocity;
			transform.position += (Vector3)(CurrentVelocity * Time.deltaTime);
		}
	}

	public abstract class SteeringBehaviour : MonoBehaviour
	{
		public float Weight = 1f;
		SteeringAgent m_agent;

		protected SteeringAgent agent
		{
			get
			{
				if (m_agent == null) m_agent = GetComponent<SteeringAgent>();
				return m_agent;
			}
		}

		// The change of velocity this behaviour asks for (wanted velocity minus the agent's current one).
		public abstract Vector2 GetVelocity();
	}
}
