/*
 * Makes a sound seem to travel through openings by sliding this emitter from its true origin
 * toward the nearest portal point. Volume, low-pass cutoff and stereo spread come from distance,
 * occlusion, portal geometry, the floor and ceiling heights and the listener's facing. Awake
 * gathers the sources and gives each a low-pass filter and a VariableGain. Start fixes the origin,
 * the height bounds and the portal positions, then runs one update. After that, Update recomputes
 * only when the listener moves or turns, and short coroutines fade in position, cutoff, gain and
 * spread. Portal positions are copied once in Start, so later portal moves are not seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SoundPropagation : MonoBehaviour
{
    /// <summary>
    /// Equals |origin − emitter| + |emitter − listener|, which is the straight listener distance
    /// while the emitter sits at the origin.
    /// </summary>
    public float actDist;

    private float oLPcutoff;

    public float volume;

    private Transform listener;
    /// <summary>
    /// Must be assigned, since Start reads its Length.
    /// </summary>
    public Transform[] occlusionPortals;
    List<Vector3> occlusionPortalPositions;
    private float[] sOriginDist;
    private Vector3 pOrigin;
    /// <summary>
    /// closestOrigin is the chosen portal point, fadeCOrigin is where the emitter is faded to, and
    /// secondClosestOrigin is the runner-up portal.
    /// </summary>
    private Vector3 closestOrigin, fadeCOrigin, secondClosestOrigin;
    public float maxDistance;
    /// <summary>
    /// Listener position from the last update; a change in it or in listRot triggers recomputation.
    /// </summary>
    [HideInInspector]
    public Vector3 listPos;
    Quaternion listRot;
    private float spread;
    /// <summary>
    /// Y of the first mask hit straight above pOrigin at Start, or +∞ when nothing is hit. Together
    /// with floorHitY it bounds where an occluded sound stays audible.
    /// </summary>
    private float ceilingHitY;
    private float floorHitY;

    public bool occluded;
    public bool sOccluded;
    /// <summary>
    /// Straight-line distance from the origin to the listener.
    /// </summary>
    [HideInInspector]
    public float listDis;

    private bool reset;
    private AudioSource source;
    /// <summary>
    /// Used only for the setup scan and cleared in OnDestroy.
    /// </summary>
    AudioSource[] _sources;
    [SerializeField]
    [HideInInspector]
    public List<AudioSource> sources = new List<AudioSource>();
    private List<AudioLowPassFilter> lpFilters = new List<AudioLowPassFilter>();
    private List<VariableGain> vgs = new List<VariableGain>();

    public bool occlusionEnabled = true;
    public float lpCutoff = 22000.0f;
    /// <summary>
    /// Seconds each fade coroutine lasts.
    /// </summary>
    private float fadeSpeed = 0.1f;
    public LayerMask mask = -1;

    void Awake()
    {
        // CheckSourceSetup keeps a serialized sources list and builds the filter and gain lists for it.
        CheckSourceSetup();
    }

    /// <summary>
    /// Gathers sources as SoundPath does, but adds the filter and VariableGain in a single loop;
    /// source ends up pointing at the last entry.
    /// </summary>
    void CheckSourceSetup()
    {
        if (sources == null || sources.Count == 0)
        {
            _sources = gameObject.GetComponents<AudioSource>();
            for (int i = 0; i < _sources.Length; i++)
            {
                sources.Add(_sources[i]);
            }

            if (_sources.Length > 1)
                Debug.Log("SoundPropagation on " + gameObject.name + " has found more than one AudioSource on the object. Signal Processing will not work correctly, please separate AudioSources to separate objects.");

            _sources = gameObject.GetComponentsInChildren<AudioSource>();
            for (int i = 0; i < _sources.Length; i++)
            {
                sources.Add(_sources[i]);
            }
        }

        if (sources == null || sources.Count == 0)
        {
            sources.Add(gameObject.AddComponent<AudioSource>());
        }

        for (int i = 0; i < sources.Count; i++)
        {
            source = sources[i];
            AudioLowPassFilter lp = source.gameObject.GetComponent<AudioLowPassFilter>();
            if (lp == null)
                lp = source.gameObject.AddComponent<AudioLowPassFilter>();
            lpFilters.Add(lp);

            VariableGain vg = source.gameObject.GetComponent<VariableGain>();
            if (vg == null)
                vg = source.gameObject.AddComponent<VariableGain>();
            vgs.Add(vg);
        }

        if (sources.Count > 0)
        {
            maxDistance = sources[0].maxDistance;
        }

        Debug.Log("SoundPropagation on " + gameObject.name + " is checking source setup..." + sources.Count + " sources found.");
    }

    void Start()
    {
        if (transform.parent && transform.parent.name != "Sounds")
            pOrigin = transform.parent.transform.position;
        else
            pOrigin = transform.position;

        maxDistance = sources[0].maxDistance;
        oLPcutoff = lpFilters[0].cutoffFrequency;

        listener = Camera.main.transform;
        listPos = listener.position;

        RaycastHit hit;
        //e determine ceiling height of object by casting up. height of ceiling point is used to produce volume changes
        if (Physics.Raycast(pOrigin, Vector3.up, out hit, Mathf.Infinity, mask))
        {
            ceilingHitY = hit.point.y;
        }
        else
        {
            ceilingHitY = float.PositiveInfinity;
        }

        // When a cast hits nothing, the infinite bound keeps the height check in
        // SoundPropagationUpdate from ever firing on that side.
        if (Physics.Raycast(pOrigin, -Vector3.up, out hit, Mathf.Infinity, mask))
        {
            floorHitY = hit.point.y;
        }
        else
        {
            floorHitY = float.NegativeInfinity;
        }


        // With no portals, occlusionPortalPositions stays null; it is read only when portals
        // exist.
        if (occlusionPortals.Length > 0)
        {
            occlusionPortalPositions = new List<Vector3>();
            foreach (Transform v in occlusionPortals)
            {
                occlusionPortalPositions.Add(v.position);
            }
        }
        // One update at start places the emitter and sets the audio before the listener first
        // moves.
        SoundPropagationUpdate();
    }


    void Update()
    {
        if (occlusionEnabled)
        {
            if (sources != null)
            {
                reset = false;
                //helps follow moving parent, like a car
                if (transform.parent && transform.parent.name != "Sounds")
                {
                    if (transform.parent.transform.position != pOrigin)
                        pOrigin = transform.parent.transform.position;
                }
                // All work is skipped while the listener is still, even if the parent moved.
                if (listener.position != listPos || listener.rotation != listRot)
                {
                    listPos = listener.position;
                    listDis = Vector3.Distance(pOrigin, listPos);
                    //Determine shortest propagated distance to listener by propagating through portal. Only works if there is no path away from player except through portal
                    actDist = Vector3.Distance(pOrigin, transform.position) + Vector3.Distance(transform.position, listPos);
                    listRot = listener.rotation;

                    if (sources[0].enabled)
                    {
                        SoundPropagationUpdate();
                    }
                }
            }
        }
        else if (!reset)
        {
            // Stops the running fades, snaps the emitter back to pOrigin and sets spread, gain and
            // cutoff directly, without fades.
            reset = true;
            StopAllCoroutines();
            if (transform.position != pOrigin)
                transform.position = pOrigin;

            for (int i = 0; i < sources.Count; i++)
            {
                sources[i].spread = 0.0f;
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

    public void SoundPropagationUpdate()
    {

        volume = 1.0f;
        lpCutoff = oLPcutoff;

        occluded = false;
        closestOrigin = pOrigin;

        // The 1.5 power keeps attenuation gentle near the source and steeper far away. actDist 10
        // with maxDistance 20 gives 0.5^1.5 ≈ 0.354, so an unblocked sound keeps about 0.646 of
        // its volume and cutoff.
        float normalizedAd = Mathf.Pow(Mathf.Clamp((actDist / maxDistance), 0.0f, 1.0f), 1.5f);

        RaycastHit hit;
        // A blocked sound has no lower floor, so at maxDistance it goes silent; an unblocked one
        // keeps the 0.10 floor.
        if (Physics.Linecast(listPos, pOrigin, out hit, mask.value))
        {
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
            occluded = true;
        }
        else
        {
            lpCutoff *= Mathf.Clamp((1.0f - normalizedAd), 0.10f, 1.0f);
            volume *= Mathf.Clamp((1.0f - normalizedAd), 0.10f, 1.0f);
            occluded = false;
        }

        float closestOriginDistance = 0.0f;

        //is there a closer path via a portal? if so, thats the new "origin" to fade towards 
        fadeCOrigin = pOrigin;
        if (occlusionPortals.Length > 0)
        {
            if (occlusionPortals.Length > 1)
            {

                //Determining which box portal to go through
                List<float> dVP = new List<float>();
                // Every portal's distance to the listener is stored, sorted, and matched back to
                // positions by exact equality to find the two nearest.
                for (int i = 0; i < occlusionPortals.Length; i++)
                {
                    closestOriginDistance = Vector3.Distance(listPos, occlusionPortalPositions[i]);
                    dVP.Add(closestOriginDistance);
                }

                dVP.Sort();

                // The target then becomes the point on the segment between the two nearest portals
                // that lies closest to the listener, nudged toward the nearer portal.
                for (int i = 0; i < occlusionPortalPositions.Count; i++)
                {
                    float currentDistance = Vector3.Distance(occlusionPortalPositions[i], listPos);
                    if (currentDistance == dVP[0])
                    {
                        closestOrigin = occlusionPortalPositions[i];
                    }
                    else if (currentDistance == dVP[1])
                    {
                        secondClosestOrigin = occlusionPortalPositions[i];
                    }

                }
                //Calculate that point which is closest to the player on the line between the first closest origin and second closest origin.
                closestOrigin = ClosestPointOnLine(secondClosestOrigin, closestOrigin, listPos);


            }
            else if (occlusionPortals.Length > 0)
            {
                //one portal, calc distance and use it
                closestOrigin = occlusionPortalPositions[0];
                closestOriginDistance = Vector3.Distance(listPos, closestOrigin);
            }

            //do occlusion calc to the closest origin.
            closestOriginDistance = Vector3.Distance(closestOrigin, pOrigin);

            //if occluded the further it gets from the closest occlusion point, the closer it pulls on the original origin.
            //else if not occluded, the closer it gets to the closest occlusion point (or second closest if two portals are used) the closer it pulls to origin.

            if (occluded)
            {
                // clampFade is listener-to-portal over listener-to-origin. It is 0 at the portal
                // and 1 once the portal is as far as the origin. For example, 2 m against 8 m
                // gives 0.25, so the cutoff scales by 0.325 and the volume by 0.625.
                float clampFade = Mathf.Clamp((Vector3.Distance(listPos, closestOrigin) / Vector3.Distance(listPos, pOrigin)), 0.0f, 1.0f);
                lpCutoff *= (0.3f + (0.1f * clampFade));
                volume *= (0.5f + (0.5f * clampFade));
            }
            else
            {
                // closestOriginDistance is now portal-to-origin. With the portal 10 m from the
                // origin and the listener 4 m away, the fraction is 0.6, giving cutoff ×0.8 and
                // volume ×0.88. A listener at 10 m or more gets ×0.5 and ×0.7.
                lpCutoff *= 0.5f + 0.5f * Mathf.Clamp((closestOriginDistance - listDis) / closestOriginDistance, 0.0f, 1.0f);
                volume *= 0.7f + 0.3f * Mathf.Clamp((closestOriginDistance - listDis) / closestOriginDistance, 0.0f, 1.0f);
            }
            // The target first moves from the origin toward the listener by 0.85·√actDist, never
            // farther than the portal's distance; actDist 16 gives 3.4 m.
            fadeCOrigin = pOrigin + ((listPos - pOrigin).normalized) * (Mathf.Clamp(Mathf.Sqrt(actDist) * 0.85f, 0.0f, closestOriginDistance));

            // Once actDist exceeds the portal distance by more than 1 m, the target is also pulled
            // toward the portal by the square root of the excess, never past it; an excess of 9
            // gives 3 m.
            if (actDist >= (closestOriginDistance + 1))
            {
                float farthestDistance = Vector3.Distance(closestOrigin, fadeCOrigin);

                fadeCOrigin = fadeCOrigin + ((closestOrigin - fadeCOrigin).normalized) * Mathf.Clamp(Mathf.Sqrt(actDist - (closestOriginDistance + 1)), 0.0f, farthestDistance);


            }
            // Occluded sounds get a further pull of actDist^0.4 toward the portal, capped at the
            // remaining gap; actDist 32 gives 4 m.
            if (occluded)
            {
                float farthestDistance = Vector3.Distance(closestOrigin, fadeCOrigin);
                fadeCOrigin = fadeCOrigin + ((closestOrigin - fadeCOrigin).normalized) * Mathf.Clamp(Mathf.Pow(actDist, 0.4f), 0.0f, farthestDistance);


            }

            // A blocked line from the listener to the portal point damps the sound again;
            // sOccluded is updated only in this branch.
            if (occluded)
            {
                RaycastHit hit1;
                if (Physics.Linecast(listPos, closestOrigin, out hit1, mask.value))
                {
                    if (!hit1.collider.isTrigger)
                    {
                        lpCutoff *= 0.5f;
                        volume *= 0.7f;
                    }
                    else
                    {
                        lpCutoff *= 0.7f;
                        volume *= 0.8f;
                    }
                    sOccluded = true;
                }
                else
                {
                    sOccluded = false;
                }
            }


        }
        else if (occluded)
        {
            // Without portals, a blocked sound takes a flat 0.85 on both values.
            lpCutoff *= 0.85f;
            volume *= 0.85f;
        }

        // An occluded sound heard from above the ceiling or below the floor found at Start drops
        // to zero volume; later factors only multiply, so it stays silent.
        if (listPos.y < floorHitY || listPos.y > ceilingHitY)
        {
            //Stop sounds from traveling between different heights of the same map.
            if (occluded)
            {
                volume *= (0f);
            }
        }

        // falloff relative to look angle
        Vector3 dirToSource = (listPos - transform.position).normalized;
        // Uses the same look-angle measure as SoundPath with stronger weights. Facing away (angle
        // 2) gives volume 0.6, raised to the 0.75 floor, and cutoff ×0.5; facing the source gives
        // ×1.
        float dot = Vector3.Dot(dirToSource, listener.transform.TransformDirection(Vector3.forward));
        float normalizedLookAngle = 1.0f + dot;
        // the clamps at the end here prevent near-sounds from being completely out of the picture
        volume *= Mathf.Clamp(1.0f - (0.2f * normalizedLookAngle), 0.75f, 1.0f);
        lpCutoff *= Mathf.Clamp(1.0f - (0.25f * normalizedLookAngle), 0.5f, 1.0f);

        // remove sound spread to give a sweet spot effect
        spread = Mathf.Clamp(45 * normalizedLookAngle, 0, 90);

        if (sources[0].enabled)
        {
            // Fades start on every update, each reading its start from the current transform,
            // first filter, gain or source, so overlapping fades begin from the last written
            // value.
            StartCoroutine(ChangeOrigin(fadeCOrigin));
            if (lpFilters != null)
                StartCoroutine(ChangeLowpass(lpCutoff));
            if (vgs != null)
                StartCoroutine(ChangeVolume(volume));
            if (sources != null)
                StartCoroutine(ChangeSpread(spread));
        }
    }

    /// <summary>
    /// Moves the emitter's own transform linearly to target over fadeSpeed. The next Update
    /// measures actDist from wherever this leaves it.
    /// </summary>
    IEnumerator ChangeOrigin(Vector3 target)
    {
        float t = 0.0f;
        Vector3 start = transform.position;
        while (t <= fadeSpeed)
        {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(start, target, t / fadeSpeed);
            yield return 0;
        }
    }
    /// <summary>
    /// Linear fade of every filter's cutoff from the first filter's value; Mathf.Lerp clamps the
    /// final step's t above 1.
    /// </summary>
    IEnumerator ChangeLowpass(float target)
    {
        float t = 0.0f;
        float start = lpFilters[0].cutoffFrequency;
        while (t <= fadeSpeed)
        {
            t += Time.deltaTime;
            float cutoffFrequency = Mathf.Lerp(start, target, t / fadeSpeed);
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
        while (t <= fadeSpeed)
        {
            t += Time.deltaTime;
            float occlusionGain = Mathf.Lerp(start, target, t / fadeSpeed);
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
        while (t <= fadeSpeed)
        {
            t += Time.deltaTime;
            float spread = Mathf.Lerp(start, target, t / fadeSpeed);
            foreach (AudioSource s in sources)
            {
                s.spread = spread;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// Projects vPoint onto segment vA→vB, returning an end point when the projection falls
    /// outside. Inside, the point moves toward vB by the difference of its distances to the ends,
    /// capped at 1 m. On a 10 m segment, a projection 3 m from vA is 4 m off-centre, so it moves 1
    /// m and ends 4 m from vA.
    /// </summary>
    Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
    {
        var vVector1 = vPoint - vA;
        var vVector2 = (vB - vA).normalized;

        var d = Vector3.Distance(vA, vB);
        var t = Vector3.Dot(vVector2, vVector1);

        if (t <= 0)
            return vA;

        if (t >= d)
            return vB;

        var vVector3 = vVector2 * t;

        var vClosestPoint = vA + vVector3;
        var vFinalPoint = vClosestPoint;
        float nudgeDistance = Mathf.Clamp(1 * Mathf.Abs(Vector3.Distance(vA, vFinalPoint) - Vector3.Distance(vB, vFinalPoint)), 0, 1);
        vFinalPoint = Vector3.MoveTowards(vFinalPoint, vB, nudgeDistance);
        return vFinalPoint;
    }


    //External function for setting desired listener. Should be set to main character via script
    public void SetListener(Transform character)
    {
        // listPos refreshes on the next Update that sees the new transform's position or rotation
        // differ from the cached values.
        Debug.Log("Listener updated");
        listener = character;
    }

    /// <summary>
    /// Nulls every list entry, then the lists and source, dropping this component's references; the
    /// audio components themselves are not destroyed here.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < sources.Count; i++)
        {
            sources[i] = null;
        }
        if (_sources != null)
        {
            for (int i = 0; i < _sources.Length; i++)
            {
                _sources[i] = null;
            }
        }
        sources = null;
        _sources = null;
        source = null;

    }
}
