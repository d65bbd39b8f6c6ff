/*
 * Each frame Update advances phase by swaySpeed cycles per second and turns the object from its
 * Awake rest rotation by swayAngles times sin(phase) times windStrength, so a strength of 0 holds
 * it at rest.
 */
using System.Collections;
using UnityEngine;

// Sways its object by a wind strength that StartWind/StopWind ramp to 1 or 0 over a time.
public class CathedralWindMove : MonoBehaviour
{
	public float windStrength;
	public Vector3 swayAngles = new Vector3(0f, 0f, 5f);
	public float swaySpeed = 1.5f;
	Quaternion rest;
	float phase;

	void Awake()
	{
		rest = transform.localRotation;
	}

	public void StartWind(float seconds)
	{
		// Stops a running ramp first, so the new ramp starts from the current strength instead of
		// two ramps fighting.
		StopAllCoroutines();
		StartCoroutine(Ramp(1f, seconds));
	}

	public void StopWind(float seconds)
	{
		StopAllCoroutines();
		StartCoroutine(Ramp(0f, seconds));
	}

	IEnumerator Ramp(float target, float seconds)
	{
		float start = windStrength;
		// With seconds at 0 or below the loop is skipped and strength jumps straight to target.
		for (float t = 0f; t < seconds; t += Time.deltaTime)
		{
			windStrength = Mathf.Lerp(start, target, t / seconds);
			yield return null;
		}
		windStrength = target;
	}

	void Update()
	{
		phase += Time.deltaTime * swaySpeed * Mathf.PI * 2f;
		transform.localRotation = rest * Quaternion.Euler(swayAngles * (Mathf.Sin(phase) * windStrength));
	}
}
