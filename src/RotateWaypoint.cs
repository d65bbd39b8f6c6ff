/*
 * Sets target's local rotation to localRotation when a collider tagged Human enters this trigger.
 */
using UnityEngine;

public class RotateWaypoint : MonoBehaviour {
	
	public Transform target;
	public Vector3 localRotation;
	
	void OnTriggerEnter( Collider other ) {
		if( other.CompareTag("Human")){
			target.localEulerAngles = localRotation;
		}
	}
}
