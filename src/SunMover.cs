/*
 * Spins the object about its up axis by an ever-growing per-frame angle.
 */
using UnityEngine;

public class SunMover : MonoBehaviour {

	float r = 0;

	void Start() {
	
	}

	void Update() {

		r += Time.deltaTime/50000;
		transform.Rotate ( Vector3.up, r  ) ;

	}

}
