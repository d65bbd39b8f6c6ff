/*
 * Unloads the clips of AudioSources queued by SoundResourceManager.Pause, one at a time and only
 * once nothing still needs them. Update starts the UnloadClips coroutine whenever the queue has
 * entries and no coroutine is running. It stops the coroutine and clears unloadRunning once the
 * queue is empty or the system is switched off. Each pass of the coroutine either drops a
 * destroyed entry or tries to unload one clip, then waits about thirty frames. A clip is kept
 * while its source is still playing, or while a source in sourcesPlayingNow holds the same clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundUnloadManager : MonoBehaviour
{
    /// <summary>
    /// Queue of sources whose clips are waiting to be unloaded; it can hold destroyed entries and
    /// the same source more than once.
    /// </summary>
    public List<AudioSource> sourcesToUnloadClips;
    public List<AudioSource> sourcesPlayingNow;
    /// <summary>
    /// Keeps Update from starting a second coroutine; it is set inside the loop and cleared only by
    /// Update.
    /// </summary>
    public bool unloadRunning = false;
    public int clipsToUnload;
    public bool systemOn = true;


    void Start()
    {
        sourcesToUnloadClips = new List<AudioSource>();

        if (systemOn == true)
        {
            // Started by name, so Update can stop it by the same name.
            StartCoroutine("UnloadClips");
        }
    }

    void Update()
    {
        if (systemOn == true && sourcesToUnloadClips.Count > 0 && unloadRunning == false)
        {
            StartCoroutine("UnloadClips");
        }

        else if (sourcesToUnloadClips.Count == 0 && unloadRunning == true || systemOn == false)
        {
            StopCoroutine("UnloadClips"); // to make sure that we don't have more than one coroutine running at the same time
            unloadRunning = false;
        }
    }

    IEnumerator UnloadClips()
    {
      while (sourcesToUnloadClips.Count > 0)
      {
        unloadRunning = true;

        if (sourcesToUnloadClips[0] != null)
        {

          if (sourcesPlayingNow.Count > 0)
          {
            CheckAgainstPlayingSources();
          }

          else // if no-one is playing, we're safe clear to remove what we have in the first instance in the list...
          {
            CheckFirstSourceInList();
          }
        }

        else
        {
          // Entries whose source was destroyed compare equal to null and are dropped without
          // unloading anything.
          sourcesToUnloadClips.Remove(sourcesToUnloadClips[0]);
        }

        // Waits thirty times the current frame time; at 60 frames per second that is about half a
        // second between passes.
        yield return new WaitForSeconds(Time.deltaTime * 30f);
      }
    }


    void CheckAgainstPlayingSources()
    {
        bool sameClipFound = false;

        // Skips destroyed entries, which the coroutine drops once they reach the head of the queue,
        // and stops at the first queued source that is neither listed in sourcesPlayingNow nor
        // playing, so at most one clip is handled per pass.
        for (int i = 0; i < sourcesToUnloadClips.Count; i++)
        {
            if (sourcesToUnloadClips[i] != null && sourcesPlayingNow.Contains(sourcesToUnloadClips[i]) == false && !sourcesToUnloadClips[i].isPlaying)  // checks to see if any of the sources set to have their clips unloaded are currently active, but only in the next line in case the object isn't playing...
            {
                for (int j = 0; j < sourcesPlayingNow.Count; j++)
                {
                    if (sourcesPlayingNow[j] != null && sourcesPlayingNow[j].clip == sourcesToUnloadClips[i].clip)  // ...whether or not they happen to share a clip
                    {
                        sameClipFound = true;
                        break;
                    }
                }

                if (sameClipFound == false) // if we are sure we aren't playing other emitters that share the same clip
                {
                    UnloadClipAtIndex(i); // remove the clip of the source that is no longer playing, and isn't sharing its clip with other sources that are playing
                }

                break; // we don't need to check against the rest of the list, since we take one at a time and rest for a frame
            }

        }
    }


    void CheckFirstSourceInList()
    {
        // If the first queued source is still playing, nothing changes this pass and the source is
        // checked again on the next one.
        if (!sourcesToUnloadClips[0].isPlaying)
        {
            bool sameClipFound = false;

            foreach (AudioSource source in sourcesPlayingNow)
            {
                if (source != null && source.clip == sourcesToUnloadClips[0].clip) // check to see if we've by any chance already finished unloading the other sources playing this fellow's... oh just read it.
                {
                    sameClipFound = true;
                    break;
                }
            }

            if (sameClipFound == false)
            {
                UnloadClipAtIndex(0); // remove the clip of the source that is no longer playing, and isn't sharing its clip with other sources that are playing
            }
        }

        else // otherwise we pause for a moment to wait for the others to end...
        {
        }
    }


    void UnloadClipAtIndex(int i)
    {
        Resources.UnloadAsset(sourcesToUnloadClips[i].clip);
        sourcesToUnloadClips[i].clip = null;
        // Remove by value drops the first entry equal to this source, which is index i unless the
        // same source was also queued earlier.
        sourcesToUnloadClips.Remove(sourcesToUnloadClips[i]); // remove that a.s.'s reference from this list, since we've unloaded the thing now
    }


    /// <summary>
    /// Unloads the clips of every remaining source in both lists and then drops the lists, so
    /// queued clips are freed even if the coroutine never reached them.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < sourcesToUnloadClips.Count; i++)
        {
            if (sourcesToUnloadClips[i] != null)
            {
                Resources.UnloadAsset(sourcesToUnloadClips[i].clip);
            }

            sourcesToUnloadClips[i] = null;
        }

        for (int i = 0; i < sourcesPlayingNow.Count; i++)
        {
            if (sourcesPlayingNow[i] != null)
            {
                Resources.UnloadAsset(sourcesPlayingNow[i].clip);
            }

            sourcesPlayingNow[i] = null;
        }

        sourcesToUnloadClips = null;
        sourcesPlayingNow = null;
    }

}
