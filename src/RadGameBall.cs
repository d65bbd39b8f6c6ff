/*
 * Adds a constant downward force scaled by gravityPower on every physics step, and hides the ball,
 * moving it back to the origin, once it drops below deathY.
 */
using UnityEngine;

public class RadGameBall : MonoBehaviour {
	
	private Transform myTransform;
	private Rigidbody myRB;
	
	public float deathY = -30;
	public float gravityPower = 0.01f;
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
		myRB = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {
		if(myTransform.position.y < deathY) {
			myTransform.position = Vector3.zero;
			gameObject.SetActive(false);
		}
	}
	
	void FixedUpdate() {
		// With gravityPower 0.01 this is a force of -0.0981 along y, so the acceleration it gives
		// depends on the Rigidbody's mass.
		myRB.AddForce(Vector3.up * (-9.81f * gravityPower), ForceMode.Force);
	}
	
}
