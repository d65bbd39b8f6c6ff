/*
 * Plays the clap sound when this hand's trigger touches the collider assigned as otherHand.
 * Nothing plays if either reference is unset.
 */
using UnityEngine;

public class JalmeraClapSound : MonoBehaviour {
	
	public SphereCollider otherHand;
	public ManagedSound jalmeraClapSound;

	void OnTriggerEnter (Collider collider) {
		if(otherHand != null && jalmeraClapSound != null && collider == otherHand){
			jalmeraClapSound.Play();
		}
	}
}
