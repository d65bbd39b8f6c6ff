/*
 * Shows or hides the child-animated Jalmera figure for each story stage. Only the surface stage
 * shows it, detaching it and playing the "Dock" trigger.
 */
using UnityEngine;

public class AdriftJalmeraController : MonoBehaviour {
	Animator animator;

	public void Awake() {
		animator = GetComponentInChildren<Animator>();
	}

	public void MoveToSwimOffset() {

		animator.gameObject.SetActive(false);
	}

	public void MoveToBenchOffset() {
		animator.gameObject.SetActive(false);
	}

	public void MoveToSurfaceOffset(Transform offsetJalmeraDock) {

		this.GetComponent<PositionAtTarget>().target = offsetJalmeraDock;
		this.GetComponent<PositionAtTarget>().TurnOffPosition();

		animator.gameObject.SetActive(true);
		transform.parent = null;

		// After detaching, the root is reset to world origin with identity rotation before the
		// Dock trigger fires.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;

		animator.SetTrigger("Dock");
	}

	public void TurnOff()
	{
		animator.gameObject.SetActive(false);
	}
}
