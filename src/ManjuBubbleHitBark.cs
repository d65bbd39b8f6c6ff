/*
 * When a collider tagged Bubble enters, this triggers the picnic bark and destroys the bubble's
 * object.
 */
using UnityEngine;

public class ManjuBubbleHitBark : MonoBehaviour {
	public PicnicAnimationControl picnicAnim;
	void OnTriggerEnter (Collider collider) {
		if(collider.tag == "Bubble") {
			if(picnicAnim != null) {
				picnicAnim.Bark ();
			}
			Destroy (collider.gameObject);
		}
	}
}
