/*
 * Starts every ManagedSound under this object with a fade of the given length, on the first
 * PlayMusic call only; later calls do nothing.
 */
using UnityEngine;
using System.Collections;

public class TerminalHallwayMusicControl : MonoBehaviour {

	private ManagedSound[] sounds;
	private bool played;

	void Start () {
		sounds = this.GetComponentsInChildren<ManagedSound>();
	}

	public void PlayMusic(int time){
		if(!played){
			StartCoroutine("DoPlayMusic", (float)time);
		}
		played = true;
	}

	IEnumerator DoPlayMusic(float time){
		for(int i=0; i<sounds.Length; i++){
			sounds[i].PlayAndFade(time);
		}
		yield return null;
	}
}
