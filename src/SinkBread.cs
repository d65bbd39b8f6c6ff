/*
 * Sink disables buoyancy and sets drag to 20 so the bread sinks, then deactivates it after 5 s; it
 * does nothing if the object is inactive.
 */
using UnityEngine;

public class SinkBread : MonoBehaviour {

	public void Sink() {
		if (this.gameObject.activeSelf) {
			Debug.Log("Sink Bread");
			GetComponent<IxdaRen.DynamicWaterSystem.BuoyancyForce>().enabled = false;
			GetComponent<Rigidbody>().drag = 20f; 
			Invoke("Disable", 5f);
		}
	}
	
	public void Disable() {
		this.gameObject.SetActive(false);
	}
}
