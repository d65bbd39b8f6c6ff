/*
 * Places the object at a fixed world height at start, keeping its x and z.
 */
using UnityEngine;

public class SetElevation : MonoBehaviour {

	public float elevation = 1;

	// Use this for initialization
	void Start () {

		Vector3 tempPos = transform.position;
		tempPos.y = elevation;
		transform.position = tempPos;
	}
}
