/*
 * Rotates the object about its local Z axis each frame, at a rate blended between two speed
 * factors according to where distance falls between two distances.
 */
using UnityEngine;

public class PinWheelSpinner : MonoBehaviour {
	float spinAngle;
	float distance;
	
	public float minSpinSpeedFactor = 1.0f;
	public float maxSpinSpeedFactor = 3.0f;
	public float minSpinSpeedDistance = 1.0f;
	public float maxSpinSpeedDistance = 3.0f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// InverseLerp clamps to 0..1, so with the defaults a distance of 1 or less gives 1 degree
		// per second, and a distance of 2 gives 2 degrees per second.
		spinAngle = Mathf.Lerp(minSpinSpeedFactor, maxSpinSpeedFactor, Mathf.InverseLerp(minSpinSpeedDistance, maxSpinSpeedDistance, distance)) * Time.deltaTime;
		transform.Rotate (new Vector3(0, 0, spinAngle), Space.Self);
	}
}
