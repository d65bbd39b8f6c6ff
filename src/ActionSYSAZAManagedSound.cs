/*
 * An Adventure Creator action that sends a named message such as Play or FadeAndStop to one
 * ManagedSound, a listed set, or every ManagedSound in the scene, optionally with a float or
 * string argument. The first Run activates each target's GameObject, sends the message and sets
 * isRunning. When willWait is set, later calls poll each sound's AudioSource until playback
 * reaches the clip's end or drops back to zero. Without willWait, the action ends on the second
 * call. lastSamples carries the previous playback position between polls for that drop-back test.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZAManagedSound : Action
{
    public enum MessageToSend { Play, PlayAndFade, FadeAndStop, Pause, FadeAndPause, UnPause, PlayDelayed, PlayAtIndex, PlayByClipName };
    public MessageToSend messageToSend;

    public bool isMultiple;
    public bool isAll;
    public ManagedSound managedSound;
    public ManagedSound[] managedSounds;
    public bool sendValue;
    public bool sendStringValue;

    public float customValue;
    public int customIntValue;
    public string customStringValue = string.Empty;
    /// <summary>
    /// Holds the playback position from the previous poll: the summed timeSamples in multiple mode,
    /// or the single source's timeSamples otherwise.
    /// </summary>
    private float lastSamples = 0f;

    public ActionSYSAZAManagedSound() { isDisplayed = true; title = "SYSAZA: Managed Sound"; }

    public override float Run()
    {
        // This is rebuilt on every call, but it is only used on the first pass, where the name
        // gets filled in.
        string setMessageToSend = string.Empty;

        if (!isRunning)
        {
            // Multiple-with-all is the only mode that needs no assigned target. Single mode with
            // no managedSound stops here even if managedSounds is filled.
            if (managedSound == null && !(isMultiple && isAll))
            {
                if (!isMultiple || managedSounds == null || (managedSounds != null && managedSounds.Length == 0))
                {
                    Debug.LogWarning("SYSAZA Managed Sound had no managed sounds");
                    return 0f;
                }
            }

            // Maps each enum member to the method name of the same spelling for SendMessage. An
            // enum member with no branch here would leave the name empty.
            if (messageToSend == MessageToSend.FadeAndPause)
            {
                setMessageToSend = "FadeAndPause";
            }
            else if (messageToSend == MessageToSend.FadeAndStop)
            {
                setMessageToSend = "FadeAndStop";
            }
            else if (messageToSend == MessageToSend.Pause)
            {
                setMessageToSend = "Pause";
            }
            else if (messageToSend == MessageToSend.Play)
            {
                setMessageToSend = "Play";
            }
            else if (messageToSend == MessageToSend.PlayDelayed)
            {
                setMessageToSend = "PlayDelayed";
            }
            else if (messageToSend == MessageToSend.PlayAndFade)
            {
                setMessageToSend = "PlayAndFade";
            }
            else if (messageToSend == MessageToSend.UnPause)
            {
                setMessageToSend = "UnPause";
            }
            else if (messageToSend == MessageToSend.PlayAtIndex)
            {
                setMessageToSend = "PlayAtIndex";
            }
            else if (messageToSend == MessageToSend.PlayByClipName)
            {
                setMessageToSend = "PlayByClipName";
            }

            if (isMultiple)
            {
                if (isAll)
                {
                    managedSounds = (ManagedSound[])Object.FindObjectsOfType(typeof(ManagedSound));
                    for (int i = 0; i < managedSounds.Length; i++)
                    {
                        // The GameObject is activated before the message is sent, so a disabled
                        // sound object is switched on first.
                        managedSounds[i].gameObject.SetActive(true);

                        // sendValue wins over sendStringValue when both are set. SendMessage
                        // without options requires a receiver, so a target lacking the named
                        // method logs an error.
                        if (sendValue)
                        {
                            managedSounds[i].SendMessage(setMessageToSend, customValue);
                        }
                        else if (sendStringValue)
                        {
                            managedSounds[i].SendMessage(setMessageToSend, customStringValue);
                        }
                        else
                        {
                            managedSounds[i].SendMessage(setMessageToSend);
                        }
                    }
                }
                else if (managedSounds != null)
                {
                    for (int i = 0; i < managedSounds.Length; i++)
                    {
                        managedSounds[i].gameObject.SetActive(true);

                        if (sendValue)
                        {
                            managedSounds[i].SendMessage(setMessageToSend, customValue);
                        }
                        else if (sendStringValue)
                        {
                            managedSounds[i].SendMessage(setMessageToSend, customStringValue);
                        }
                        else
                        {
                            managedSounds[i].SendMessage(setMessageToSend);
                        }
                    }
                }
            }
            else
            {
                managedSound.gameObject.SetActive(true);

                if (sendValue)
                {
                    managedSound.SendMessage(setMessageToSend, customValue);
                }
                else if (sendStringValue)
                {
                    managedSound.SendMessage(setMessageToSend, customStringValue);
                }
                else
                {
                    managedSound.SendMessage(setMessageToSend);
                }
            }

            // The position is reset here so the first poll cannot mistake a stale value for a
            // finished sound.
            lastSamples = 0f;
            isRunning = true;

            return defaultPauseTime;
        }
        else if (isRunning)
        {
            if (willWait)
            {
                if (isMultiple)
                {

                    bool allDone = true;
                    float samples = 0f;
                    // A null array is treated as empty, which leaves allDone true and ends the
                    // wait at once.
                    foreach (ManagedSound m in managedSounds ?? new ManagedSound[0])
                    {
                        // A sound counts as still playing while its clip is missing or its
                        // position is short of the clip's sample count.
                        if (m.source.clip == null || m.source.timeSamples < m.source.clip.samples)
                        {
                            allDone = false;
                        }
                        samples += m.source.timeSamples;
                    }
                    // Example: if the sum was 44100 on the last poll and is 0 now, every source
                    // has stopped or restarted, so the wait ends. The lastSamples > 1 guard stops
                    // a sum that has stayed at 0 since the first poll from ending the wait.
                    if (allDone || (lastSamples > 1 && samples == 0))
                    {
                        isRunning = false;
                        return 0f;
                    }
                    lastSamples = samples;
                }
                else
                {
                    // This is the single-sound form of the same test: the end of the clip is
                    // reached, or the position fell back to 0 after having moved.
                    if (managedSound.source.timeSamples >= managedSound.source.clip.samples || (lastSamples > 1 && managedSound.source.timeSamples == 0))
                    {
                        isRunning = false;
                        return 0f;
                    }
                    lastSamples = managedSound.source.timeSamples;
                }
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

    /// <summary>
    /// Nulls each array entry and both target fields, so the action keeps no references to scene
    /// objects. The loop reads managedSounds.Length, so the array must be non-null here.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < managedSounds.Length; i++)
        {
            managedSounds[i] = null;
        }

        managedSound = null;
        managedSounds = null;

    }

}
