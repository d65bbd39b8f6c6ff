/*
 * Moves an audio emitter along the NavMesh toward the listener when walls block the direct line
 * from the sound's origin, and back toward the origin otherwise, so the sound seems to come around
 * corners. Each frame, Update first follows a moving parent. PathPropagate then picks the agent's
 * next command from the occluded and sOccluded flags and the two path distances. SoundPathUpdate
 * turns pathed distance, two linecasts and the listener's facing into volume, cutoff and spread
 * targets. Coroutines fade those targets into every source, low-pass filter and VariableGain.
 * Awake must build the source and filter lists before Start reads their first entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class SoundPath : MonoBehaviour
{
    /// <summary>
    /// Cutoff of the first low-pass filter, saved in Start; each update starts from it, and
    /// disabling occlusion restores it.
    /// </summary>
    private float oLPcutoff;

    /// <summary>
    /// Recomputed by SoundPathUpdate from 1 and only ever multiplied by factors of at most 1.
    /// </summary>
    public float volume;
    private Transform listener;
    /// <summary>
    /// The sound's real position: the parent's position, unless there is no parent or it is named
    /// "Sounds", in which case it is this object's own position at Start. Every distance and the
    /// trip home are measured to it.
    /// </summary>
    private Vector3 pOrigin;
    /// <summary>
    /// Copied from the first AudioSource; it normalises the travelled distance and caps how far the
    /// agent may walk toward the listener.
    /// </summary>
    [HideInInspector]
    public float maxDistance;

    private Quaternion listRot;
    private float spread;

    /// <summary>
    /// True when something on the mask lies on the line between the listener and pOrigin.
    /// </summary>
    public bool occluded;
    /// <summary>
    /// Written only while occluded, from the line between the moved emitter and the listener;
    /// otherwise it keeps its last value.
    /// </summary>
    public bool sOccluded;
    /// <summary>
    /// NavMesh path length from the emitter back to pOrigin; it is kept unchanged when no path is
    /// found.
    /// </summary>
    public float distanceSoundTraveled;

    /// <summary>
    /// Makes the restore work in Update's disabled branch run once per disable.
    /// </summary>
    private bool reset;
    /// <summary>
    /// Together with stoppingAgent, this records the last command given to the agent, so
    /// PathPropagate does not call GoHome or StopAgent again every frame. SetListener clears both
    /// flags.
    /// </summary>
    private bool goingHome;
    private bool stoppingAgent;
    private NavMeshAgent agent;
    public bool debugThisSound;
    /// <summary>
    /// NavMesh path length from the listener to pOrigin. An emitter whose own path home is longer
    /// than this plus distanceBuffer is sent back.
    /// </summary>
    private float pathedListenerDistance;
    /// <summary>
    /// Time since the last repath; SetListener runs only after it passes 0.5 s.
    /// </summary>
    private float checkTimer;


    /// <summary>
    /// Serialized, so a list filled in the editor is kept; when it is empty, CheckSourceSetup fills
    /// it in Awake.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    public List<AudioSource> sources = new List<AudioSource>();
    private List<AudioLowPassFilter> lpFilters = new List<AudioLowPassFilter>();
    private List<VariableGain> vgs = new List<VariableGain>();

    public bool occlusionEnabled = true;
    public float lpCutoff = 22000.0f;
    /// <summary>
    /// Seconds each fade coroutine takes to reach its target.
    /// </summary>
    private float fadeTime = 0.6f;
    /// <summary>
    /// -1 lets every layer block the linecasts.
    /// </summary>
    public LayerMask mask = -1;
    /// <summary>
    /// Distance the agent stops short of the listener, and the slack allowed before a wandering
    /// emitter is sent home.
    /// </summary>
    public float distanceBuffer = 3.0f;

    void Awake()
    {
        // CheckSourceSetup keeps a serialized sources list and builds the filter and gain lists for it.
        CheckSourceSetup();
    }

    /// <summary>
    /// Gathers AudioSources from this object and its children, and adds one when none exist. It
    /// then makes sure each source's object has a low-pass filter and a VariableGain, giving one
    /// list entry per source.
    /// </summary>
    void CheckSourceSetup()
    {
        if (sources == null || sources.Count == 0)
        {
            AudioSource[] _sources = gameObject.GetComponents<AudioSource>();
            for (int i = 0; i < _sources.Length; i++)
            {
                sources.Add(_sources[i]);
            }

            // Sources on the same object all get the same filter and VariableGain from
            // GetComponent, hence the warning.
            if (_sources.Length > 1)
                Debug.Log("SoundPath on " + gameObject.name + " has found more than one AudioSource on the object. Signal Processing will not work correctly, please separate AudioSources to separate objects.");

            _sources = gameObject.GetComponentsInChildren<AudioSource>();
            for (int i = 0; i < _sources.Length; i++)
            {
                sources.Add(_sources[i]);
            }
        }

        // Ensures at least one source, so the [0] lookups in Start and Update have an element.
        if (sources == null || sources.Count == 0)
        {
            AudioSource newSource = gameObject.AddComponent<AudioSource>();
            sources.Add(newSource);
        }

        for (int i = 0; i < sources.Count; i++)
        {
            AudioLowPassFilter lp = sources[i].gameObject.GetComponent<AudioLowPassFilter>();
            // Existing components are reused, so a second setup does not stack filters.
            if (lp == null)
                lp = sources[i].gameObject.AddComponent<AudioLowPassFilter>();
            if (lp != null)
                lpFilters.Add(lp);
        }

        for (int i = 0; i < sources.Count; i++)
        {
            VariableGain vg = sources[i].gameObject.GetComponent<VariableGain>();
            if (vg == null)
                vg = sources[i].gameObject.AddComponent<VariableGain>();
            vgs.Add(vg);
        }

        if (sources.Count > 0)
        {
            maxDistance = sources[0].maxDistance;
        }
    }
    void Start()
    {
        agent = this.gameObject.GetComponent<NavMeshAgent>();

        // The stoppingDistance of 2 is only a starting value; SetListener, StopAgent and GoHome
        // each overwrite it.
        if (agent != null)
        {
            agent.stoppingDistance = 2.0f;
            agent.radius = 0.05f;
            agent.height = 0.05f;
            agent.speed = 15.0f;
            agent.angularSpeed = 15.0f;
            agent.acceleration = 10.0f;
            agent.autoBraking = true;
            //Use this system to avoid SoundPaths conflicting. They will take over the path of other SoundPaths as they move.
            agent.avoidancePriority = UnityEngine.Random.Range(0, 99);
        }


        // A parent named "Sounds" is treated as a plain container, so the object's own position
        // becomes the origin.
        if (transform.parent && transform.parent.name != "Sounds")
            pOrigin = transform.parent.transform.position;
        else
            pOrigin = transform.position;

        maxDistance = sources[0].maxDistance;
        oLPcutoff = lpFilters[0].cutoffFrequency;

        foreach (AudioSource s in sources)
        {
            // The emitter itself moves as the agent walks, and Doppler would turn that motion into
            // pitch shifts.
            s.dopplerLevel = 0;
        }

        // Camera.main must exist here; SetListener(Transform) can replace the listener later.
        listener = Camera.main.transform;

        // Needs the listener set first, because one of the two paths starts at the listener.
        CalculatePathedDistances();
    }

    void Update()
    {
        if (occlusionEnabled)
        {
            if (sources != null)
            {
                // Cleared on every enabled frame, so the next disable restores the defaults again;
                // the first enabled frame after a disable resumes the agent that it stopped.
                if (reset)
                    agent.Resume();
                reset = false;
                //helps follow moving parent, like a car
                if (transform.parent && transform.parent.name != "Sounds")
                {
                    if (transform.parent.transform.position != pOrigin)
                        pOrigin = transform.parent.transform.position;
                }

                // Steering runs before the audio update, so it uses the occluded and sOccluded
                // values from the previous frame's SoundPathUpdate.
                if (agent != null)
                {
                    PathPropagate();
                }

                // Audio parameters are left alone while the first source is disabled.
                if (sources[0].enabled)
                {
                    SoundPathUpdate();
                }
            }
        }
        else if (!reset)
        {
            // Stops the agent and the running fades, snaps the emitter back to pOrigin, and sets
            // spread 0, gain 1 and the saved cutoff directly, without fades.
            reset = true;
            agent.Stop();
            StopAllCoroutines();

            if (transform.position != pOrigin)
                transform.position = pOrigin;

            foreach (AudioSource s in sources)
            {
                s.spread = 0.0f;
            }
            foreach (VariableGain vg in vgs)
            {
                vg.occlusionGain = 1.0f;
            }
            foreach (AudioLowPassFilter lp in lpFilters)
            {
                lp.cutoffFrequency = oLPcutoff;
            }
        }
    }

    // if we have no occlusive path close the distace between the source and the origin of the sound
    // if the sound is occluded and we can hear it then move the source toward the player.
    public void PathPropagate()
    {
        // Checks run in this order: not occluded means go home; an emitter path longer than the
        // listener's path plus distanceBuffer means go home; otherwise, while occluded, the agent
        // stops once it sees the listener, follows the listener while blocked and under
        // maxDistance, or stops at maxDistance. Example with distanceBuffer 3: a listener 10 m
        // from the origin by path and an emitter 14 m away give 13 < 14, so the emitter turns
        // back.
        if (!occluded && !goingHome)
        {
            GoHome();
            //if we go out of triggared proximity of the sound reset position to origiin and clear target
        }
        else if (!goingHome && pathedListenerDistance + distanceBuffer < distanceSoundTraveled)
        {
            if (debugThisSound)
                Debug.Log(gameObject.name + "is headed back to origin to stay closer to it than listener.");

            GoHome();
        }
        else if (occluded)
        {
            if (!sOccluded && !stoppingAgent)
            {
                if (debugThisSound)
                    Debug.Log(gameObject.name + "is occluded, but can see listener now, so it will stop.");

                StopAgent();
            }
            else if (sOccluded && distanceSoundTraveled < maxDistance)
            {
                // The timer advances only on frames that reach this branch.
                if (checkTimer > 0.5f)
                {
                    SetListener();
                }
                else
                    checkTimer += Time.deltaTime;
            }
            else if (sOccluded && distanceSoundTraveled >= maxDistance && !stoppingAgent)
            {
                if (debugThisSound)
                    Debug.Log(gameObject.name + "is stopping because it reached its max distance.");

                StopAgent();
            }
            else if (!goingHome && !stoppingAgent)
            {
                // Never taken while the agent is stopping, so a stopped agent, whether it sees the
                // listener or sits at maxDistance, stays stopped instead of being sent home the
                // next frame and stopped again.
                GoHome();
            }
        }
        else if (!goingHome)
        {
            if (debugThisSound)
                Debug.Log(gameObject.name + "is not occluded, so its going back to its origin.");

            GoHome();
        }
        else if (distanceSoundTraveled > agent.stoppingDistance)
        {
            // Walking home unoccluded: the path lengths are refreshed until the emitter arrives,
            // so the distance fade follows it back and later checks start from where it is.
            CalculatePathedDistances();
        }
    }

    private void SetListener()
    {
        // Retargets the listener's current position, stopping distanceBuffer short. It clears both
        // state flags, refreshes both path lengths and restarts the timer.
        agent.SetDestination(listener.position);
        agent.stoppingDistance = distanceBuffer;
        agent.acceleration = 10.0f;
        stoppingAgent = false;
        goingHome = false;
        CalculatePathedDistances();
        checkTimer = 0.0f;
    }

    private void StopAgent()
    {
        stoppingAgent = true;
        goingHome = false;
        if (agent.hasPath)
            agent.ResetPath();

        // With the path cleared, stoppingDistance becomes the gap between the transform and the
        // agent's simulated nextPosition, and acceleration rises to 50, against 10 elsewhere.
        agent.stoppingDistance = Vector3.Distance(transform.position, agent.nextPosition);
        agent.acceleration = 50.0f;
        CalculatePathedDistances();
    }

    private void GoHome()
    {
        stoppingAgent = false;
        goingHome = true;
        // The destination is re-issued only when it differs from pOrigin.
        if (agent.destination != pOrigin)
            agent.SetDestination(pOrigin);
        agent.stoppingDistance = 1.0f;
        agent.acceleration = 10.0f;
    }

    /// <summary>
    /// Sums the straight segments between consecutive corners of two NavMesh paths, emitter to
    /// pOrigin and listener to pOrigin, over all areas (-1). Corners at (0,0,0), (3,0,0) and
    /// (3,0,4) give 3 + 4 = 7.
    /// </summary>
    private void CalculatePathedDistances()
    {
        float distanceTraveled = 0;

        NavMeshPath tempPath = new NavMeshPath();

        if (NavMesh.CalculatePath(transform.position, pOrigin, -1, tempPath))
        {
            for (int i = 0; i < tempPath.corners.Length - 1; i++)
            {
                distanceTraveled += Vector3.Distance(tempPath.corners[i], tempPath.corners[i + 1]);
            }

            distanceSoundTraveled = distanceTraveled;
        }

        distanceTraveled = 0;

        if (NavMesh.CalculatePath(listener.position, pOrigin, -1, tempPath))
        {
            for (int i = 0; i < tempPath.corners.Length - 1; i++)
            {
                distanceTraveled += Vector3.Distance(tempPath.corners[i], tempPath.corners[i + 1]);
            }

            pathedListenerDistance = distanceTraveled;
        }
    }

    public void SoundPathUpdate()
    {
        Vector3 listPos = listener.position;

        volume = 1.0f;
        lpCutoff = oLPcutoff;

        occluded = false;
        //distance fade	
        float normalizedAd = Mathf.Clamp((distanceSoundTraveled / maxDistance), 0.0f, 1.0f);

        // Example: maxDistance 20 and 5 m travelled give 0.25, so both values are first scaled by
        // 0.75. The 0.10 floor keeps a far, unblocked sound at a tenth.
        lpCutoff *= Mathf.Clamp(1.0f - normalizedAd, 0.10f, 1.0f);
        volume *= Mathf.Clamp(1.0f - normalizedAd, 0.10f, 1.0f);

        RaycastHit hit;
        // When blocked, the distance factor applies a second time with a cap. Continuing the
        // example, 0.75 is capped to 0.7, so the cutoff ends at 0.75 × 0.7 = 0.525 of its base,
        // and the volume at 0.75 × 0.75 = 0.5625. A trigger collider muffles less (cap 0.8).
        if (Physics.Linecast(listPos, pOrigin, out hit, mask.value))
        {
            // there is something obstructing the sound
            occluded = true;
            if (!hit.collider.isTrigger)
            {
                lpCutoff *= Mathf.Clamp((1.0f - normalizedAd), 0.0f, 0.7f);
                volume *= Mathf.Clamp((1.0f - normalizedAd), 0.0f, 0.85f);
            }
            else
            {
                lpCutoff *= Mathf.Clamp((1.0f - normalizedAd), 0.0f, 0.8f);
                volume *= Mathf.Clamp((1.0f - normalizedAd), 0.0f, 0.85f);
            }
        }
        else
        {
            occluded = false;
        }

        if (occluded)
        {
            RaycastHit hit1;
            // Extra damping applies only while the agent has no path.
            if (Physics.Linecast(transform.position, listPos, out hit1, mask.value))
            {
                sOccluded = true;

                if (!agent.hasPath)
                {
                    if (!hit1.collider.isTrigger)
                    {
                        lpCutoff *= 0.2f;
                        volume *= 0.3f;
                    }
                    else
                    {
                        lpCutoff *= 0.7f;
                        volume *= 0.5f;
                    }
                }
            }
            else
            {
                sOccluded = false;
            }
        }

        // falloff relative to look angle
        Vector3 dirToSource = (listPos - transform.position).normalized;
        // dirToSource points from the emitter to the listener, so dot is 1 when the listener faces
        // away from the sound and -1 when it faces it. normalizedLookAngle therefore runs from 0
        // (facing) to 2 (away). Facing away gives volume ×0.75, cutoff ×0.7 and spread 90; facing
        // gives ×1, ×1 and spread 0.
        float dot = Vector3.Dot(dirToSource, listener.transform.TransformDirection(Vector3.forward));
        float normalizedLookAngle = 1.0f + dot;
        // the clamps at the end here prevent near-sounds from being completely out of the picture
        volume *= Mathf.Clamp(1.0f - (0.125f * normalizedLookAngle), 0.75f, 1.0f);
        lpCutoff *= Mathf.Clamp(1.0f - (0.15f * normalizedLookAngle), 0.7f, 1.0f);

        // remove sound spread to give a sweet spot effect
        spread = Mathf.Clamp(45 * normalizedLookAngle, 0, 90);

        // New fades start on every call. Each reads its start value from the first filter, gain or
        // source, so overlapping fades begin from whatever was last written.
        if (sources[0].enabled)
        {
            if (lpFilters != null)
                StartCoroutine(ChangeLowpass(lpCutoff));
            if (vgs != null)
                StartCoroutine(ChangeVolume(volume));
            if (sources != null)
                StartCoroutine(ChangeSpread(spread));
        }
    }

    /// <summary>
    /// Moves every filter's cutoff linearly from the first filter's current value to target over
    /// fadeTime, one step per frame. t / fadeTime can pass 1 on the last step, which Mathf.Lerp
    /// clamps.
    /// </summary>
    IEnumerator ChangeLowpass(float target)
    {
        float t = 0.0f;
        float start = lpFilters[0].cutoffFrequency;
        while (t <= fadeTime)
        {
            t += Time.deltaTime;
            float cutoffFrequency = Mathf.Lerp(start, target, t / fadeTime);
            foreach (AudioLowPassFilter lp in lpFilters)
            {
                lp.cutoffFrequency = cutoffFrequency;
            }
            yield return 0;
        }
    }
    /// <summary>
    /// The same fade, applied to every VariableGain's occlusionGain.
    /// </summary>
    IEnumerator ChangeVolume(float target)
    {
        float t = 0.0f;
        float start = vgs[0].occlusionGain;
        while (t <= fadeTime)
        {
            t += Time.deltaTime;
            float occlusionGain = Mathf.Lerp(start, target, t / fadeTime);
            foreach (VariableGain vg in vgs)
            {
                vg.occlusionGain = occlusionGain;
            }
            yield return 0;
        }
    }
    /// <summary>
    /// The same fade, applied to every source's spread.
    /// </summary>
    IEnumerator ChangeSpread(float target)
    {
        float t = 0.0f;
        float start = sources[0].spread;
        while (t <= fadeTime)
        {
            t += Time.deltaTime;
            float spread = Mathf.Lerp(start, target, t / fadeTime);
            foreach (AudioSource s in sources)
            {
                s.spread = spread;
            }
            yield return 0;
        }
    }

    //External function for setting desired listener. Should be set to main character via script
    public void SetListener(Transform character)
    {
        listener = character;
    }
}
