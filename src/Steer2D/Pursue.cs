/*
 * Seeks the target agent's predicted position rather than its current one. The look-ahead time is
 * the gap divided by the target's top speed: for example, a gap of 4 at a MaxVelocity of 2 looks 2
 * seconds ahead along its current velocity.
 */
using UnityEngine;

namespace Steer2D
{
    public class Pursue : SteeringBehaviour
    {
        public SteeringAgent TargetAgent;
      
        public override Vector2 GetVelocity()
        {
            //Find time needed to reach the agent
            float t=Vector3.Distance(transform.position, TargetAgent.transform.position)/TargetAgent.MaxVelocity;
            //Find agent position on that time
            Vector2 FuturePosition=(Vector2)TargetAgent.transform.position+TargetAgent.CurrentVelocity*t;
            //Seek on the future position
            return ((FuturePosition-(Vector2)transform.position).normalized*agent.MaxVelocity)-agent.CurrentVelocity;
        }
    }
}
