/*
 * While the player stays in this trigger, sets the Sunshine custom light distance to the camera's
 * distance from this object times distanceFactor. On exit it sets exitLightLength.
 * currentLightLength mirrors the last value set.
 */
using UnityEngine;

public class ShadowLightDistanceControl : MonoBehaviour {

	public bool isOn;
	public float distanceFactor = 1f;
	public float exitLightLength = 20f;

	public float currentLightLength;

	Sunshine sunshine;

	// Use this for initialization
	void Awake () {
		sunshine = GameObject.FindObjectOfType<Sunshine>();
	}
	
	void OnTriggerEnter(Collider c) {

		if(c.CompareTag("Player"))
		{
			isOn = true;
		}
		
	}

	void OnTriggerExit(Collider c) {

		if(c.CompareTag("Player"))
		{
			isOn = false;
			if(sunshine != null)
			{
				sunshine.CustomLightDistance = exitLightLength;
			}
			currentLightLength = exitLightLength;
		}

	}

	void OnTriggerStay (Collider c)
	{
		if(c.CompareTag("Player"))
		{
			if(isOn)
			{
				if(sunshine != null)
				{
					if(sunshine.gameObject.activeSelf)
					{
						// For example, a camera 8 units away with distanceFactor 1.5 gives 12.
						// This only happens while the Sunshine object is active.
						sunshine.CustomLightDistance = currentLightLength = Vector3.Distance(Camera.main.transform.position, this.transform.position) * distanceFactor;
					}
				}
			}
		}
	}
}
