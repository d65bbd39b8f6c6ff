/*
 * Holds a picnic reference and exposes an EatTrigger method whose body does nothing.
 */
using UnityEngine;

public class PugEatTrigger : MonoBehaviour {
	public PicnicAnimationControl picnic;
	public void EatTrigger() {
	}
}
