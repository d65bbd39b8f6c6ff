/*
 * Tweens a FastBloom's intensity and threshold towards the witness values, or back towards the
 * values saved earlier, over the given number of seconds. Both calls restart one shared DoBloom
 * coroutine, so only the latest tween runs.
 */
using UnityEngine;
using System.Collections;

public class ParkWitnessBloom : MonoBehaviour {
	
	public FastBloom bloom;
	public float witnessBloomIntensity = 2.5f;
	public float witnessBloomThreshold = 0.3f;
	
	float _time;
	float startIntensity;
	float startThreshold;
	
	float targetIntensity;
	float targetThreshold;
	
	float t;
	
	public void Start(){
		startIntensity = bloom.intensity;
		startThreshold = bloom.threshhold;
	}
	
	public void WitnessBloom(int time){
		_time = time;
		
		startIntensity = bloom.intensity;
		startThreshold = bloom.threshhold;
		
		targetIntensity = witnessBloomIntensity;
		targetThreshold = witnessBloomThreshold;
		
		StopCoroutine("DoBloom");
		StartCoroutine("DoBloom");
	}
	
	public void WitnessBloomUndo(int time){
		_time = time;
		
		// Undo aims at the values saved by the last WitnessBloom call (or by Start), and starts
		// from the current bloom values, so an interrupted tween reverses from wherever it
		// stopped.
		targetIntensity = startIntensity;
		targetThreshold = startThreshold;
		
		startIntensity = bloom.intensity;
		startThreshold = bloom.threshhold;
		StopCoroutine("DoBloom");
		StartCoroutine("DoBloom");
	}
	
	IEnumerator DoBloom(){
		
		t = 0;
		
		while (t < _time){
			bloom.intensity = Mathf.Lerp(startIntensity, targetIntensity, t/_time);
			bloom.threshhold = Mathf.Lerp(startThreshold, targetThreshold, t/_time);
			
			t += Time.deltaTime;
			yield return 0;
		}
	}
}
