/*
 * Moves the character between two scene setups. Each move swaps the Animator controller, plays
 * that controller's idle state, and reparents both the character and the iPad to anchor transforms
 * with zeroed local position and rotation.
 */
using UnityEngine;

public class JalmeraCathedral : MonoBehaviour {

	public RuntimeAnimatorController atriumController;
	public RuntimeAnimatorController sanctuaryController;
	public Transform iPad;
	public Transform atriumOffset;
	public Transform sanctuaryOffset;
	public Transform characterAtriumOffset;
	public Transform characterSanctuaryOffset;

	public void MoveToAtrium () {
		// The controller is assigned before Play so that the state name is looked up in the new
		// controller. Zeroing the local pose snaps each object onto its anchor.
		GetComponent<Animator>().runtimeAnimatorController = atriumController;
		GetComponent<Animator>().Play("IdleSteps");
		transform.parent = characterAtriumOffset;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		iPad.parent = atriumOffset;
		iPad.localPosition = Vector3.zero;
		iPad.localRotation = Quaternion.identity;
	}

	public void MoveToSanctuary () {
		GetComponent<Animator>().runtimeAnimatorController = sanctuaryController;
		GetComponent<Animator>().Play("Idle");
		transform.parent = characterSanctuaryOffset;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		iPad.parent = sanctuaryOffset;
		iPad.localPosition = Vector3.zero;
		iPad.localRotation = Quaternion.identity;
	}
}
