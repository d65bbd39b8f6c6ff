/*
 * Moves the Light on this object between the state it had at Awake and the state of the
 * directional1 FakeLight. The Settings methods copy position, rotation, intensity, color and
 * culling mask at once. The Blend methods tween the first four with HOTween over
 * lightBlendDuration using sine in-out easing. The culling mask is switched when the blend starts.
 */
using UnityEngine;
using Holoville.HOTween;


public class DirectionalLightManager : MonoBehaviour
{
	public FakeLight directional1;
	
	private Vector3 origPosition;
	private Quaternion origRotation;
	private float origIntensity;
	private Color origColor;
	private int origCullingMask;
	
	public float lightBlendDuration = 3f;

	public void Awake()
	{
		// Snapshot of the light's starting state, which Directional0Settings and BlenDirectional0
		// restore.
		origPosition = GetComponent<Light>().transform.position;
		origRotation = GetComponent<Light>().transform.rotation;
		origIntensity = GetComponent<Light>().intensity;
		origColor = GetComponent<Light>().color;
		origCullingMask = GetComponent<Light>().cullingMask;
	}
	
	public void Directional0Settings()
	{
		GetComponent<Light>().transform.position = origPosition;
		GetComponent<Light>().transform.rotation = origRotation;
		GetComponent<Light>().intensity = origIntensity;
		GetComponent<Light>().color = origColor;
		GetComponent<Light>().cullingMask = origCullingMask;
	}
	
	public void Directional1Settings()
	{
		GetComponent<Light>().transform.position = directional1.transform.position;
		GetComponent<Light>().transform.rotation = directional1.transform.rotation;
		GetComponent<Light>().intensity = directional1.intensity;
		GetComponent<Light>().color = directional1.color;
		GetComponent<Light>().cullingMask = directional1.cullingMask;
	}
	
	public void BlendDirectional1()
	{
		// Each property gets its own tween on the same duration and easing, so all four change
		// together.
		TweenParms p = new TweenParms ().
			Prop("position", directional1.transform.position).
		 	Ease (EaseType.EaseInOutSine);
		
		HOTween.To (GetComponent<Light>().transform, lightBlendDuration, p);
		
		p = new TweenParms ().
			Prop("rotation", directional1.transform.rotation).
		 	Ease (EaseType.EaseInOutSine);


		HOTween.To (GetComponent<Light>().transform, lightBlendDuration, p);
		
		p = new TweenParms ().
			Prop("intensity", directional1.intensity).
		 	Ease (EaseType.EaseInOutSine);
		
		HOTween.To (GetComponent<Light>(), lightBlendDuration, p);
		
		p = new TweenParms ().
			Prop("color", directional1.color).
		 	Ease (EaseType.EaseInOutSine);
		
		HOTween.To (GetComponent<Light>(), lightBlendDuration, p);
		
		// The culling mask is an integer bitmask, so it is set right away rather than tweened.
		GetComponent<Light>().cullingMask = directional1.cullingMask;
	}
		
	/// <summary>
	/// Mirrors BlendDirectional1 and tweens back to the values recorded in Awake.
	/// </summary>
	public void BlenDirectional0()
	{
		TweenParms p = new TweenParms ().
			Prop("position", origPosition).
		 	Ease (EaseType.EaseInOutSine);
		
		HOTween.To (GetComponent<Light>().transform, lightBlendDuration, p);
		
		p = new TweenParms ().
			Prop("rotation", origRotation).
		 	Ease (EaseType.EaseInOutSine);


		HOTween.To (GetComponent<Light>().transform, lightBlendDuration, p);
		
		p = new TweenParms ().
			Prop("intensity", origIntensity).
		 	Ease (EaseType.EaseInOutSine);
		
		HOTween.To (GetComponent<Light>(), lightBlendDuration, p);
		
		p = new TweenParms ().
			Prop("color", origColor).
		 	Ease (EaseType.EaseInOutSine);
		
		HOTween.To (GetComponent<Light>(), lightBlendDuration, p);
		
		GetComponent<Light>().cullingMask = origCullingMask;
	}
}
