/*
 * Interact releases a kinematic Rigidbody so gravity acts on it, then pushes it forward with a
 * 1000-unit impulse.
 */
using UnityEngine;

public class StarFall : MonoBehaviour 
{ 
	public void Interact()
	{
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Rigidbody>().AddForce(transform.forward*1000f, ForceMode.Impulse);
	}
}
