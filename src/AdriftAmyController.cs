/*
 * Shows or hides the child-animated Amy figure for each story stage. Only the bench stage shows
 * her: it detaches her from her parent and pins her to the given transform through
 * PositionAtTarget.
 */
using UnityEngine;

public class AdriftAmyController : MonoBehaviour {
	Animator animator;

	public void Awake() {
		animator = GetComponentInChildren<Animator>();
	}

	public void MoveToSwimOffset() {
		animator.gameObject.SetActive(false);
	}

	public void MoveToBenchOffset(Transform offsetRyanBench) {

		this.animator.gameObject.SetActive(true);

		animator.SetTrigger("Bench");

		// Once detached, later moves of the former parent no longer carry her along.
		transform.parent = null;

		this.GetComponent<PositionAtTarget>().target = offsetRyanBench;
		this.GetComponent<PositionAtTarget>().TurnOnPosition();
	}

	public void MoveToSurfaceOffset() {

		animator.gameObject.SetActive(false); 
	}

	public void TurnOff()
	{
		animator.gameObject.SetActive(false);
	}
}
