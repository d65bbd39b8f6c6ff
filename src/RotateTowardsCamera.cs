/*
 * Each frame, turns the object to face the main camera about the vertical axis only, because the
 * direction's height is zeroed.
 */
using UnityEngine;

public class RotateTowardsCamera : MonoBehaviour
{
	Transform myTransform;
	Transform[] children;

	public RotateTowardsCamera ()
	{
	}

	void Start ()
	{
		myTransform = transform;
	}

	void Update ()
	{
		Vector3 dir = Camera.main.transform.position - transform.position;
		dir.y = 0;
		transform.rotation = Quaternion.LookRotation (dir);
	}
}
