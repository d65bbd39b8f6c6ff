/*
 * Finds the FPS camera rig through AC.KickStarter.sysazaFPS and its SmoothFollow component,
 * retrying each frame until both are found. Start turns off player following.
 * StartFollowingJalmera points SmoothFollow at jalmeraCollect and uses HOTween to ease its
 * distance and damping values toward their final values over startFollowJalmeraTime seconds.
 * StopFollowingJalmera only clears the flag.
 */
using UnityEngine;
using Holoville.HOTween;

public class RadiationCameraManager : MonoBehaviour {
	
	public TDCFPS tdcfps;
	public JalmeraCollectStars jalmeraCollect;
	public bool isFollowingJalmera;
	public SmoothFollow smoothFollow;
	public float startFollowJalmeraTime = 2f;
	
	void Start() {
		GetReferences();
		// Start is called explicitly here so the rig is set up before following is switched off.
		tdcfps.Start();
		
		tdcfps.FollowPlayerOff();
		
		isFollowingJalmera = false;
	}
	
	void Update() {
		GetReferences();
	}
	
	void GetReferences() {
		if(tdcfps == null) {
			tdcfps = AC.KickStarter.sysazaFPS;
		}
		
		if(tdcfps != null && tdcfps.fpCam != null && smoothFollow == null) {
			smoothFollow = tdcfps.fpCam.GetComponent<SmoothFollow>();
		}

	}
	
	public void StartFollowingJalmera() {
		// This local shadows the field and is fetched fresh from KickStarter, so it does not rely
		// on GetReferences having succeeded.
		var smoothFollow = AC.KickStarter.sysazaFPS.fpCam.GetComponent<SmoothFollow>();
		smoothFollow.lookOffset = Vector3.up * 0.03f;
		smoothFollow.height = 0.07f;
		// Starts from the camera's current distance so there is no jump, then tweens down to 0.3.
		smoothFollow.distance = Vector3.Distance(AC.KickStarter.sysazaFPS.fpCam.transform.position, jalmeraCollect.transform.position);
		smoothFollow.rotationDamping = 200;
		smoothFollow.heightDamping = 200;
		smoothFollow.followDamping = 200;
		// Very high damping makes the camera snap at first, and the tweens below ease each value
		// down to its final one.
		smoothFollow.lookDamping = 200;
		
		HOTween.To(smoothFollow, startFollowJalmeraTime, "distance", 0.3f, false, EaseType.EaseInOutQuad, 0f);
		HOTween.To(smoothFollow, startFollowJalmeraTime, "rotationDamping", 3f, false, EaseType.EaseOutExpo, 0f);
		HOTween.To(smoothFollow, startFollowJalmeraTime, "heightDamping", 57f, false, EaseType.EaseOutExpo, 0f);
		HOTween.To(smoothFollow, startFollowJalmeraTime, "followDamping", 2f, false, EaseType.EaseOutExpo, 0f);
		HOTween.To(smoothFollow, startFollowJalmeraTime, "lookDamping", 0.5f, false, EaseType.EaseOutExpo, 0f);
		
		
		smoothFollow.target = jalmeraCollect.transform;
		
		smoothFollow.enabled = true;
		isFollowingJalmera = true;
	}
	
	/// <summary>
	/// Only clears the flag; the SmoothFollow settings and target are left as they are.
	/// </summary>
	public void StopFollowingJalmera() {
		isFollowingJalmera = false;
	}
	
}
