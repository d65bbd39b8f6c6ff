/*
 * Shrinks the player's capsule collider and lowers the first-person camera to match. It also
 * tightens the camera's clip planes and turns off head bob. UnShrink restores the saved values.
 * Shrink must run first, because the originals are recorded only there.
 */
using UnityEngine;
using AC;

public class ShrinkPlayer : MonoBehaviour {

	CapsuleCollider myCollider;

	float origColliderRadius;
	float origColliderHeight;
	public float colliderRadius = 0.02f;
	public float colliderHeight = 0.07f;

	float origCamNearClip;
	float origCamFarClip;
	public float camNearClip = 0.01f;
	public float camFarClip = 20f;

	Vector3 origCamLocalPos;

	public void Shrink()
	{
		origColliderRadius = GetComponent<CapsuleCollider>().radius;
		origColliderHeight = GetComponent<CapsuleCollider>().height;
		origCamNearClip = KickStarter.sysazaFPS.fpCam.GetComponent<Camera>().nearClipPlane;
		origCamFarClip = KickStarter.sysazaFPS.fpCam.GetComponent<Camera>().farClipPlane;
		origCamLocalPos = KickStarter.sysazaFPS.fpCam.transform.localPosition;

		myCollider = GetComponent<CapsuleCollider>();
		myCollider.radius = colliderRadius;
		myCollider.height = colliderHeight;

		FirstPersonCamera cam = KickStarter.sysazaFPS.fpCam;
		cam.GetComponent<HeadBob>().enabled = false;
		cam.GetComponent<Camera>().nearClipPlane = camNearClip;
		cam.GetComponent<Camera>().farClipPlane = camFarClip;
		// The camera sits at 0.5 × 0.625 of the collider height, centred on x and z. With the
		// default height of 0.07, that puts it about 0.022 above the player's origin.
		cam.transform.localPosition = new Vector3(0, myCollider.height * 0.5f * 0.625f, 0f);

	}

	public void UnShrink()
	{
		myCollider = GetComponent<CapsuleCollider>();
		myCollider.radius = origColliderRadius;
		myCollider.height = origColliderHeight;

		FirstPersonCamera cam = KickStarter.sysazaFPS.fpCam;
		cam.GetComponent<HeadBob>().enabled = true;
		cam.GetComponent<Camera>().nearClipPlane = origCamNearClip;
		cam.GetComponent<Camera>().farClipPlane = origCamFarClip;
		cam.transform.localPosition = origCamLocalPos;
	}
}
