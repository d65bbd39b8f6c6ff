using UnityEngine;

namespace ThatDragonCancer
{
public class BoatAgent : MonoBehaviour
{
    private Transform myTransform;
    private NavMeshAgent myAgent;

    private bool hasSetDestination = false;
    private bool shouldRotateInPlace = false;

    // Use this for initialization
    void Start()
    {
        myTransform = transform;
        myAgent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        if (hasSetDestination && !myAgent.pathPending)
        {
            // We check if we need to rotate before we move.
            // We calculate the angle between forward and the direction to the next point of the path.
            // If the dot product of the two is below 0.7 then we want to rotate before we move.
            Vector3 dirToNext = (myAgent.nextPosition - myTransform.position).normalized;
    
            if (Vector3.Dot(dirToNext, myTransform.forward) < 0.7f)
            {
                // Only rotate if we haven't already.
                if (!shouldRotateInPlace)
                {
                    myAgent.updatePosition = false;
                    myAgent.updateRotation = true;

                    shouldRotateInPlace = true;
                }
            }
            else
            {
                // When we've finished our rotation we want to move again.
                myAgent.updatePosition = true;
                myAgent.updateRotation = true;

                shouldRotateInPlace = false;
                hasSetDestination = false;
            }
        }
    }

    // Setting our destination on a Hit() callback.
    public void Hit(GameObject sender)
    {
        if (sender.GetComponent<Hotspot>())
        {
            myAgent.SetDestination(sender.transform.position);
            hasSetDestination = true;
        }
    }
}

}
