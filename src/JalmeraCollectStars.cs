/*
 * Slides this object in from 2 units to the left of a point just ahead of the first-person camera
 * over five seconds. When the slide ends it asks camManager to follow it. It then waits 90% of the
 * follow time before handing it stick control. While controlled, Update runs two parallel chains,
 * turning and forward motion, where stick input builds acceleration that feeds velocity, which
 * feeds a per-frame step. Each stage is clamped and damped every frame.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class JalmeraCollectStars : MonoBehaviour {
	Transform myTransform;

	public RadiationCameraManager camManager;
	public bool isControlling;
	public bool isFollowing;

	public float rotAccelPower = 0.2f;
	public float rotAccelMax = 1.2f;
	public float rotAccelDamp = 0.07f;
	public float rotVelMax = 10f;
	public float rotVelDamp = 0.07f;
	public float yawDamp = 0.07f;

	public float moveAccelPower = 0.07f;
	public float moveAccelMax = 0.5f;
	public float moveAccelDamp = 0.07f;
	public float moveVelMax = 10f;
	public float moveVelDamp = 0.07f;
	public float moveDamp = 0.07f;

	public float rotAccel;
	public float rotVel;
	public float yaw;
	public float moveAccel;
	public float moveVel;
	public float move;

	void Start() {
		myTransform = transform;

		rotAccel = 0f;
		rotVel = 0f;
		yaw = 0f;
		moveAccel = 0f;
		moveVel = 0f;
		move = 0f;

		// Target point 0.3 units along the camera's view direction.
		Vector3 t = AC.KickStarter.sysazaFPS.fpCam.transform.position + AC.KickStarter.sysazaFPS.fpCam.transform.forward * 0.3f;

		// Facing world +x means the slide from -2 on x runs along the object's own forward.
		myTransform.rotation = Quaternion.LookRotation(Vector3.right, Vector3.up);
		myTransform.localPosition = t + new Vector3(-2f, 0f, 0f);

		HOTween.To(myTransform, 5f, new TweenParms()
			.NewProp("localPosition", t)
			.Ease(EaseType.EaseOutSine)
			.OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(OnJalmeraEnter)));
	}

	void Update() {
		if (isControlling) {
			float x = OuyaIntegration.GetAxis("CursorHorizontal");
			float y = OuyaIntegration.GetAxis("CursorVertical");

			// rotation
				if (Mathf.Abs(x) > 0.05f) {
					// Dead zone of 0.05 ignores stick noise near centre.
					rotAccel += x * rotAccelPower;
				}

				rotAccel = Mathf.Clamp(rotAccel, -rotAccelMax, rotAccelMax);
				// Clamp01 keeps the damping factor between 0 and 1, so a damp value above 1 zeroes
				// the value instead of flipping its sign.
				rotAccel *= Mathf.Clamp01(1f - rotAccelDamp);

				rotVel += rotAccel;
				rotVel = Mathf.Clamp(rotVel, -rotVelMax, rotVelMax);
				rotVel *= Mathf.Clamp01(1f - rotVelDamp);

				// yaw is the degrees turned this frame; it decays each frame, so turning eases out
				// once input stops.
				yaw += rotVel * Time.deltaTime;
				yaw *= Mathf.Clamp01(1f - yawDamp);

				myTransform.Rotate(Vector3.up, yaw);

			// movement
				if (Mathf.Abs(y) > 0.15f) {
					// Movement terms are scaled by 0.01; with defaults the per-frame gain is
					// 0.0007, acceleration is capped at 0.005 and velocity at 0.1.
					moveAccel += y * moveAccelPower * 0.01f;
				}

				moveAccel = Mathf.Clamp(moveAccel, -moveAccelMax * 0.01f, moveAccelMax * 0.01f);
				moveAccel *= Mathf.Clamp01(1f - moveAccelDamp);

				moveVel += moveAccel;
				moveVel = Mathf.Clamp(moveVel, -moveVelMax * 0.01f, moveVelMax * 0.01f);
				moveVel *= Mathf.Clamp01(1f - moveVelDamp);

				move += moveVel * Time.deltaTime;
				move *= Mathf.Clamp01(1f - moveDamp);

				myTransform.Translate(Vector3.forward * move, Space.Self);
		}
	}

	void OnJalmeraEnter() {
		camManager.StartFollowingJalmera();
		StartCoroutine(WaitToControlJalmera());
	}

	IEnumerator WaitToControlJalmera() {
		// Control begins slightly before the camera finishes settling on the follow.
		yield return new WaitForSeconds(camManager.startFollowJalmeraTime * 0.9f);
		isControlling = true;
	}
}
