/*
 * Rotates this transform between two Euler orientations. Start snaps to the one matching `on`.
 * PullLever stops any running transition and slerps toward the opposite state over the given
 * seconds, and `on` is updated only when a transition ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeverControl : MonoBehaviour {
	
	public Vector3 offRotation;
	public Vector3 onRotation;
	private Transform myTransform;
	private float transitionTime = 2f;
	public bool on;
	private Coroutine leverRoutine;

	void Start () {
		myTransform = transform;
		if(on){
			myTransform.rotation = Quaternion.Euler(onRotation);
		}
		else{
			myTransform.rotation = Quaternion.Euler(offRotation);
		}
	}

	private void PullLever (int time) {
		// The whole-second int becomes the duration used by LeverTransition.
		transitionTime = time;
		if(leverRoutine != null){
			StopCoroutine(leverRoutine);
		}
		if(on){
			leverRoutine = StartCoroutine(LeverTransition(offRotation));
		}
		else{
			leverRoutine = StartCoroutine(LeverTransition(onRotation));
		}
	}

	/// <summary>
	/// Slerp clamps its fraction, so the frame where t passes transitionTime lands exactly on the
	/// target. Unity's Quaternion == tests for near-equality, so reaching either end sets `on`,
	/// while a stopped transition leaves it unchanged.
	/// </summary>
	IEnumerator LeverTransition (Vector3 targetRot) {
		float t = 0;
		Quaternion startRot = myTransform.rotation;
		while(t < transitionTime){
			t += Time.deltaTime;
			myTransform.rotation = Quaternion.Slerp(startRot, Quaternion.Euler(targetRot), t/transitionTime);
			yield return null;
		}
		if(myTransform.rotation == Quaternion.Euler(onRotation)){
			on = true;
		}
		else if(myTransform.rotation == Quaternion.Euler(offRotation)){
			on = false;
		}
		yield return null;
	}
}
