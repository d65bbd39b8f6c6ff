/*
 * Loops the object around its start position, on a unit circle in x and z, with y bobbing three
 * times as fast.
 */
using UnityEngine;

public class SpiritMove : MonoBehaviour {

	private Vector3 startPos;
	
	void Start () {
		startPos = transform.position;
	}

	void Update () {
		transform.position = new Vector3 ( Mathf.Sin ( Time.time ), Mathf.Sin ( Time.time * 3f), Mathf.Cos ( Time.time ) );
		transform.position = transform.position + startPos;
	}
}
