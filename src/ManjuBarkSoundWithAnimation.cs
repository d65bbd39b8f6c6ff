/*
 * Plays the assigned bark sound when called, and does nothing if none is set.
 */
using UnityEngine;

public class ManjuBarkSoundWithAnimation : MonoBehaviour {
	public ManagedSound barkSound;
	
	public void BarkSound () {
		if(barkSound != null) {
			barkSound.Play ();
		}
	}
}
