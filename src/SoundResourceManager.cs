/*
 * Keeps an emitter's sound clips out of memory while the listener is far away. Awake and Start
 * choose one of two modes. In one, a SoundPropagation component owns a set of AudioSources and its
 * listener distance is watched; in the other, the object's own AudioSource is used and the main
 * camera's movement is watched. On the first Update every clip is unloaded and the sources are
 * disabled. After that, each distance change runs CheckDistance, which disables sources and queues
 * them on the shared SoundUnloadManager at or beyond the cutoff, and enables them again once the
 * distance falls back below it.
 */
using UnityEngine;

public class SoundResourceManager : MonoBehaviour
{
    private Transform player;
    private AudioSource source;
    /// <summary>
    /// Replaced in Awake or Start by 1.3 times the relevant maxDistance, and stays 50 otherwise; a
    /// maxDistance of 40 gives a cutoff of 52.
    /// </summary>
    private float cutoffDistance = 50; // at or beyond this distance, we stop using resources
    private float distanceToPlayer;
    public bool cleanupAtStart = true;
    private SoundUnloadManager unloadManager;
    private Vector3 tempPlayerPosition;
    private SoundPropagation soundPropagation;
    private SoundPath soundPath;
    /// <summary>
    /// Last distance read in CheckDistance; Update compares SoundPropagation's listDis against it
    /// to decide whether another check is needed.
    /// </summary>
    private float listDis = 0f;


    void Awake()
    {

        // Requires a scene object named UnloadManager with a SoundUnloadManager; Pause hands its
        // stopped sources to that object's queue.
        unloadManager = GameObject.Find("UnloadManager").GetComponent<SoundUnloadManager>();
        soundPropagation = gameObject.GetComponent<SoundPropagation>();

        // Only an enabled component without SoundPropagation reads its own AudioSource here; with
        // SoundPropagation the cutoff is set in Start instead.
        if (enabled && soundPropagation == null)
        {
            source = gameObject.GetComponent<AudioSource>();
            cutoffDistance = source.maxDistance * 1.3f;
        }
    }

    void Start()
    {
        if (soundPropagation == null)
        {
            // Only the single-source mode tracks the camera; with SoundPropagation the player
            // stays null and Update reacts to changes of listDis instead.
            player = Camera.main.transform;
        }

        else
        {
          cutoffDistance = soundPropagation.maxDistance * 1.3f;
        }
    }


    void Update()
    {
        // Runs once, on the first frame, so every clip starts unloaded; sources within the cutoff
        // are enabled again by later distance checks.
        if (cleanupAtStart == true)
        {
            StartPause();
            cleanupAtStart = false;
        }

        if (soundPropagation != null && soundPropagation.listDis != listDis)
        {
            CheckDistance();
        }

        else if (player != null && player.position != tempPlayerPosition)
        {
            CheckDistance();
            // Stored after the check, so a camera that stays still triggers no further checks.
            tempPlayerPosition = player.position;
        }


    }


    void CheckDistance()
    {
        // Switching happens only while the unload system is on. In the SoundPropagation case the
        // first source's enabled flag stands for the whole set, so Pause and Play each fire once
        // per crossing of the cutoff rather than on every check.
        if (unloadManager != null && unloadManager.systemOn == true)
        {
            float distance = (soundPropagation != null) ? soundPropagation.listDis : Vector3.Distance(player.position, transform.position);
            AudioSource first = (soundPropagation != null) ? soundPropagation.sources[0] : source;

            if (distance >= cutoffDistance && first.enabled == true)
            {
                Pause();
            }

            else if (distance < cutoffDistance && first.enabled == false)
            {
                Play();
            }
        }

        if (soundPropagation != null && soundPropagation.enabled == true)
        {
            listDis = soundPropagation.actDist;
        }

        else
        {
            listDis = Vector3.Distance(Camera.main.transform.position, transform.position);
        }
    }


    void StartPause() // to be executed at first encounter, or generally if the object should be disabled at the start
    {
        if (soundPropagation != null)
        {
            foreach (AudioSource s in soundPropagation.sources)
            {
                if (s.clip != null)
                {
                    Resources.UnloadAsset(s.clip);
                    s.clip = null;
                }

                s.enabled = false;
            }
        }

        else
        {
            if (source.clip != null)
            {
                Resources.UnloadAsset(source.clip);
                source.clip = null;
            }
            source.enabled = false;
        }
    }

    void Pause()
    {
        if (soundPropagation != null)
        {
            foreach (AudioSource s in soundPropagation.sources)
            {
                s.Stop();
                unloadManager.sourcesToUnloadClips.Add(s); // passes on the reference to be unloaded, which will happen whenever possible after all sources have finished playing
                s.enabled = false;
            }
        }

        else
        {
            source.Stop();
            unloadManager.sourcesToUnloadClips.Add(source); // passes on the reference to be unloaded, which will happen whenever possible after all sources have finished playing
            source.enabled = false;
        }
    }


    /// <summary>
    /// Only enables the sources again; no clip is loaded here.
    /// </summary>
    void Play()
    {
        if (soundPropagation != null)
        {
            foreach (AudioSource s in soundPropagation.sources)
            {
                s.enabled = true;
            }
        }

        else
        {
            source.enabled = true;
        }
    }


    /// <summary>
    /// Unloads whatever clips are still assigned, both on the SoundPropagation sources and on the
    /// object's own source, so they do not stay in memory after the object is gone.
    /// </summary>
    void OnDestroy()
    {
        if (soundPropagation != null)
        {
            for (int i = 0; i < soundPropagation.sources.Count; i++)
            {
                AudioSource s = soundPropagation.sources[i];

                if (s.clip != null)
                {
                    Resources.UnloadAsset(s.clip);
                    s.clip = null;
                }

                s = null;
            }
        }

        if (source != null && source.clip != null)
        {
            Resources.UnloadAsset(source.clip);
            source.clip = null;
        }

        source = null;
    }

}
