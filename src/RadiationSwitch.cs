/*
 * Sets the On parameter of the first Animator found on this object or its children.
 */
using UnityEngine;

public class RadiationSwitch : MonoBehaviour {

	public void TurnOn() {
		GetComponentInChildren<Animator>().SetBool("On",true);
	}

	public void TurnOff() {
		GetComponentInChildren<Animator>().SetBool("On",false);
	}
}
