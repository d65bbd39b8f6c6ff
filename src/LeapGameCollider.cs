/*
 * Disables its own collider when radGame's ridden animal enters, so it reacts only once.
 */
using UnityEngine;

public class LeapGameCollider : MonoBehaviour {
	public RadiationGame radGame;

	void OnTriggerEnter(Collider other) {
		RadiationAnimal r = other.GetComponent<RadiationAnimal>();
		if (r != null && r == radGame.ridingAnimal) {
			GetComponent<Collider>().enabled = false;
		}
	}
}
