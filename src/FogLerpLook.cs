/*
 * Drives one scene setting from a 0-1 value: the fog end or start distance, the fog colour
 * (optionally with the camera background), a directional light's colour plus a skinned-mesh tint,
 * or a _LightMapLerp shader float. While lerping, Update derives the value each frame in one of
 * two ways: from where distanceLerpTransform sits between from and to, or from how far the main
 * camera has turned from the from point toward the to point on the horizontal plane.
 * SetTargetValue turns the value into a target and snapshots the scene's present setting.
 * UpdateTarget then moves the setting part of the way toward the target. FlashLightning suspends
 * lerping while a HOTween yoyo flashes the fog colour.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;

public class FogLerpLook : MonoBehaviour
{
    public enum FogLerpMode
    {
        DISTANCE,
        ANGLE
    }

    public enum FogLerpType
    {
        NEAR,
        FAR,
        COLOR,
        COLORANDSKY,
        LIGHTMAPS,
        DIRECTIONAL
    }

    public bool onArriveDisable = false;
    /// <summary>
    /// Fraction below 1 at which ANGLE mode, when onArriveDisable is set, stops following the
    /// camera and eases the value to 1 on its own; with 0.1 this starts once the angle value
    /// reaches 0.9.
    /// </summary>
    public float onArriveZone = 0.1f;

	/// <summary>
	/// Only the setting chosen here is read or written by SetTargetValue and UpdateTarget; fields
	/// belonging to the other types are ignored.
	/// </summary>
	public FogLerpType lerpType = FogLerpType.FAR;
    public FogLerpMode lerpMode = FogLerpMode.ANGLE;

	public Material[] lightMappedMaterials;
    public MeshRenderer[] lightMappedRenderers;
    public Light directional;
    public float toValue = 1.0f;
    public Transform from;
    public float fromDistance = 0;
    public Color fromColor;
    public float fromValue = 0;
    public Transform to;
    public float toDistance = 0;

    public Color lightningColor = new Color(0.8f, 0.85f, 0.88f, 1.0f);
    /// <summary>
    /// Public because the lightning tween animates this field by name; UpdateFogColorTween copies
    /// it into the fog colour and the camera background.
    /// </summary>
    public Color fogColorCurrent = Color.white;

    public Color toColor;
    public Transform distanceLerpTransform;
	/// <summary>
	/// Set by TurnOn and cleared by TurnOff and during a lightning flash; Update does nothing while
	/// it is false.
	/// </summary>
	public bool lerping = false;
    public bool tintRenderers = false;
    public SkinnedMeshRenderer[] tintSkinnedMeshRenderers;
    public Color fromTint = Color.white;
    public Color toTint = Color.white;
    private float fogCurrent = 0;
    private Color colorCurrent = Color.white;
    private float fogTarget = 0;
    private Color colorTarget = Color.white;
    private Color tintTarget = Color.white;
    private Color tintCurrent = Color.white;
	private float lmCurrent = 0;
    private float lmTarget = 0;
    private float lmLast = 0;
    /// <summary>
    /// Progress of the current-to-target blend, reset to 0 by every SetTargetValue call.
    /// </summary>
    private float time = 0;
    /// <summary>
    /// Last value passed to SetTargetValue; UpdateTarget reads it to decide arrival in DIRECTIONAL
    /// mode.
    /// </summary>
    public float currentValue = 0;
    private Vector3 fromDir;
    private Vector3 toDir;
    private Vector3 pathDir;
    private Vector3 camDir;
    /// <summary>
    /// Once roundUp is set, the value climbs from roundFrom to 1 over roundTime regardless of
    /// camera direction, until TurnOn clears it.
    /// </summary>
    private bool roundUp = false;
    private float roundFrom = 0;
    private float roundTime = 0;
    private bool lerpingBeforeLightning = false;

    private Transform cam;

    public void TurnLookOn()
	{
		TurnOn();
	}
	
	public void TurnOn()
	{

        lerping = true;
        roundUp = false;
	}

    /// <summary>
    /// Used as the ForEach callback on the tweens found by id.
    /// </summary>
    public void Stop(IHOTweenComponent tween)
    {
        tween.Pause();
        tween.Kill();
    }

	public void TurnOff()
	{
        // Kills any running lightning flash before stopping the lerp.
        HOTween.GetTweensById("LightningStrike", false).ForEach(Stop);

        lerping = false;
	}

    /// <summary>
    /// Reapplies lmLast, the last lightmap value computed by UpdateTarget, to the configured
    /// materials.
    /// </summary>
    public void RefreshMaterials()
    {
        UpdateLightmapValues(lmLast);
    }

    /// <summary>
    /// Jumps straight to the value: the target is set and applied with t = 1, so no blending
    /// happens and lerping need not be on.
    /// </summary>
    public void SetValues(float value)
    {
        SetTargetValue(value);
        UpdateTarget(1.0f);
    }

    /// <summary>
    /// Writes to sharedMaterials, so every renderer sharing those materials is tinted as well.
    /// </summary>
    private void UpdateLightmapTint(Color color)
    {
        Debug.Log("UpdateLightmapTint: " + color);
        foreach (SkinnedMeshRenderer rend in tintSkinnedMeshRenderers)
        {
            if (rend != null)
            {
                foreach (Material mat in rend.sharedMaterials)
                {
                    if (mat != null)
                    {
                        mat.SetColor("_Color", color);
                    }
                }
            }
        }
    }

	private void UpdateLightmapValues(float value)
	{
        // When any renderer is listed, its shared materials are used and lightMappedMaterials is
        // ignored entirely.
        if (lightMappedRenderers.Length  >0)
        {
            foreach(MeshRenderer rend in lightMappedRenderers)
            {
                if (rend != null)
                {
                    foreach (Material mat in rend.sharedMaterials)
                    {
                        if (mat != null)
                        {
                            mat.SetFloat("_LightMapLerp", value);
                        }
                    }
                }
            }
        }
        else
        {
            for(int i = 0; i < lightMappedMaterials.Length; i++)
            {
                lightMappedMaterials[i].SetFloat("_LightMapLerp", value);
            }
        }
	}

	/// <summary>
	/// Draws the horizontal directions last computed in ANGLE mode from the main camera: red for
	/// camera forward, green toward from, blue toward to, yellow for the path. Blue (length 2) and
	/// yellow (length 4) point the same way, since pathDir is computed like toDir, and the
	/// differing lengths keep both visible.
	/// </summary>
	void OnDrawGizmos()
	{
        if (Camera.main != null)
        {
            Vector3 p = Camera.main.transform.position;

            Gizmos.color = Color.red;
            Gizmos.DrawLine(p, p + camDir.normalized * 3);
            Gizmos.DrawCube(p + camDir.normalized * 3, Vector3.one * 0.1f);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(p, p + fromDir.normalized * 3);
            Gizmos.DrawCube(p + fromDir.normalized * 3, Vector3.one * 0.1f);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(p, p + toDir.normalized * 2);
            Gizmos.DrawCube(p + toDir.normalized * 2, Vector3.one * 0.1f);

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(p, p + pathDir.normalized * 4);
            Gizmos.DrawCube(p + pathDir.normalized * 4, Vector3.one * 0.1f);
        }
	}

    /// <summary>
    /// Captures the scene's present setting as the blend start and resets time, so UpdateTarget
    /// blends from that snapshot. Update calls this every frame, so each frame's blend starts from
    /// wherever the previous frame left the setting.
    /// </summary>
    void SetTargetValue(float value)
    {
        currentValue = value;

        if (lerpType == FogLerpType.FAR)
        {
            fogTarget = Mathf.Lerp(fromDistance, toDistance, value);
            fogCurrent = RenderSettings.fogEndDistance;
        }
        else if (lerpType == FogLerpType.NEAR)
        {
            fogTarget = Mathf.Lerp(fromDistance, toDistance, value);
            fogCurrent = RenderSettings.fogStartDistance;
        }
        else if (lerpType == FogLerpType.COLOR)
        {
            colorTarget = Color.Lerp(fromColor, toColor, value);
            colorCurrent = RenderSettings.fogColor;
        }
        else if (lerpType == FogLerpType.COLORANDSKY)
        {
            colorTarget = Color.Lerp(fromColor, toColor, value);
            colorCurrent = RenderSettings.fogColor;
        }
        else if (lerpType == FogLerpType.DIRECTIONAL)
        {
            colorTarget = Color.Lerp(fromColor, toColor, value);

            if (directional != null)
            {
                colorCurrent = directional.color;
            }
            else
            {
                colorCurrent = fromColor;
            }

            tintTarget = Color.Lerp(fromTint, toTint, value);

            if (tintSkinnedMeshRenderers.Length > 0)
            {
                // Only the first skinned renderer's first material is sampled as the tint start,
                // though UpdateLightmapTint writes every material.
                tintCurrent = tintSkinnedMeshRenderers[0].sharedMaterial.GetColor("_Color");
            }
            else
            {
                tintCurrent = fromTint;
            }
        }
        else if (lerpType == FogLerpType.LIGHTMAPS)
        {

            lmTarget = Mathf.Lerp(fromValue, toValue, value);

            // Start value comes from the first renderer's first material, else the first listed
            // material; with neither, lmCurrent keeps its previous value.
            if (lightMappedRenderers.Length > 0)
            {
                lmCurrent = lightMappedRenderers[0].sharedMaterials[0].GetFloat("_LightMapLerp");
            }
            else if (lightMappedMaterials.Length > 0)
            {
                lmCurrent = lightMappedMaterials[0].GetFloat("_LightMapLerp");
            }
        }

        time = 0;
    }

    /// <summary>
    /// Applies the blend at fraction t to the active setting, where 0 is the snapshot taken by
    /// SetTargetValue and 1 is the target. Values of t above 1 are clamped by the Lerp calls.
    /// </summary>
    void UpdateTarget(float t)
    {
        if (lerpType == FogLerpType.FAR)
        {
            RenderSettings.fogEndDistance = Mathf.Lerp(fogCurrent, fogTarget, t);
        }

        if (lerpType == FogLerpType.NEAR)
        {
            RenderSettings.fogStartDistance = Mathf.Lerp(fogCurrent, fogTarget, t);
        }

        if (lerpType == FogLerpType.COLOR)
        {
            RenderSettings.fogColor = Color.Lerp(colorCurrent, colorTarget, t);
        }

        if (lerpType == FogLerpType.DIRECTIONAL)
        {
            if (directional != null)
            {
                directional.color = Color.Lerp(colorCurrent, colorTarget, t);
            }

            if (tintRenderers == true)
            {
                UpdateLightmapTint(Color.Lerp(tintCurrent, tintTarget, t));
            }

            // SetValues always passes t = 1, so in DIRECTIONAL mode with onArriveDisable it also
            // turns lerping off through TurnOff.
            if ((t >= 1.0f || currentValue >= 1.0f) && onArriveDisable == true)
            {
                TurnOff();
            }
        }

        if (lerpType == FogLerpType.COLORANDSKY)
        {
            RenderSettings.fogColor = Color.Lerp(colorCurrent, colorTarget, t);
            // The sky follows the fog: the main camera's background takes the fog colour just
            // applied.
            Camera.main.GetComponent<Camera>().backgroundColor = RenderSettings.fogColor;
        }

        if (lerpType == FogLerpType.LIGHTMAPS)
        {
            lmLast = Mathf.Lerp(lmCurrent, lmTarget, t);
            UpdateLightmapValues(lmLast);
        }
    }

    /// <summary>
    /// Only COLOR and COLORANDSKY respond, and a call while a flash is running is ignored. The
    /// tween runs two loops of length / 2 each, out to lightningColor and back, so a length of 1
    /// gives a 1 second flash.
    /// </summary>
    public void FlashLightning(float length)
    {
        if (lerpType == FogLerpType.COLOR || lerpType == FogLerpType.COLORANDSKY)
        {
            if (!HOTween.IsTweening("LightningStrike"))
            {
                float time = length * 0.5f;

                // Lerping is paused so Update's blend does not overwrite the flash; the prior
                // state is kept for CompleteFogColorTween.
                lerpingBeforeLightning = lerping;
                lerping = false;
                // The tween starts from the present fog colour, so the flash returns to it.
                fogColorCurrent = RenderSettings.fogColor;

                TweenParms parms = new TweenParms().Id("LightningStrike").
                    Prop("fogColorCurrent", lightningColor).Ease(EaseType.EaseOutCubic).
                    Loops(2, LoopType.YoyoInverse).
                    OnUpdate(UpdateFogColorTween).OnComplete(CompleteFogColorTween);

                HOTween.To(this, time, parms);
            }
        }
    }

    public void CompleteFogColorTween()
    {
        // Resumes lerping if it was on before the flash; the OR keeps a TurnOn made during the
        // flash from being undone.
        lerping = lerping || lerpingBeforeLightning;
        Debug.Log("Done with Lightning");        
    }

    /// <summary>
    /// Called on every tween step; it sets the camera background even in COLOR mode.
    /// </summary>
    public void UpdateFogColorTween()
    {
        Debug.Log("Updating Lightning: " + fogColorCurrent);
        RenderSettings.fogColor = fogColorCurrent;
        Camera.main.backgroundColor = fogColorCurrent;        
    }

	void Update()
	{
		if (lerping == true)
        {
            if (lerpMode == FogLerpMode.DISTANCE)
            {
                // DISTANCE mode requires from, to and distanceLerpTransform to be assigned.
                float disFrom = Vector3.Distance(from.position, distanceLerpTransform.position);
                float disTo = Vector3.Distance(to.position, distanceLerpTransform.position);

                // For example, 3 units from from and 1 unit from to gives 3 / 4 = 0.75. This is a
                // ratio of distances, so it stays within 0-1 even off the line between the points.
                float value = (disFrom) / (disFrom + disTo);   // relative position between distances a & b, 0-1

                SetTargetValue(value);
            }
            else if (lerpMode == FogLerpMode.ANGLE)
            {
                // The camera is re-read every frame, so a change of main camera is followed.
                cam = Camera.main.transform;

                if (roundUp == false)
                {
                    fromDir = from.position - cam.position;
                    // All directions are flattened to the horizontal plane, so only yaw counts.
                    fromDir.y = 0;

                    toDir = to.position - cam.position;
                    toDir.y = 0;

                    pathDir = to.position - cam.position;
                    pathDir.y = 0;

                    camDir = cam.forward;
                    camDir.y = 0;



                    // Each dot is the cosine of a horizontal angle against the direction to to, so
                    // angleDisTo is 1 whenever toDir is non-zero.
                    float angleDif = Vector3.Dot(pathDir.normalized, camDir.normalized);
                    float angleDisFrom = Vector3.Dot(pathDir.normalized, fromDir.normalized);
                    float angleDisTo = Vector3.Dot(pathDir.normalized, toDir.normalized);


                    // Example: with from 90° away from to, angleDisFrom is 0, and a camera 60°
                    // from to has cosine 0.5, giving 0.5. InverseLerp clamps, so looking beyond
                    // from gives 0.
                    float lerp = Mathf.InverseLerp(angleDisFrom, angleDisTo, angleDif);

                    // Near the end, and only with onArriveDisable, the round-up branch takes over;
                    // this frame sets no new target.
                    if ((1.0f - lerp) <= onArriveZone && onArriveDisable == true)
                    {
                        roundUp = true;
                        roundTime = 0.0f;
                        roundFrom = lerp;
                    }
                    else
                    {
                        SetTargetValue(lerp);
                    }
                }
                else
                {

                    roundTime += Time.deltaTime;                    
                    // Lerp clamps roundTime at 1, so the value reaches 1 one second after round-up
                    // began.
                    SetTargetValue(Mathf.Lerp(roundFrom, 1.0f, roundTime));
                }

            }
			
			// SetTargetValue resets time to 0 on every frame it runs, so each frame closes
			// deltaTime * 4 of the remaining gap: about 6.7% at 60 fps, an exponential ease. A
			// frame without a new target continues the previous blend.
			if (time < 1.0f)
			{
				time += Time.deltaTime * 4.0f;
				
				UpdateTarget(time);
			}
		}
	}
}
