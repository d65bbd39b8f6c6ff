/*
 * Animates one shader float on every material of the listed renderers, so a screen's glow drifts
 * between bright and dim levels. TurnOn restarts the Flicker coroutine, which alternates random
 * bright and dim targets and blends toward each over a random time. TurnOff only clears the flag,
 * so the current blend finishes and the glow then fades to zero over about one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TelevisionFlicker: MonoBehaviour {

	public MeshRenderer[] renderers;
	public string shaderProperty = "_Light1Dimmer";
	public float minSeconds = 0.3f;
	public float maxSeconds = 1f;
	public float minOnDim = 0.9f;
	public float maxOnDim = 1f;
	public float minOffDim = 0.5f;
	public float maxOffDim = 0.6f;

	public int frame;
	public bool isOn = false;
	public float targetValue;
	public float value;

	void Start () {
	}

	public void TurnOn() {
		TurnOff();
		// Stopping by name works here because Flicker is always started by its name string.
		StopCoroutine("Flicker");
		StartCoroutine ("Flicker");
	}
	public void TurnOff() {
		isOn = false;
	}

	IEnumerator Flicker () {

		isOn = true;
		UpdateMaterials(0);

		float time = 0;
		float fromValue = 0;
		float seconds = 0;

		while (isOn) {		

			seconds = Random.Range(minSeconds, maxSeconds);
			time = 0;
			fromValue = value;
			
			frame++;
			// Frame alternates each cycle, so even counts pick a bright target and odd counts a
			// dim one.
			if (frame % 2 == 0) {
				targetValue = Random.Range(minOnDim, maxOnDim);
			} else {
				targetValue = Random.Range(minOffDim, maxOffDim);
			}
	
			while (time < 1.0) {
				// Dividing by seconds makes time reach 1 after that many seconds; for example, 0.5
				// seconds at 60 fps adds about 0.033 per frame.
				time += Time.deltaTime/seconds;
				UpdateMaterials(Mathf.Lerp(fromValue, targetValue, time));
				yield return null;
			}
		}

		time = 0;
		fromValue = value;

		while (time < 1.0) {
			time += Time.deltaTime;
			UpdateMaterials(Mathf.Lerp(fromValue, 0, time));
			yield return null;
		}
	}

	void UpdateMaterials(float val) {
		value = val;
		foreach (MeshRenderer renderer in renderers) {
			if (renderer != null) {
				// These are shared materials, so every object that uses the same material gets the
				// new value too.
				foreach (Material material in renderer.sharedMaterials) {
					if (material != null) {
						material.SetFloat(shaderProperty, val);
					}
				}
				
			}

		}
	}

}
