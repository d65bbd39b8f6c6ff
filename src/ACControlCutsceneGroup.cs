/*
 * Runs every AC.Cutscene under this object as one group. The first Resume starts startingCutscene.
 * Later Resume calls restart whichever child cutscenes Pause had frozen, and Stop kills them all.
 * The one-shot shouldPlay flag is the only thing that tells a first start apart from a resume.
 */
using UnityEngine;

public class ACControlCutsceneGroup : MonoBehaviour {
	public AC.Cutscene startingCutscene;
	bool shouldPlay = true;

	public void Pause(){
		AC.Cutscene[] cuts = GetComponentsInChildren<AC.Cutscene>();
		foreach(AC.Cutscene c in cuts){
			// Only the cutscene that is current and not already paused gets paused, so a second
			// Pause call does nothing.
			if(!c.isPaused && c.IsCurrentCutscene()){
				Debug.Log(Time.time + " : " + gameObject.name + " : Pausing " + c.gameObject.name);
				c.Pause();
			}
		}
	}

	public void Resume(){
		if(shouldPlay){
			if(startingCutscene != null){
				Debug.Log(Time.time + " : " + gameObject.name + " : Playing " + startingCutscene.gameObject.name);
				PreMixerVolume.DuckOuterVolume(false);
				startingCutscene.Interact();
			} else {
				Debug.LogWarning("Tried to play, but starting cutscene is null");
			}
			// The flag is cleared even when startingCutscene is null, so every later call takes
			// the resume branch.
			shouldPlay = false;
		} else {
			AC.Cutscene[] cuts = GetComponentsInChildren<AC.Cutscene>();
			// shouldDuckOuter becomes true if any resumed cutscene was paused on an audio source
			// whose PreMixerVolume is not outer dialogue. The outer volume is then ducked, or
			// otherwise unducked, and left alone when nothing was paused.
			bool shouldDuckOuter = false;
			bool didAnEdit = false;
			foreach(AC.Cutscene c in cuts){
				if(c.isPaused){
					if(c.pausedControl != null){
						PreMixerVolume pmv = c.pausedControl.audioSource.GetComponent<PreMixerVolume>();
						if(pmv && !pmv.isOuterDialogue){
							shouldDuckOuter = true;
						}
					}
					Debug.Log(Time.time + " : " + gameObject.name + " : Resuming " + c.gameObject.name);
					c.Resume();
					didAnEdit = true;
				}
			}
			if(didAnEdit){
				if(shouldDuckOuter){
					PreMixerVolume.DuckOuterVolume(true);
				} else {
					PreMixerVolume.DuckOuterVolume(false);
				}
			}
		}
	}

	public void Stop(){
		AC.Cutscene[] cuts = GetComponentsInChildren<AC.Cutscene>();
		foreach(AC.Cutscene c in cuts){
			// A running cutscene is paused before it is killed, and every child is killed whether
			// or not it was running.
			if(c.IsCurrentCutscene() && !c.isPaused){
				c.Pause();
			}
			c.Kill();
		}
	}
}
