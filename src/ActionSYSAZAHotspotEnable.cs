/*
 * An Adventure Creator action that turns hotspots on or off by sending each one a "TurnOn" or
 * "TurnOff" message, all within one call to Run. It can target a single hotspot, a listed array,
 * or every Hotspot Unity finds in the scene. In the listed case, each entry can take its own
 * on/off value from enableds. Run first checks that a target exists, then does the switching,
 * clears isRunning and returns 0 so the action list moves on at once.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZAHotspotEnable : Action
{
    public bool isMultiple;
    public bool isAll;
    public Hotspot hotspot;
    public Hotspot[] hotspots;
    public bool enable = true;
    public bool isSetEnabledPerObject;
    /// <summary>
    /// Per-hotspot on/off values, read by index alongside hotspots when isSetEnabledPerObject is
    /// set. enableds[i] decides hotspots[i], so this array needs at least as many entries as
    /// hotspots.
    /// </summary>
    public bool[] enableds;

    public ActionSYSAZAHotspotEnable() { isDisplayed = true; title = "SYSAZA: Hotspot Enable"; }

    public override float Run()
    {
        if (!isRunning)
        {
            // The target check is skipped when isAll is set, because the targets are then looked
            // up from the scene instead of taken from the fields.
            if (!isAll)
            {
                if (hotspot == null)
                {
                    if (hotspots == null || (hotspots != null && hotspots.Length == 0))
                    {
                        Debug.LogWarning("SYSAZA Hotspot Set Marker action had no hotspot");
                        return 0f;
                    }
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
                    // This overwrites the hotspots field with the found objects, so the array
                    // assigned in the inspector is replaced each time the all mode runs.
                    hotspots = (Hotspot[])Object.FindObjectsOfType(typeof(Hotspot));
                    int i = 0;
                    while (i < hotspots.Length)
                    {
                        if (hotspots[i] != null)
                        {
                            if (enable)
                            {
                                // DontRequireReceiver means a hotspot with no TurnOn or TurnOff
                                // handler is passed over without an error.
                                hotspots[i].SendMessage("TurnOn", SendMessageOptions.DontRequireReceiver);
                            }
                            else
                            {
                                hotspots[i].SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
                            }
                        }

                        i++;
                    }

                    // The logged count is the length of the found array, null entries included.
                    Debug.Log((enable ? "Enabled " : "Disabled ") + hotspots.Length + " hotspots");
                }
                else if (hotspots != null)
                {
                    int i = 0;
                    while (i < hotspots.Length)
                    {
                        if (hotspots[i] != null)
                        {
                            // Per-object values take precedence over the shared enable flag
                            // whenever isSetEnabledPerObject is true.
                            if (isSetEnabledPerObject)
                            {
                                if (enableds[i])
                                {
                                    hotspots[i].SendMessage("TurnOn", SendMessageOptions.DontRequireReceiver);
                                }
                                else
                                {
                                    hotspots[i].SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
                                }
                            }
                            else
                            {
                                if (enable)
                                {
                                    hotspots[i].SendMessage("TurnOn", SendMessageOptions.DontRequireReceiver);
                                }
                                else
                                {
                                    hotspots[i].SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
                                }
                            }
                        }
                        i++;
                    }
                }
            }
            else if (hotspot != null)
            {
                if (enable)
                {
                    hotspot.SendMessage("TurnOn", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    hotspot.SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
                }
            }

            // Clearing isRunning before returning 0 leaves the action ready to run again from its
            // checks the next time it is reached.
            isRunning = false;

            return 0f;
        }
        else
        {
            return defaultPauseTime;
        }
    }
}
