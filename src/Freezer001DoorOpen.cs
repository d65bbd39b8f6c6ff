/*
 * Toggles a door on each Hit by playing one animation clip forward or backward, with doorOpen
 * recording which way it last played.
 */
using UnityEngine;

public class Freezer001DoorOpen : MonoBehaviour {

	private bool doorOpen = false;
	void Start () {
	
	}
	
	void Update () {

	}

	public void Hit(GameObject obj){
		Debug.Log ("In Hit Method!");
		if( doorOpen ){
			this.GetComponent<Animation>()["fridge_001_door_open"].speed = -1;
			// Backward play starts from the clip's end, so the door swings from open to shut.
			this.GetComponent<Animation>()["fridge_001_door_open"].time = this.GetComponent<Animation>()["fridge_001_door_open"].length;
			this.GetComponent<Animation>().Play("fridge_001_door_open");
			doorOpen = false;
		}else{
			this.GetComponent<Animation>()["fridge_001_door_open"].speed = 1;
			this.GetComponent<Animation>()["fridge_001_door_open"].time = 0;
			this.GetComponent<Animation>().Play("fridge_001_door_open");
			doorOpen = true;
		}
	}
}
