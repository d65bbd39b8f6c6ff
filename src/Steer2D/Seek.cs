/*
 * Returns a full-speed velocity toward TargetPoint minus the agent's current velocity; on the
 * point itself the direction is zero, so only the current velocity is cancelled.
 */
using UnityEngine;

namespace Steer2D
{
    public class Seek : SteeringBehaviour
    {
	public Vector2 TargetPoint=Vector2.zero;
        
        public override Vector2 GetVelocity()
        {
            return ((TargetPoint-(Vector2)transform.position).normalized*agent.MaxVelocity)-agent.CurrentVelocity;
        }
    }
}
