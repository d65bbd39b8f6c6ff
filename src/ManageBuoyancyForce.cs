/*
 * Makes a floating object sink: Sink stops buoyancy and hands the body to physics, and from then
 * on Update tips it and pushes it down every frame.
 */
using UnityEngine;
using IxdaRen.DynamicWaterSystem;

public class ManageBuoyancyForce : MonoBehaviour {

	private bool sinking;

	public void Sink(){
		this.GetComponent<BuoyancyForce>().enabled=false;
		this.GetComponent<BuoyancyForce>().Density=2000.0f;
		this.GetComponent<Rigidbody>().isKinematic=false;
		this.sinking=true;
		// Two seconds later, the box collider becomes solid instead of a trigger.
		Invoke("Trigger",2f);



	}
	private void Trigger(){
		this.GetComponentInChildren<BoxCollider>().isTrigger=false;
	}

	public void Update(){
		if (this.sinking){
			GetComponent<Rigidbody>().AddTorque(Vector3.right*100.0f*Time.deltaTime,ForceMode.Impulse);
			GetComponent<Rigidbody>().AddForce(-Vector3.up*5.0f*Time.deltaTime,ForceMode.Impulse);
		}
			
		
	}


}
