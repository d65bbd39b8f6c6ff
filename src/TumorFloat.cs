/*
 * Makes the object float in one of two modes picked by isPhysicsStyle: a physics coroutine started
 * once in Start, or per-frame wave drift in Update.
 */
using UnityEngine;
using System.Collections;

public class TumorFloat : MonoBehaviour {

	public bool isPhysicsStyle = true;
	public float torqueFactor = 10.0f;

	// Use this for initialization
	void Start () {
		if (isPhysicsStyle) {
			StartCoroutine("TorqueIt");
		}
	}

	/// <summary>
	/// Each endless cycle pushes for one second, rests three, pushes the opposite way for one
	/// second and rests three, so about eight seconds in all.
	/// </summary>
	IEnumerator TorqueIt() {
		while (true) {
			float time = 0.0f;
			while (time < 1.0f) {
				GetComponent<Rigidbody>().AddTorque(Vector3.right * Time.deltaTime * torqueFactor);
				GetComponent<Rigidbody>().AddForce(Vector3.forward * Time.deltaTime * torqueFactor, ForceMode.Acceleration);
				
				time += Time.deltaTime;
				yield return null;
			}
			yield return new WaitForSeconds(3.0f);
			
			time = 0.0f;
			while (time < 1.0f) {
				GetComponent<Rigidbody>().AddTorque(-Vector3.right * Time.deltaTime * torqueFactor);
				GetComponent<Rigidbody>().AddForce(-Vector3.forward * Time.deltaTime * torqueFactor, ForceMode.Acceleration);
				
				time += Time.deltaTime;
				yield return null;
			}
			yield return new WaitForSeconds(3.0f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!isPhysicsStyle) {
			Vector3 movement = Vector3.zero;
			// Each axis adds a slow and a fast wave, so x stays within ±0.1 before the deltaTime
			// scaling.
			movement.x = Mathf.Sin(Time.time * 0.5f) * 0.07f;
			movement.x += Mathf.Cos(Time.time * 2f) * 0.03f;
			movement.y += Mathf.Sin(Time.time * 0.5f + 0.3f) * 0.15f;
			movement.y += Mathf.Cos(Time.time * 2.2f + 0.1f) * 0.03f;
			movement.z += Mathf.Cos(Time.time * 0.5f + 0.2f) * 0.05f;
			movement.z += Mathf.Sin(Time.time * 3.1f + 0.1f) * 0.01f;
			
			transform.Translate(movement * Time.deltaTime);
			transform.Rotate(movement.z * Time.deltaTime, movement.x * Time.deltaTime, movement.y * Time.deltaTime);
		}
	}
}
