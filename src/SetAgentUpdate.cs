/*
 * Applies the two inspector flags to the NavMeshAgent's updatePosition and updateRotation at
 * start. After that, each frame rewrites a flag only when it differs from the value last applied.
 */
using UnityEngine;

public class SetAgentUpdate : MonoBehaviour
{
    private UnityEngine.NavMeshAgent agent;
    public bool shouldUpdatePosition = true;
    public bool shouldUpdateRotation = true;

    /// <summary>
    /// These hold the last values written to the agent, and Update compares against them to spot a
    /// change.
    /// </summary>
    private bool lastShouldUpdatePos = true;
    private bool lastShouldUpdateRot = true;

    void Start()
    {

        agent = GetComponent<UnityEngine.NavMeshAgent>();
        agent.updatePosition = shouldUpdatePosition;
        agent.updateRotation = shouldUpdateRotation;

        lastShouldUpdatePos = shouldUpdatePosition;
        lastShouldUpdateRot = shouldUpdateRotation;
    }

    void Update()
    {

        if (shouldUpdatePosition != lastShouldUpdatePos)
        {
            agent.updatePosition = shouldUpdatePosition;
            lastShouldUpdatePos = shouldUpdatePosition;
        }

        if (shouldUpdateRotation != lastShouldUpdateRot)
        {
            agent.updateRotation = shouldUpdateRotation;
            lastShouldUpdateRot = shouldUpdateRotation;
        }
    }
}
