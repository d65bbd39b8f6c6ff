/*
 * Keeps a reference count for each audio clip name. AddClip raises the count and returns it.
 * RemoveClip lowers it and drops the entry when the last reference goes.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AudioClipAssetData
{
    public static Dictionary<string, int> audioClipAssetDict = new Dictionary<string, int>();

    public static int AddClip(string clipName)
    {
        if (audioClipAssetDict.ContainsKey(clipName))
        { 
            audioClipAssetDict[clipName]++;
        }
        else
        {
            audioClipAssetDict.Add(clipName, 1);   
        }

        return audioClipAssetDict[clipName];
    }

    public static int RemoveClip(string clipName)
    {
        if (audioClipAssetDict.ContainsKey(clipName))
        { 
            // A count of 1 is removed outright and returns 0. A name with no entry logs a warning
            // and returns -1.
            if (audioClipAssetDict[clipName] > 1)
            {
                audioClipAssetDict[clipName]--;
                return audioClipAssetDict[clipName];
            }
            else
            {
                audioClipAssetDict.Remove(clipName);
                return 0;
            }
        }
        else
        {
            Debug.LogWarning("Tried to remove " + clipName + " but it doesn't exist");
        }

        return -1;
    }

}
