/*
 * Returns the negated seek steering for TargetPoint while the agent is inside FleeRadius, and zero
 * otherwise. For example, with the agent at (1,0), the target at the origin, FleeRadius 2,
 * MaxVelocity 3 and no current velocity, the seek velocity (-3,0) becomes (3,0), pointing away
 * from the target.
 */
using UnityEngine;

namespace Steer2D
{
    public class Flee : SteeringBehaviour
    {
     	public Vector2 TargetPoint = Vector2.zero;
        public float FleeRadius = 1f;

        //Display the wanded radius gizmo
        public bool DrawGizmos = false;
        
        public override Vector2 GetVelocity()
        {
            float dist=Vector3.Distance(transform.position, TargetPoint);
            if(dist<FleeRadius)
            {
                //Target is too close so flee
                return -(((TargetPoint-(Vector2)transform.position).normalized*agent.MaxVelocity)-agent.CurrentVelocity);
            }
            
            return Vector2.zero;
        }
        
        void OnDrawGizmos()
        {
            if(DrawGizmos)
            {
                //Draw the flee radius
                Gizmos.color=Color.blue;
                Gizmos.DrawWireSphere(TargetPoint, FleeRadius);   
            }
        }
    }
}
