/*
 * Grows the object from fromScale to toScale over growTimeInSeconds and pushes it upward against
 * gravity on every physics step.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
	private float time;
	public float gravityFactor = 0.5f;
	public Vector3 fromScale = Vector3.one;
	public Vector3 toScale = Vector3.one * 3f;
	public float growTimeInSeconds = 30f;
	
	private void FixedUpdate()
	{
		// time is a progress fraction, and clamping holds toScale once it passes 1.
		time += Time.deltaTime / growTimeInSeconds;
		transform.localScale = Vector3.Lerp(fromScale, toScale, Mathf.Clamp01(time));
		GetComponent<Rigidbody>().AddForce(-Physics.gravity * gravityFactor, ForceMode.Force);
	}
}
