/*
 * Opens or closes a door on each Hit by playing the same clip forward or in reverse, flipping
 * doorOpen each time.
 */
using UnityEngine;

public class Fridge001DoorOpen : MonoBehaviour {

	bool doorOpen = false;
	public void Hit(GameObject obj){
		Debug.Log ("In Hit Method!");
		if( doorOpen ){
			this.GetComponent<Animation>()["fridge_001_door_open"].speed = -1;
			this.GetComponent<Animation>()["fridge_001_door_open"].time = this.GetComponent<Animation>()["fridge_001_door_open"].length;
			this.GetComponent<Animation>().Play("fridge_001_door_open");
			doorOpen = false;
		}else{
			// Forward play restarts at time 0, so a close still running is replaced by a full
			// opening swing.
			this.GetComponent<Animation>()["fridge_001_door_open"].speed = 1;
			this.GetComponent<Animation>()["fridge_001_door_open"].time = 0;
			this.GetComponent<Animation>().Play("fridge_001_door_open");
			doorOpen = true;
		}
	}
}
