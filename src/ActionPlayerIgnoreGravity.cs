/*
 * Turns gravity off or on for the object tagged Player or for a chosen transform. It can also make
 * the rigidbody kinematic and the collider a trigger, both matching ignoreGravity.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionPlayerIgnoreGravity : Action
{

	public Transform target;
	private Player player;
	public bool isPlayer = true;
	public bool ignoreGravity = true;
	public bool setKinematic = true;
	public bool setTrigger = true;

	public ActionPlayerIgnoreGravity()
	{
		this.isDisplayed = true;
		title = "SYSAZA: Object Ignore Gravity";
	}


	override public float Run ()
	{
		if (isPlayer) {
			GameObject playerObject = GameObject.FindWithTag("Player");
			player = (playerObject != null) ? playerObject.GetComponent<Player>() : null;
			if (player != null) {
				player.ignoreGravity = ignoreGravity;
				if (setKinematic)
					player.GetComponent<Rigidbody>().isKinematic = ignoreGravity;

				// This check runs whether or not kinematic was just set, so with ignoreGravity
				// false and setKinematic true the body turns dynamic and starts from rest instead
				// of keeping earlier motion.
				if (!player.GetComponent<Rigidbody>().isKinematic) {
					player.GetComponent<Rigidbody>().velocity = Vector3.zero;
					player.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				}
				
				if (setTrigger)
					player.GetComponent<Collider>().isTrigger = ignoreGravity;
			}
		} else {
			if (target != null) {
				// Objects use the rigidbody's own gravity flag, while the player path sets the
				// player's ignoreGravity field.
				target.GetComponent<Rigidbody>().useGravity = !ignoreGravity;
				
				if (setKinematic)
					target.GetComponent<Rigidbody>().isKinematic = ignoreGravity;
				
				if (setTrigger && target.GetComponent<Collider>() != null)
					target.GetComponent<Collider>().isTrigger = ignoreGravity;
			}
		}
		return 0f;
	}
	
}
