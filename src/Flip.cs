/*
 * Plays a loop-the-loop motion: DoFlip tweens animationLerp from 0 to 1 over animationTimeLength.
 * Each tween update turns that value into an offset in additivePosition plus a per-update change
 * in animationLerpDelta, for other code to read. isFlipping blocks a new flip until the tween
 * completes.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Flip : MonoBehaviour {
	Transform myTransform;

	public bool isFlipping;
	public float animationLerp;
	float prevLerp;
	public float animationLerpDelta;
	public ManagedSound jalmeraLaugh;

	public float flipScale = 2f;
	public float animationTimeLength = 2f;

	public Vector3 additivePosition = Vector3.zero;

	void Awake() {
		myTransform = transform;

		isFlipping = false;
		animationLerp = 0f;
		prevLerp = animationLerp;
		animationLerpDelta = 0f;

		additivePosition = Vector3.zero;
	}

	public void DoFlip() {
		if (isFlipping) {
			return;
		}
		animationLerp = 0f;


		TweenParms parms = new TweenParms()
				.Prop("animationLerp", 1f)
				.Ease(EaseType.EaseInOutSine)
				.OnUpdate(new TweenDelegate.TweenCallback(OnFlipUpdate))
				.OnComplete(new TweenDelegate.TweenCallback(OnFlipComplete));
		HOTween.To(this, animationTimeLength, parms);
		isFlipping = true;

		// The laugh starts only if it is not already playing, after a random 0.3 to 0.7 second
		// delay.
		if (!jalmeraLaugh.source.isPlaying) {
			jalmeraLaugh.PlayDelayed(Random.Range(0.3f, 0.7f));
		}
	}

	void OnFlipUpdate() {
		// Lerp 0 gives z 0 and y 0; lerp 0.25 gives z = flipScale/2; lerp 0.5 gives y = flipScale,
		// the top of the loop.
		float t = Mathf.Sin(animationLerp * Mathf.PI * 2f);
		float u = Mathf.Cos((animationLerp + 0.5f) * Mathf.PI * 2f);
		float z = t * 0.5f * flipScale;
		float y = u * 0.5f + 0.5f;
		y *= flipScale;
		additivePosition = new Vector3(0f, y, z);
		// Change since the last update, so readers get per-step progress rather than the total.
		animationLerpDelta = animationLerp - prevLerp;
		prevLerp = animationLerp;
	}

	void OnFlipComplete() {
		isFlipping = false;
	}
}
