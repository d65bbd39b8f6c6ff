/*
 * Blends the scene between day (0) and night (1) by writing "_LightMapLerp" into the shared
 * materials of every MeshRenderer. Each frame of a transition it also sets the soundscape value (1
 * − time), the AmplifyColorEffect blend on the main camera and, optionally, the sky and fog
 * colours. Day, Night and Interact restart one Transition coroutine by name; Cycle makes it swing
 * back and forth indefinitely. Awake applies the inspector time and OnDestroy writes it back,
 * since the materials edited are shared ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HospitalHallwayDayNightCycle : MonoBehaviour {
	public MeshRenderer[] renderers;
	public DayNightSoundscapeSounds sounds;
	public float dayToNightInSeconds = 3;
	public float nightToDayInSeconds = 3;
	public float time = 0;
	public float targetTime = 0;
	public bool shouldCycle = false;
	public bool isCycling = false;
	public bool changeSky = true;
	public bool dayTime = true;

	public Color daySkyColor = Color.white;
	public Color nightSkyColor = Color.black;
	public Color dayFogColor = Color.white;
	public Color nightFogColor = Color.black;

	List<MeshRenderer> listRenderers = new List<MeshRenderer>();

	private float destroyTime;

	public void Awake () {
		// Replaces the inspector array with every MeshRenderer in the scene.
		renderers = FindObjectsOfType<MeshRenderer>();

		sounds.dayNightValue = 1 - time;
		UpdateMaterials(time);
		destroyTime = time;
	}

	public void UpdateMaterials (float time) {
		foreach(MeshRenderer r in renderers) {
			if(r != null) {
				foreach(Material m in r.sharedMaterials) {
					if(m != null && m.HasProperty("_LightMapLerp")) {
						m.SetFloat("_LightMapLerp", time);
					}
				}
			}
		}
	}

	public void OnDestroy () {
		sounds.dayNightValue = 1 - destroyTime;
		UpdateMaterials(destroyTime);
	}

	public void Cycle () {
		shouldCycle = true;
		Interact(true);
	}

	public void Day () {
		shouldCycle = false;
		Interact(true);
	}
	public void Night () {
		shouldCycle = false;
		Interact(false);
	}

	public void Interact () {
		shouldCycle = false;
		Interact(!dayTime);
	}

	/// <summary>
	/// true = day; false = night
	/// </summary>
	public void Interact (bool day) {
		StopCoroutine("Transition");
		StartCoroutine("Transition", day);
	}

	IEnumerator Transition (bool day) {

		// Starts from the value on the first matching renderer, so an interrupted transition
		// carries on from where it stopped; with no match it starts from 0.
		float lm = 0;
		foreach(MeshRenderer r in renderers) {
			if(r != null && r.sharedMaterial != null && r.sharedMaterial.HasProperty("_LightMapLerp")) {
				lm = r.sharedMaterial.GetFloat("_LightMapLerp");
				break;
			}
		}


		float t = 0;
		float startTime = lm;
		// With nightToDayInSeconds = 3, t rises by deltaTime / 3 per frame and reaches 1 after
		// about 3 s.
		float seconds = (day) ? nightToDayInSeconds : dayToNightInSeconds;
		isCycling = true;
		targetTime = (day) ? 0 : 1;
		Debug.Log("Transition: " + day);
		while(isCycling) {
			Debug.Log("Lerping to: " + targetTime);
			while(t < 1) {
				t += Time.deltaTime / seconds;
				time = Mathf.Lerp(startTime, targetTime, t);
				sounds.dayNightValue = 1 - time;
				UpdateMaterials(time);
				Camera.main.GetComponent<AmplifyColorEffect>().BlendAmount = time;
				if(changeSky) {
					Camera.main.backgroundColor = Color.Lerp(daySkyColor, nightSkyColor, time);
					RenderSettings.fogColor = Color.Lerp(dayFogColor, nightFogColor, time);
				}
				yield return null;
			}
			// When cycling, dayTime records the direction just finished, and the target flips each
			// leg until Interact restarts the coroutine.
			if(shouldCycle) {
				startTime = targetTime;
				dayTime = day;
				day = !day;
				seconds = (day) ? nightToDayInSeconds : dayToNightInSeconds;
				targetTime = (day) ? 0 : 1;
				t = 0;
			} else {
				dayTime = day;
				isCycling = false;
			}

			yield return null;
		}
	}

}
