/*
 * When a RadGameBall enters, contracts or expands the pillar as shouldContract says. It then
 * disables its own collider so it fires only once; Nebula.Start assigns the pillar.
 */
using UnityEngine;

public class NebulaTrigger : MonoBehaviour {
	public Pillar pillar;
	public bool shouldContract = true;

	void OnTriggerEnter(Collider other) {
		Debug.Log("ContractTrigger triggered by " + other.name);
		RadGameBall rgb = other.GetComponent<RadGameBall>();

		if (rgb != null) {
			if (shouldContract) {
				pillar.Contract();
			}
			else {
				pillar.Expand();
			}
			GetComponent<Collider>().enabled = false;
		}
	}
}
