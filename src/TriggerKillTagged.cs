/*
 * Destroys any object entering this trigger whose tag matches tagToKill, which falls back to
 * Untagged when left empty.
 */
using UnityEngine;

public class TriggerKillTagged : MonoBehaviour {
	public string tagToKill = string.Empty;
	
	void OnTriggerEnter(Collider other) {
		if (tagToKill == string.Empty) {
			tagToKill = "Untagged";
		}
		
		if (other.CompareTag(tagToKill)){
			Destroy(other.gameObject);
		}
	}
}
