/*
 * Keeps a particle emitter behind the moon while it grows, switching emission on when growth
 * starts and off when it stops.
 */
using UnityEngine;

public class StarFieldGenerator : MonoBehaviour {
	public MoonGrow moon;

	public bool emitting;
	public float emitterDistance = 10;

	void Awake () {
		GetComponent<ParticleSystem>().enableEmission = false;
		emitting = false;
	}
	
	void Update () {
		if (moon.growing) {
			Vector3 moonToCam = moon.firstPersonCamera.transform.position - moon.moon.position;
			// Places the emitter emitterDistance units on the moon's far side from the camera.
			transform.position = moon.transform.position - moonToCam.normalized*emitterDistance;
			transform.rotation = Quaternion.LookRotation(moonToCam);

			if (!emitting) {
				GetComponent<ParticleSystem>().enableEmission = true;
				emitting = true;
			}
		} else if (emitting) {
			GetComponent<ParticleSystem>().enableEmission = false;
			emitting = false;
		}
	}
}
