/*
 * An Adventure Creator action that sends a named lighting message such as FadeIn or BlendLightmaps
 * to one SceneLighting, a listed set, or every SceneLighting in the scene, optionally with one
 * argument. The first Run resolves the message name, sends it and sets isRunning. On later calls
 * it keeps returning defaultPauseTime while willWait is set, and otherwise it ends on the second
 * call. The argument's type depends on the message: SetSceneLightingStart receives customIntValue,
 * and every other message receives customValue.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZASceneLighting : Action
{
    public enum MessageToSend { SetLightMapLerp, FadeIn, FadeOut, FlickerOn, FlickerOff, BlendLightmaps, TurnOnDim, SetSceneLightingStart, UpdateSkinnedMeshColor };
    public MessageToSend messageToSend;

    public bool isMultiple;
    public bool isAll;
    public SceneLighting sceneLighting;
    public SceneLighting[] sceneLightings;
    public bool sendValue;

    public float customValue;
    public int customIntValue;
    private float lastSamples = 0f;

    public ActionSYSAZASceneLighting() { isDisplayed = true; title = "SYSAZA: Scene Lighting"; }

    public override float Run()
    {
        string setMessageToSend = string.Empty;
        // Boxing to object lets one SendMessage call carry either an int or a float. For example,
        // SetSceneLightingStart with customIntValue 2 sends the int 2, while FadeIn sends
        // customValue as a float.
        object value = (messageToSend == MessageToSend.SetSceneLightingStart) ? (object)customIntValue : customValue;

        if (!isRunning)
        {
            // As with the other multi-target actions here, multiple-with-all is the only mode that
            // needs no assigned target.
            if (sceneLighting == null && !(isMultiple && isAll))
            {
                if (!isMultiple || sceneLightings == null || (sceneLightings != null && sceneLightings.Length == 0))
                {
                    Debug.LogWarning("SYSAZA Scene Lighting had no scene lighting setups");
                    return 0f;
                }
            }

            // Maps each enum member to the receiver method of the same spelling. An enum member
            // with no branch here would leave the name empty.
            if (messageToSend == MessageToSend.SetLightMapLerp)
            {
                setMessageToSend = "SetLightMapLerp";
            }
            else if (messageToSend == MessageToSend.SetSceneLightingStart)
            {
                setMessageToSend = "SetSceneLightingStart";
            }
            else if (messageToSend == MessageToSend.FadeIn)
            {
                setMessageToSend = "FadeIn";
            }
            else if (messageToSend == MessageToSend.FadeOut)
            {
                setMessageToSend = "FadeOut";
            }
            else if (messageToSend == MessageToSend.FlickerOn)
            {
                setMessageToSend = "FlickerOn";
            }
            else if (messageToSend == MessageToSend.FlickerOff)
            {
                setMessageToSend = "FlickerOff";
            }
            else if (messageToSend == MessageToSend.TurnOnDim)
            {
                setMessageToSend = "TurnOnDim";
            }
            else if (messageToSend == MessageToSend.BlendLightmaps)
            {
                setMessageToSend = "BlendLightmaps";
            }
            else if (messageToSend == MessageToSend.UpdateSkinnedMeshColor)
            {
                setMessageToSend = "UpdateSkinnedMeshColor";
            }

            if (isMultiple)
            {
                if (isAll)
                {
                    // The found objects replace the serialized sceneLightings array each time this
                    // mode runs.
                    sceneLightings = (SceneLighting[])Object.FindObjectsOfType(typeof(SceneLighting));
                    for (int i = 0; i < sceneLightings.Length; i++)
                    {
                        // Without sendValue the message carries no argument. SendMessage without
                        // options requires a receiver, so a target lacking the method logs an
                        // error.
                        if (sendValue)
                        {
                            sceneLightings[i].SendMessage(setMessageToSend, value);
                        }
                        else
                        {
                            sceneLightings[i].SendMessage(setMessageToSend);
                        }
                    }
                }
                else if (sceneLightings != null)
                {
                    for (int i = 0; i < sceneLightings.Length; i++)
                    {
                        if (sendValue)
                        {
                            sceneLightings[i].SendMessage(setMessageToSend, value);
                        }
                        else
                        {
                            sceneLightings[i].SendMessage(setMessageToSend);
                        }
                    }
                }
            }
            else
            {
                if (sendValue)
                {
                    sceneLighting.SendMessage(setMessageToSend, value);
                }
                else
                {
                    sceneLighting.SendMessage(setMessageToSend);
                }
            }

            isRunning = true;

            return defaultPauseTime;
        }
        else if (isRunning)
        {
            // With willWait set, this branch returns defaultPauseTime on every call and never
            // clears isRunning.
            if (willWait)
            {
                return defaultPauseTime;
            }
            else
            {
                isRunning = false;
                return 0f;
            }
        }
        else
        {
            return defaultPauseTime;
        }
    }

}
