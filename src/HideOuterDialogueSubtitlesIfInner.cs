/*
 * Hides every child of this object while any inner audio source is active and playing, and shows
 * them again delayEnableInSeconds after none is. The waiting flag keeps Update from stacking
 * DoShow coroutines, and TurnOnImmediately cancels a pending one.
 */
using UnityEngine;
using System.Collections;

public class HideOuterDialogueSubtitlesIfInner : MonoBehaviour {
	public AudioSource[] innerSources;
	private float t = 0.0f;
	private bool waiting = false;
	public bool state = true;
	private bool wasState = true;
	public float delayEnableInSeconds = 1.0f;
	
	void Update() {
		
		foreach(AudioSource innerSource in innerSources) {
			if(innerSource.isActiveAndEnabled && innerSource.isPlaying) {
				
				if(state) {
					SetOuterState(false);
				}
				
				return;
			}
		}
		
		if(!state && !waiting) {
			
			// Started by name so that StopCoroutine("DoShow") can cancel it.
			StartCoroutine("DoShow");
		}
	}
	
	IEnumerator DoShow() {
		waiting = true;
		yield return new WaitForSeconds(delayEnableInSeconds);
		
				
		SetOuterState(true);
		
		waiting = false;
	}
	
	public void TurnOnImmediately()
	{
		SetOuterState(true);
		StopCoroutine("DoShow");
		waiting = false;
	}
	
	void SetOuterState(bool _state)
	{
		foreach(Transform t in transform) {
			t.gameObject.SetActive(_state);
		}
		state = _state;
	}
}
