/*
 * An Adventure Creator action that locks or unlocks hotspots through a HotspotLock component,
 * adding one to any hotspot that lacks it. It can target a single hotspot, a listed array, or
 * every Hotspot in the scene. Each target goes through SetLockAndAddIfNeeded, and Run returns 0 in
 * the same call.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZAHotspotSetLock : Action
{
    public bool isMultiple;
    public bool isAll;
    public bool hasExceptions;
    public Hotspot hotspot;
    public Hotspot[] hotspots;
    public bool isLocked;

    public ActionSYSAZAHotspotSetLock() { isDisplayed = true; title = "SYSAZA: Hotspot Set Lock"; }

    public override float Run()
    {
        if (!isRunning)
        {
            // Multiple-with-all is the only mode that needs no assigned target. Any other mode
            // with no hotspot and an empty or null hotspots array warns and ends here.
            if (hotspot == null && !(isMultiple && isAll))
            {
                if (hotspots == null || (hotspots != null && hotspots.Length == 0))
                {
                    Debug.LogWarning("SYSAZA Hotspot Set Lock action had no hotspot");
                    return 0f;
                }
            }
            isRunning = true;
        }

        if (isRunning)
        {


            if (isMultiple)
            {
                if (isAll)
                {
                    // The found objects replace the serialized hotspots array each time this mode
                    // runs.
                    hotspots = (Hotspot[])Object.FindObjectsOfType(typeof(Hotspot));
                    for (int i = 0; i < hotspots.Length; i++)
                    {
                        Hotspot currentHotspot = hotspots[i];
                        // Null entries are skipped here and in the listed case below, so gaps in
                        // the arrays are allowed.
                        if (currentHotspot != null)
                        {
                            SetLockAndAddIfNeeded(currentHotspot);
                        }
                    }
                }
                else if (hotspots != null)
                {
                    for (int i = 0; i < hotspots.Length; i++)
                    {
                        Hotspot currentHotspot = hotspots[i];
                        if (currentHotspot != null)
                        {
                            SetLockAndAddIfNeeded(currentHotspot);
                        }
                    }
                }
            }
            else
            {

                if (hotspot != null)
                {
                    SetLockAndAddIfNeeded(hotspot);
                }

            }

            isRunning = false;

            Debug.Log("Set Hotspot: " + hotspot + " locked to: " + isLocked);

            return 0f;
        }
        else
        {
            return defaultPauseTime;
        }
    }

    /// <summary>
    /// Fetches the HotspotLock on the hotspot's GameObject, creating it if absent, then calls Lock
    /// or Unlock according to isLocked. Later runs reuse the component added the first time.
    /// </summary>
    private void SetLockAndAddIfNeeded(Hotspot currentHotspot)
    {
        HotspotLock hotspotLock = currentHotspot.GetComponent<HotspotLock>();
        if (hotspotLock == null)
        {
            hotspotLock = currentHotspot.gameObject.AddComponent<HotspotLock>();
        }
        if (isLocked)
        {
            hotspotLock.Lock();
        }
        else
        {
            hotspotLock.Unlock();
        }
    }
}
