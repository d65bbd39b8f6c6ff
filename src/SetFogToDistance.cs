/*
 * Sets the fog end distance. While on, it tracks the distance to the target each frame. Turning
 * off eases it from its current value to turnOffFogDistance over about a second.
 */
using UnityEngine;

public class SetFogToDistance : MonoBehaviour
{

	public Transform target;

	public bool isOn = false;
	private float fromDistance;
	public float turnOffFogDistance = 60;
	/// <summary>
	/// Fade progress from 0 to 1. The starting value of 2 keeps the fade idle until TurnOffDistance
	/// resets it to 0.
	/// </summary>
	float time = 2;

	public void TurnOnDistance()
	{
		isOn = true;
	}

	public void TurnOffDistance()
	{
		isOn = false;
		fromDistance = RenderSettings.fogEndDistance;
		time = 0;
	}

	void Update()
	{

		if (isOn)
		{
			float distance = Vector3.Distance(target.position, transform.position);
			RenderSettings.fogEndDistance = distance;
		}
		else if (!isOn && time <= 1)
		{
			RenderSettings.fogEndDistance = Mathf.Lerp(fromDistance, turnOffFogDistance, time);
			time += Time.deltaTime;
		}
		else
		{
			isOn = false;
			time = 2;
		}

	}
}
