/*
 * Poses the object at sampleAt seconds into animationClip at Start: its state is enabled, sampled
 * once and disabled again. The clip is first added to the Animation component, with an error
 * logged, if it is missing.
 */
using UnityEngine;

public class ResetAnimationTime : MonoBehaviour {
	public AnimationClip animationClip;
	public float sampleAt = 0.01f;
	void Start()
	{	
		if(GetComponent<Animation>()[animationClip.name] == null)
		{
			Debug.LogError("Trying to play an animation : "+animationClip.name+" but it isn't in the animation list. I will add it, this time, though you should add it manually.");
			GetComponent<Animation>().AddClip(animationClip,animationClip.name);
		}
		AnimationState sampler = GetComponent<Animation>()[animationClip.name];
		sampler.time = sampleAt;
		sampler.enabled =true;
		GetComponent<Animation>().Sample();
		sampler.enabled = false;
	}
}
