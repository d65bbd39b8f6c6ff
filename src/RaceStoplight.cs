/*
 * Countdown stoplight. DoStartRace lights material slots 3, 2 and 1 in turn, secondsBetweenLights
 * apart. Each step plays the start sound and calls RaceManager's ready, set or go cutscene; the go
 * call is what starts the race.
 */
using UnityEngine;
using System.Collections;

public class RaceStoplight : MonoBehaviour {
	
	public Material materialLightOff;
	public Material materialLightOn;
	
	public Renderer target;

    public ManagedSound raceStartSounds;
	
	public float secondsBetweenLights = 3;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void Reset () {
        // Renderer.materials returns a copy, so the array is edited and then assigned back.
        Material[] mats = target.materials;
        for (int i = 0; i < target.materials.Length; i++)
        {
            mats[i] = materialLightOff;
        }

        target.materials = mats;
	}
	
	public void TurnOn () {
		// Started by name so TurnOff can stop it by the same name.
		StartCoroutine("DoStartRace");
	}
	
	public void TurnOff () {
		Reset();
		StopCoroutine("DoStartRace");
	}
	
	IEnumerator DoStartRace () {
		Reset();
		
		Material[] mats = target.materials;
		// Writing index 3 requires the target to have at least four materials.
		mats[3] = materialLightOn;
		target.materials = mats;
		
		if (raceStartSounds != null) {
			raceStartSounds.Play();
		}
		
		RaceManager.GetInstance().CutsceneReady();
        
		yield return new WaitForSeconds(secondsBetweenLights);
		
		Reset();
		
		mats = target.materials;
		mats[2] = materialLightOn;
		target.materials = mats;
		
		if (raceStartSounds != null) {
			raceStartSounds.Play();
		}

		RaceManager.GetInstance().CutsceneSet();

		
		
		yield return new WaitForSeconds(secondsBetweenLights);
		
		Reset();
		
		mats = target.materials;
		mats[1] = materialLightOn;
		target.materials = mats;
		
		if (raceStartSounds != null) {
			raceStartSounds.Play();
		}

		RaceManager.GetInstance().CutsceneGo();
		
	}
}
