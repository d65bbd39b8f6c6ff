/*
 * An Adventure Creator action that points a hotspot's walkToMarker at a chosen Marker. If either
 * field is unassigned, it logs a warning and ends without changing anything.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZAHotspotSetMarker : Action
{
    public Hotspot hotspot;
    public Marker marker;

    public ActionSYSAZAHotspotSetMarker() { isDisplayed = true; title = "SYSAZA: Hotspot Set Marker"; }

    public override float Run()
    {
        if (!isRunning)
        {
            if (hotspot == null)
            {
                Debug.LogWarning("SYSAZA Hotspot Set Marker action had no hotspot");
                return 0f;
            }
            if (marker == null)
            {
                Debug.LogWarning("SYSAZA Hotspot Set Marker action had no marker");
                return 0f;
            }
            isRunning = true;
        }

        if (isRunning)
        {

            // The assignment happens in the same call that passed both checks, and the action
            // returns 0 right after.
            hotspot.walkToMarker = marker;

            isRunning = false;

            Debug.Log("Set Hotspot: " + hotspot + "marker to: " + marker);

            return 0f;
        }
        else
        {
            return defaultPauseTime;
        }
    }
}
