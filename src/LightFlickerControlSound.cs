/*
 * Links the volumes of ManagedSounds to a light level read from the _Light2Dimmer float of a
 * material. The float is mapped from min..max onto 0..1 and multiplies each sound's starting
 * volume. TransitionToLightControl eases toward that value over the given time. It then sets
 * lightControl, after which Update tracks the light every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightFlickerControlSound : MonoBehaviour {

	ManagedSound[] sounds;
	public GameObject controllingObject;
	public float min;
	public float max = 1;

	bool lightControl;

	List<float> startingValues;

	// Use this for initialization
	void Start () {
		sounds = GetComponents<ManagedSound>();
		// Sounds on this object take precedence. Children are searched only when there are none
		// here.
		if(sounds.Length == 0){sounds = GetComponentsInChildren<ManagedSound>();}
		startingValues = new List<float>();
		// startingValues is filled in the same order as sounds, so index i refers to the same
		// sound in both.
		foreach (var sound in sounds) {
			startingValues.Add(sound.externalVolumeFactor);
		}
	}

	public void TransitionToLightControl(float transitionTime){
		StartCoroutine(DoTransitionToLightControl(transitionTime));
	}

	IEnumerator DoTransitionToLightControl(float transitionTime){
		float t = 0;
		while (t <= transitionTime) {
			float end = Mathf.Clamp01(Mathf.InverseLerp(min, max, controllingObject.GetComponent<Renderer>().sharedMaterial.GetFloat("_Light2Dimmer")));
			t += Time.deltaTime;
			for (int i = 0; i < sounds.Length; i++) {
				// The target is read again each frame, so the fade follows a light that changes
				// mid-transition. For example, with min 0, max 1 and a dimmer of 0.25, a start of
				// 0.8 heads to 0.2.
				sounds[i].externalVolumeFactor = Mathf.Lerp(startingValues[i], startingValues[i] * end, t / transitionTime);
			}
			yield return 0;
		}
		lightControl = true;
	}
		
	// Update is called once per frame
	void Update () {
		if(lightControl == true && controllingObject != null && sounds.Length > 0){
			for (int i = 0; i < sounds.Length; i++) {
				sounds[i].externalVolumeFactor =  startingValues[i] * Mathf.Clamp01(Mathf.InverseLerp(min, max, controllingObject.GetComponent<Renderer>().sharedMaterial.GetFloat("_Light2Dimmer")));
			}
		}
	}
}
