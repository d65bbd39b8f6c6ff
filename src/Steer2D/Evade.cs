/*
 * Steers an agent away from another agent's predicted position while that agent is within
 * FleeRadius, and returns zero otherwise. The optional gizmo draws the radius around the target
 * agent.
 */
using UnityEngine;

namespace Steer2D
{
    public class Evade : SteeringBehaviour
    {
        public SteeringAgent TargetAgent;
        public float FleeRadius = 1f;

        //Display the wanded radius gizmo
        public bool DrawGizmos = false;
        
        public override Vector2 GetVelocity()
        {
            float dist=Vector3.Distance(transform.position, TargetAgent.transform.position);
            if(dist<FleeRadius)
            {
                //Target is too close so flee
                float T = dist/TargetAgent.MaxVelocity;
                Vector2 FuturePosition=(Vector2)TargetAgent.transform.position+TargetAgent.CurrentVelocity*T;                
                // The seek steering toward that future point, a full-speed desired velocity minus
                // the current velocity, is negated so the agent is pushed away from it.
                return -(((FuturePosition-(Vector2)transform.position).normalized*agent.MaxVelocity)-agent.CurrentVelocity);
            }
            
            return Vector2.zero;
        }
        
        void OnDrawGizmos()
        {
            if(DrawGizmos)
            {
                //Draw the flee radius
                Gizmos.color=Color.blue;
                Gizmos.DrawWireSphere(TargetAgent.transform.position, FleeRadius);   
            }
        }
    }
}
