/*
 * Runs a timed sequence: the player steers a smoothed cursor to slide star clusters until a star
 * lies near this object, picks it, grows a nebula from a strange attractor by shaking, then throws
 * it. Start pairs every even child of starSoup with the next odd child, which draws the same
 * vertices as points, and creates a hidden marker for each even-child vertex. Update smooths
 * input, runs the current state's logic and copies vertices to the masks. Transitions come from
 * Invoke calls by method name and from HOTween callbacks, and prevFormState, written at the end of
 * Update, makes each entry block run for one frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;


public class StarFormation : MonoBehaviour
{
    /// <summary>
    /// The methods below enter the states in the order None, Void, Explore, Select, Throw,
    /// Observation.
    /// </summary>
    public enum FormationState
    {
        None,

        /// <summary>
        /// Vanishing the starSoup towards the center of the world.
        /// </summary>
        Void,

        /// <summary>
        /// Star collection apears and dex jiggles it around.
        /// </summary>
        Explore,

        /// <summary>
        /// Darknebulos' attractor appears and he sizes it up.
        /// </summary>
        Select,

        /// <summary>
        /// Darknebulos throws the nebula towards starSoup.
        /// </summary>
        Throw,

        /// <summary>
        /// The nebula looks at the starSoup being created.
        /// </summary>
        Observation,

        /// <summary>
        /// Stars in the starSoup are in their final constellation.
        /// </summary>
        Formation,

        /// <summary>
        /// Lets go of the starSoup towards the home galaxy.
        /// </summary>
        Exit
    }

    public FormationState formationState = FormationState.Void;
    /// <summary>
    /// State seen in the previous Update; comparing it with formationState tells a block whether
    /// this is the first frame after a change.
    /// </summary>
    public FormationState prevFormState = FormationState.Void;
    public Transform starSoup;
    /// <summary>
    /// Working copy of vertices, one block of childVertCount entries per starSoup child in child
    /// order.
    /// </summary>
    public Vector3[] verts;
    private int childVertCount;
    public bool isLerpingStars;
    /// <summary>
    /// Tweened from 0 to 1 by HOTween through its field name, so renaming it breaks the tween;
    /// while isLerpingStars is set, it is the fraction of the gap markers close toward their stars
    /// each frame.
    /// </summary>
    public float starPosLerp;
    /// <summary>
    /// One flag per vertex of the even children; a true flag shows that star's marker.
    /// </summary>
    public bool[] isStarSelecteds;
    public Transform starPrefab;
    public Transform deselectStarPrefab;
    private Transform[] starsSelected;
    private Transform[] starsDeselected;
    private int[] indices;
    private Transform camTransform;
    public Vector2 selectionPoint;
    public int selectionID = -1;
    /// <summary>
    /// Counts attractor activations and picks the attractorSettingses row the nebula unrolls into;
    /// row 0 is the starting shape.
    /// </summary>
    public int nebulaID;
    public StrangeAttractor attractor;
    public StrangeAttractorSettings[] attractorSettingses;
    private Vector3 attractorStartPos = Vector3.zero;
    /// <summary>
    /// Sum of absolute horizontal cursor steps during Select; thresholds 0.1, 1.5, 2 and 4 decide
    /// what shaking does.
    /// </summary>
    public float nebulaCreationShake;
    public float nebulaUnrollLerp;
    private float nebulaUnrollD;
    private float nebulaUnrollF;

    private AC.PlayerInput playerInput;
    public Vector2 inputCursor = Vector2.zero;
    public Vector2 inputAccel = Vector2.zero;
    public float inputAccelPower = 0.1f;
    public float inputAccelDamping = 0.7f;
    public Vector2 inputVel = Vector2.zero;
    public float inputVelMax = 0.5f;
    public float inputVelDamping = 0.6f;
    public float inputDamping = 0.9f;


    void Start()
    {
        // Assumes every child mesh has as many vertices as the first one.
        childVertCount = starSoup.GetChild(0).GetComponent<MeshFilter>().sharedMesh.vertices.Length;
        verts = new Vector3[childVertCount * starSoup.childCount];

        //About as many as original, while starSoup has twice the number of pieces
        starsSelected = new Transform[childVertCount * starSoup.childCount / 2];
        starsDeselected = new Transform[childVertCount * starSoup.childCount / 2];


        isStarSelecteds = new bool[childVertCount * starSoup.childCount / 2];

        camTransform = Camera.main.transform;

        //Masks for selected/deselected starSoup
        for (int i = 0; i < starSoup.childCount; i += 2)
        {
            var galaxyStarsDeselected = starSoup.GetChild(i);
            Vector3[] currVerts = galaxyStarsDeselected.GetComponent<MeshFilter>().mesh.vertices;

            for (int j = 0; j < currVerts.Length; j++)
            {
                var currVertID = i * currVerts.Length + j;
                var starID = i / 2 * currVerts.Length + j;
                verts[currVertID] = currVerts[j];

                var starSelected = Instantiate(starPrefab.gameObject, verts[currVertID] - Vector3.up * 0.03f, Quaternion.identity) as GameObject;
                starSelected.transform.localScale = Vector3.one * 1.5f;
                starSelected.transform.parent = galaxyStarsDeselected.transform;
                starSelected.gameObject.SetActive(false);
                starsSelected[starID] = starSelected.transform;
                isStarSelecteds[starID] = false;
            }
        }

        // The odd children become masks that show the preceding even child's vertices as points,
        // with index i drawing vertex i.
        indices = new int[childVertCount];
        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = i;
        }
        //Find complementary meshes and feed verts from non-mask starSoup
        for (int i = 1; i < starSoup.childCount; i += 2)
        {
            var starMask = starSoup.GetChild(i);
            Mesh starMaskMesh = starMask.GetComponent<MeshFilter>().mesh;
            starMaskMesh.vertices = starSoup.GetChild(i - 1).GetComponent<MeshFilter>().mesh.vertices;
            starMaskMesh.SetIndices(indices, MeshTopology.Points, 0);
        }

        isLerpingStars = false;
        starPosLerp = 0f;

        selectionID = -1;

        formationState = FormationState.None;
        nebulaID = 0;
        attractor.enabled = false;
        attractorStartPos = Vector3.zero;

        nebulaCreationShake = 0;
        nebulaUnrollLerp = 0f;
        // Unroll start values default to settings row 0 until UnrollNebula records the values the
        // player shaped.
        nebulaUnrollD = attractorSettingses[0].d;
        nebulaUnrollF = attractorSettingses[0].f;

        playerInput = AC.KickStarter.playerInput;
        inputCursor = Vector2.zero;
        inputAccel = Vector2.zero;
        inputVel = Vector2.zero;

        // The sequence begins two seconds after Start and is called by method name, so GoToVoid
        // must keep its name.
        Invoke("GoToVoid", 2f);
    }

    void Update()
    {
        // The cursor follows playerInput.freeAim through a damped spring: the offset feeds
        // acceleration, velocity is clamped and damped, then integrated. E.g. offset (1,0) from
        // rest gives acceleration 0.1, damped to 0.07, then velocity 0.07 damped to 0.042, so the
        // cursor moves 0.042 times deltaTime in the first frame.
        var inputChange = playerInput.freeAim - inputCursor;

        inputAccel += inputChange.normalized * inputChange.magnitude * inputAccelPower;
        inputAccel *= inputAccelDamping;
        inputVel += inputAccel;
        inputVel = Vector2.ClampMagnitude(inputVel, inputVelMax);
        inputVel *= inputVelDamping;
        inputCursor += inputVel * Time.deltaTime;

        // Per-frame steps that move the selection point in Explore and build up shake in Select.
        float horiz = inputCursor.x * 0.07f;
        float vert = inputCursor.y * 0.07f;

        //=== Showing or hiding selected stars
        for (int i = 0; i < isStarSelecteds.Length; i++)
        {
            if (isStarSelecteds[i])
            {
                if (!starsSelected[i].gameObject.activeSelf)
                {
                    starsSelected[i].gameObject.SetActive(true);
                }
                starsSelected[i].LookAt(camTransform);
            }
            else
            {
                if (starsSelected[i].gameObject.activeSelf)
                {
                    starsSelected[i].gameObject.SetActive(false);
                }
            }
        }


        
        //=== Showing animation to the next stage
        
        //-- Void --
        if (formationState == FormationState.Void)
        {
            // True only on the first frame of Void, so the delayed switch to Explore is scheduled
            // once.
            if (prevFormState == FormationState.None)
            {
                Invoke("VoidToExplore", 0.75f);
            }
        }

        //-- Explore --
        else if (formationState == FormationState.Explore)
        {
            // Clears leftover cursor motion whenever Explore is entered.
            if (prevFormState != FormationState.Explore)
            {
                inputAccel = Vector2.zero;
                inputVel = Vector2.zero;
            }

            // Coming from Void, the stars first ease in over one second; StartExplore ends the
            // lerp when the tween completes.
            if (prevFormState == FormationState.Void)
            {
                isLerpingStars = true;
                starPosLerp = 0f;
                HOTween.To(this, 1f, new TweenParms().Prop("starPosLerp", 1f).Ease(EaseType.EaseOutSine).OnComplete(StartExplore));
            }

            //=== Not showing the explore thingy if the starSoup are gathering (this happens only after the trigger call)
            if (isLerpingStars)
            {
            }
            else
            {
                // The cursor acts as a velocity: its offset is added to the selection point every
                // frame, and its y part moves the clusters along z.
                selectionPoint.x += horiz;
                selectionPoint.y += vert;

                //Moving each galaxy to $selectionPoint and selecting the nearest star
                bool starSelected = false;
                // Maximum pick distance; each hit lowers it, so later stars must be closer to win,
                // and the nearest star within 0.5 of this object ends up selected.
                float starSelectionDist = 0.5f;

                for (int i = 0; i < starSoup.childCount; i += 2)
                {
                    var galaxy = starSoup.GetChild(i);

                    var galaxyLocY = galaxy.localPosition.y;

                    galaxy.localPosition = new Vector3(selectionPoint.x, galaxyLocY, selectionPoint.y);

                    for (int j = 0; j < childVertCount; j++)
                    {
                        var vertID = i * childVertCount + j;
                        var starID = i / 2 * childVertCount + j;

                        float distance = Vector3.Distance(transform.position, galaxy.TransformPoint(verts[vertID]));

                        if (distance < starSelectionDist)
                        {
                            starSelectionDist = distance;
                            if (selectionID >= 0)
                            {
                                // Clears the previous winner so only one flag stays true.
                                isStarSelecteds[selectionID] = false;
                            }

                            isStarSelecteds[starID] = true;
                            selectionID = starID;
                            starSelected = true;
                            Debug.Log("Selecting id " + starID + ", distance " + distance);
                        }
                        else
                        {
                            isStarSelecteds[starID] = false;
                        }
                    }
                }

                //Moving star masks at the same time
                for (int i = 1; i < starSoup.childCount; i += 2)
                {
                    var mask = starSoup.GetChild(i);
                    // Keeps each mask at its cluster's position.
                    mask.localPosition = starSoup.GetChild(i - 1).localPosition;
                }

                // The else below pairs with this if, so the button is checked only while a star is
                // selected, and EnableAttractor then has a valid selectionID.
                if(!starSelected) selectionID = -1;

                
                
                else if (OuyaIntegration.GetButtonDown("InteractionA"))
                {
                    formationState = FormationState.Select;
                    EnableAttractor();
                }
            }
        }

        //-- Select --
        else if (formationState == FormationState.Select)
        {
            if (prevFormState == FormationState.Explore)
            {
                // Shake starts from zero on entering Select.
                nebulaCreationShake = 0f;
            }
            
            nebulaCreationShake += Mathf.Abs(horiz);

            // Between 0.1 and 1.5, shaking grows attractor.f; e.g. shake 1.0 gives InverseLerp
            // 0.33 and f about 0.23. From 1.5 to 2 nothing changes.
            if (nebulaCreationShake > 0.1f && nebulaCreationShake < 1.5f)
            {
                float f = Mathf.InverseLerp(0.5f, 2f, nebulaCreationShake);
                attractor.f = Mathf.Lerp(0.01f, 0.67f, f);
            }
            //=== Turning the spiral so the view is aligned
            else if (nebulaCreationShake >= 2f)
            {
                // From shake 2 on, the cursor's horizontal offset turns attractor.d; offsets
                // within 0.1 are ignored and d is clamped to plus or minus 4.7.
                if (Mathf.Abs(inputCursor.x) > 0.1f)
                {
                    attractor.d += inputCursor.x * 0.5f;
                }

                attractor.d = Mathf.Clamp(attractor.d, -4.7f, 4.7f);
            }

            //=== Pull the trigger
            if (nebulaCreationShake >= 4f && OuyaIntegration.GetButtonDown("InteractionA"))
            {
                UnrollNebula();
                GoToThrow();
            }
        }


        //-- Throw --
        //-- Observation --
        //-- Formation --
        if (formationState == FormationState.Throw || formationState == FormationState.Observation || formationState == FormationState.Formation)
        {
            //Pulsating primordial nebula
            float nebulaSin = Mathf.Sin(2f * Time.time) * 0.04f;
            // The second axis uses a phase offset, so the scale wobbles unevenly between 0.96 and
            // 1.04.
            float nebulaSin2 = Mathf.Sin(2f * (Time.time + 1.423f)) * 0.04f;
            attractor.transform.localScale = new Vector3(1f + nebulaSin, 1f + nebulaSin2, 1f + nebulaSin);

            // Spins around its local up axis at 12 degrees per second.
            attractor.transform.Rotate(Vector3.up, Time.deltaTime * 12);
        }


        //=== Throwing stars as nebula moves
        if (formationState != FormationState.None)
        {
            //Find verts of all star meshes
            for (int i = 0; i < starSoup.childCount; i += 2)
            {
                var galaxy = starSoup.GetChild(i);
                // Rereads each cluster mesh every frame and moves each selected marker to its
                // star's world position.
                Vector3[] currVerts = galaxy.GetComponent<MeshFilter>().mesh.vertices;

                for (int j = 0; j < currVerts.Length; j++)
                {
                    var currVertID = i * currVerts.Length + j;
                    var starID = i / 2 * currVerts.Length + j;
                    verts[currVertID] = currVerts[j];

                    var vertW = galaxy.TransformPoint(verts[currVertID]);

                    //One individual star at a time
                    if (isLerpingStars)
                    {
                        if (isStarSelecteds[starID])
                        {
                            // While the ease-in runs, markers close the given fraction of the
                            // remaining gap each frame.
                            starsSelected[starID].position = Vector3.Lerp(starsSelected[starID].position, vertW, starPosLerp);
                        }
                    }
                    //Following all the time
                    else
                    {
                        if (isStarSelecteds[starID])
                        {
                            starsSelected[starID].position = vertW;
                        }
                    }

                    verts[currVertID] = galaxy.InverseTransformPoint(vertW);
                }
            }

            //Converting star mesh vertices from skewed galaxies to masks
            for (int i = 1; i < starSoup.childCount; i += 2)
            {
                var galaxy = starSoup.GetChild(i);
                Mesh mesh = galaxy.GetComponent<MeshFilter>().mesh;
                // Copied every frame so the point masks keep showing the current cluster vertices.
                mesh.vertices = starSoup.GetChild(i - 1).GetComponent<MeshFilter>().mesh.vertices;
            }
        }

        // Written last, so next frame's checks see this frame's state.
        prevFormState = formationState;
    }

    /// <summary>
    /// Called by name through Invoke, as is VoidToExplore, so renaming either breaks the sequence.
    /// </summary>
    void GoToVoid()
    {
        formationState = FormationState.Void;
    }

    void VoidToExplore()
    {
        GoToExplore();
    }

    void GoToExplore()
    {
        formationState = FormationState.Explore;
    }

    /// <summary>
    /// HOTween completion callback that lets Explore start taking player input.
    /// </summary>
    void StartExplore()
    {
        isLerpingStars = false;
    }

    void GoToThrow()
    {
        formationState = FormationState.Throw;
    }

    void WaitThenObservation()
    {
        StartCoroutine(CoWaitThenObservation());
    }

    /// <summary>
    /// Waits a second after the unroll, then raises the attractor to two units above its start over
    /// five seconds while Observation begins.
    /// </summary>
    IEnumerator CoWaitThenObservation()
    {
        yield return new WaitForSeconds(1f);
        HOTween.To(attractor.transform, 5f, new TweenParms().Prop("position", attractorStartPos + Vector3.up * 2f).Ease(EaseType.EaseInOutQuad));
        formationState = FormationState.Observation;
    }

    void GoToFormation()
    {
        formationState = FormationState.Formation;
    }

    /// <summary>
    /// Precondition: selectionID names a star. Places the attractor below that star's marker by
    /// half its own y scale, resets its parameters to row 0, hides the marker, clears the selection
    /// and raises the attractor one unit over a second. Each call advances nebulaID, so
    /// attractorSettingses needs a row for every activation.
    /// </summary>
    void EnableAttractor()
    {
        nebulaID++;
        attractorStartPos = starsSelected[selectionID].position + Vector3.up * attractor.transform.localScale.y * -0.5f;
        attractor.transform.position = attractorStartPos;
        attractor.enabled = true;
        attractor.a = attractorSettingses[0].a;
        attractor.b = attractorSettingses[0].b;
        attractor.c = attractorSettingses[0].c;
        attractor.d = attractorSettingses[0].d;
        attractor.e = attractorSettingses[0].e;
        attractor.f = attractorSettingses[0].f;

        starsSelected[selectionID].gameObject.SetActive(false);
        isStarSelecteds[selectionID] = false;
        selectionID = -1;

        Vector3 newPos = attractor.transform.position + Vector3.up * 1f;
        HOTween.To(attractor.transform, 1f, new TweenParms().Prop("position", newPos).Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Records the player's d and f as start values and tweens nebulaUnrollLerp over 0.7 seconds,
    /// calling UnrollNebulaUpdate on each step and WaitThenObservation at the end. It also moves
    /// the attractor by twice the cursor offset, e.g. cursor (0.3,-0.1) shifts it by (0.6,-0.2,0).
    /// </summary>
    void UnrollNebula()
    {
        nebulaUnrollLerp = 0f;
        nebulaUnrollD = attractor.d;
        nebulaUnrollF = attractor.f;
        float t = 0.7f;
        HOTween.To(this, t, new TweenParms().Prop("nebulaUnrollLerp", 1f).Ease(EaseType.EaseOutQuad).OnUpdate(UnrollNebulaUpdate).OnComplete(WaitThenObservation));
        Vector3 newPos = attractor.transform.position + new Vector3(inputCursor.x, inputCursor.y, 0f) * 2f;
        HOTween.To(attractor.transform, t, new TweenParms().Prop("position", newPos).Ease(EaseType.EaseOutQuad));
    }

    /// <summary>
    /// Blends a, b, c and e from row 0, and d and f from the recorded values, toward row nebulaID;
    /// e.g. recorded d 2 with target 0 gives d 1 at lerp 0.5.
    /// </summary>
    void UnrollNebulaUpdate()
    {
        attractor.a = Mathf.Lerp(attractorSettingses[0].a, attractorSettingses[nebulaID].a, nebulaUnrollLerp);
        attractor.b = Mathf.Lerp(attractorSettingses[0].b, attractorSettingses[nebulaID].b, nebulaUnrollLerp);
        attractor.c = Mathf.Lerp(attractorSettingses[0].c, attractorSettingses[nebulaID].c, nebulaUnrollLerp);
        attractor.d = Mathf.Lerp(nebulaUnrollD, attractorSettingses[nebulaID].d, nebulaUnrollLerp);
        attractor.e = Mathf.Lerp(attractorSettingses[0].e, attractorSettingses[nebulaID].e, nebulaUnrollLerp);
        attractor.f = Mathf.Lerp(nebulaUnrollF, attractorSettingses[nebulaID].f, nebulaUnrollLerp);
    }
}
