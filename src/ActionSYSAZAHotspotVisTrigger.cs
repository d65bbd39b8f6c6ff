/*
 * An Adventure Creator action that waits until a hotspot's collider reaches a chosen visibility
 * against the main camera, then optionally runs or kills an ActionList. The first Run checks that
 * RUN and KILL have an ActionList and caches the hotspot's transform. Every call, the first
 * included, tests visibility with IsColliderVisible and returns defaultPauseTime until the result
 * matches visMode. CONTINUE simply ends the action once the condition is met.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZAHotspotVisTrigger : Action
{
    public VisMode visMode;
    public Hotspot hotspot;
    Transform hotspotTransform;
    public ControlMode controlMode;
    public ActionList actionList;
    int specialLayer = -1;

    public enum ControlMode
    {
        CONTINUE,
        RUN,
        KILL
    };

    public enum VisMode
    {
        FULLY_IN_VIEW,
        FULLY_OUT_OF_VIEW,
        PARTIAL_VIEW
    };

    public ActionSYSAZAHotspotVisTrigger() { isDisplayed = true; title = "SYSAZA: Hotspot Vis"; }

    public override float Run()
    {
        if (!isRunning)
        {
            if (hotspot == null)
            {
                Debug.LogWarning("SYSAZA Hotspot Vis Trigger action had no trigger");
                return 0f;
            }
            // An ActionList is only required for RUN and KILL; CONTINUE works without one.
            if (actionList == null)
            {
                if (controlMode == ControlMode.RUN)
                {
                    Debug.LogWarning("SYSAZA Hotspot Vis Trigger action had no ActionList to RUN");
                    return 0f;
                }
                else if (controlMode == ControlMode.KILL)
                {
                    Debug.LogWarning("SYSAZA Hotspot Vis Trigger action had no ActionList to KILL");
                    return 0f;
                }
            }

            hotspotTransform = hotspot.transform;
            specialLayer = LayerMask.NameToLayer("Special");

            isRunning = true;
        }

        if (isRunning)
        {
            // The collider is fetched again on every poll, so the hotspot needs a Collider on the
            // same GameObject.
            int result = IsColliderVisible(hotspotTransform.GetComponent<Collider>());
            // The results map to the modes as follows: 1 means fully in view, -1 means fully out
            // of view, and 0 means partly in view. Any other pairing keeps the action waiting.
            if ((visMode == VisMode.FULLY_IN_VIEW && result == 1) || (visMode == VisMode.FULLY_OUT_OF_VIEW && result == -1) || (visMode == VisMode.PARTIAL_VIEW && result == 0))
            {
                if (controlMode == ControlMode.RUN)
                {
                    actionList.Interact();
                }
                else if (controlMode == ControlMode.KILL)
                {
                    actionList.Kill();
                }


                isRunning = false;
                return 0f;
            }
        }

        return defaultPauseTime;
    }

    /// <summary>
    /// Classifies the collider's world-space bounding box against the six frustum planes of
    /// Camera.main. It tests nine points, the eight box corners plus the centre, and returns 1 if
    /// all nine are inside, -1 if none are, and 0 otherwise.
    /// </summary>
    int IsColliderVisible(Collider c)
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        Vector3 min = c.bounds.min;
        Vector3 max = c.bounds.max;
        Vector3[] corners = {
            new Vector3 (min.x, min.y, min.z),
            new Vector3 (min.x, min.y, max.z),
            new Vector3 (min.x, max.y, min.z),
            new Vector3 (min.x, max.y, max.z),
            new Vector3 (max.x, max.y, max.z),
            new Vector3 (max.x, max.y, min.z),
            new Vector3 (max.x, min.y, max.z),
            new Vector3 (max.x, min.y, min.z),
            c.bounds.center
        };
        int numInView = 0;
        for (int cornerIndex = 0; cornerIndex < corners.Length; cornerIndex++)
        {
            int corner = 0;
            for (int planeIndex = 0; planeIndex < planes.Length; planeIndex++)
            {
                // A point counts as inside only if it is strictly on the positive side of every
                // plane. The first plane it fails ends the checks for that point.
                if (planes[planeIndex].GetDistanceToPoint(corners[cornerIndex]) <= 0)
                {
                    break;
                }
                corner += 1;
                // corner reaches 6 only after all six planes pass, so each point adds at most one
                // to numInView.
                if (corner == 6)
                {
                    numInView += 1;
                }
            }
        }

        // Example: a box with four corners and its centre on screen gives numInView 5. That is
        // neither 0 nor 9, so the result is 0, meaning partly in view.
        if (numInView == 0)
        {
            return -1;
        }
        else if (numInView == corners.Length)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
