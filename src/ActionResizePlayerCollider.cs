/*
 * Sets the radius and height of the capsule collider on the object tagged Player.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionResizePlayerCollider : Action
{
	public CapsuleCollider collider;
	public float radius;
	public float height;

	public ActionResizePlayerCollider() {
		isDisplayed = true;
		title = "Player: Resize Collider";
	}

	override public float Run( ) {
		// The collider is looked up again on every run, so any collider assigned beforehand is
		// replaced.
		GameObject player = GameObject.FindWithTag("Player");
		collider = (player != null) ? player.GetComponent<CapsuleCollider>() : null;
		if (collider != null) {
			collider.radius = radius;
			collider.height = height;
		} else {
			Debug.LogWarning("Tried to resize a null collider");
		}
		return 0;
	}
}
