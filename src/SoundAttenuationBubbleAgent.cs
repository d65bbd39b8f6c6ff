/*
 * Exposes two public fields and an editor gizmo centred on this object's world position.
 */
using UnityEngine;

public class SoundAttenuationBubbleAgent : MonoBehaviour {

	public bool inThisBubble;
	public float bubbleMax = 15.0f;

	public SoundAttenuationBubbleAgent() {
	}

	private void OnDrawGizmosSelected() {
		Gizmos.color = Color.green;
		// The sphere's radius is bubbleMax itself, so changing it resizes the drawn zone.
		Gizmos.DrawWireSphere(transform.position, bubbleMax);
	}
}
