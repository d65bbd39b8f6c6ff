/*
 * Attaches this object's PositionAtTarget to the first-person camera, or detaches it and moves the
 * object back to the origin.
 */
using UnityEngine;

public class ControlCameraFollowForUnderwater : MonoBehaviour 
{
	public void AttachToCamera(){
		GetComponent<PositionAtTarget>().target = AC.KickStarter.sysazaFPS.fpCam.transform;
	}
	
	public void Release(){
		GetComponent<PositionAtTarget>().target = null;
		transform.position = Vector3.zero;
	}
}
