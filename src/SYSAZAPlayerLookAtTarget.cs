/*
 * Turns the first-person camera from its current rotation to face targetObject over the given
 * seconds, as a coroutine. The goal direction is fixed at the start, and each frame an eased
 * fraction blends the start and goal rotations through sysazaFPS.
 */
using UnityEngine;
using System.Collections;
using AC;

public class SYSAZAPlayerLookAtTarget : MonoBehaviour {

	public GameObject targetObject;

	public void LookAtTarget(int time){
		LookAtTarget ((float)time);
	}

	public void LookAtTarget(float time) {
		// Stops any earlier turn first so two coroutines do not fight over the camera.
		StopCoroutine ("DoLook");
		StartCoroutine ("DoLook", time);
	}
	
	IEnumerator DoLook (float time) {
		Quaternion lookAt = Quaternion.LookRotation(targetObject.transform.position - KickStarter.sysazaFPS.fpCam.transform.position);
		
		Quaternion fromRot = KickStarter.sysazaFPS.fpCam.transform.rotation;
		
		Holoville.HOTween.TweenVar ease = new Holoville.HOTween.TweenVar(0f, 1f, 1f, Holoville.HOTween.EaseType.EaseInOutSine);
		
		float t = 0f;
		
		while (t < 1f) {
			t += Time.deltaTime / time;
			Quaternion rot = Quaternion.Lerp(fromRot, lookAt, ease.Update(t));
			KickStarter.sysazaFPS.SetCameraRotationX(rot);
			KickStarter.sysazaFPS.SetCameraRotationY(rot);
			yield return null;
		}
		yield return null;
	}
}
