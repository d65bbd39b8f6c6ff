/*
 * Drives one Unity AudioSource as a slot in the music system's pool. It loads CueClips chosen
 * through the MusicManager's scene, and each frame Update checks the playback position against the
 * clip's sync points. When a current source passes its last sync point, it picks the next CueClip,
 * loads it into another pooled source, asks the MusicManager to schedule it and drops its own
 * current flag, so playback hands off from source to source. Update also accumulates play time and
 * clip selections to fire stingers and silences. The fade methods share one coroutine, and while
 * it runs clip loading is ignored.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This script is attached to the Audio Source in charge of playing back a single multi-channel .wav file matched to a CueClip from the MusicScene, and which acts as a "virtual on/off" controller.
/// </summary>

public class AMSAudioSource : MonoBehaviour {

	public string AMSAudioSourceName; //it helps to give the AudioSource a name so it can be identified by the AMS for its duties
	[HideInInspector]
	public MusicManager musicManager;
	public AudioSource audioSource;
	[HideInInspector]
	public int AMSAudioSourceType;
	[HideInInspector]
	public Cue currentCue;
	[HideInInspector]
	public Cue newCurrentCue;
	[HideInInspector]
	public CueClip currentCueClip;
	[HideInInspector]
	public AudioClip currentAudioClip;
	[HideInInspector]
	public int nextSyncPointIndex;
	[HideInInspector]
	public bool isCurrent; //determines whether the AudioSource is the one currently controlled by the AMS into become the Primary Current or Menu Current AudioSource
	[HideInInspector]
	public AMSAudioSource nextAudioSource; //the source that is currently about to become either the Primary Current or Menu Current AudioSource
	[HideInInspector]
	public CueClip nextCueClip;
	
	/// <summary>
	/// Set by name lookup from the cue's name whenever a clip is loaded or the cue changes; while
	/// null, Update's stinger block does nothing.
	/// </summary>
	private Cue stinger;
	private SoundUnloadManager unloadManager;
	/// <summary>
	/// True while DoFade runs; LoadCueClip does nothing while this is set, so a fading source keeps
	/// its clip until the fade ends.
	/// </summary>
	public bool fading;
	
	private void Awake(){
		
		LocateMusicManager(); //if it's already in the scene
	}
	
	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset, so both paths find the
	/// MusicManager and configure the AudioSource.
	/// </summary>
	private void Reset(){
		
		LocateMusicManager(); //if it's added as a new AudioSource
	}
	
	private void Start () {
		
		newCurrentCue = null;
	}
	
	private void Update () {
		
		if (currentCue!=null && audioSource!=null) {
			
			// Play time is kept in minutes: each frame adds deltaTime/60, so 30 seconds of
			// playback adds 0.5. Nothing is counted until the position has moved past sample 0.
			if(audioSource.isPlaying && audioSource.timeSamples > 0){
				currentCue.cueTotalPlayTime += Time.deltaTime/60;
				currentCue.totalCueTotalPlayTime += Time.deltaTime/60;
			}
			
			// A stinger source gives up its current flag as soon as its clip stops playing, so it
			// never starts a handoff.
			if(currentCue.cueType==Cue.CueType.STINGER && !audioSource.isPlaying && isCurrent == true){
				isCurrent = false;
			}
				
			// None of the handoff, stinger or silence logic runs during a silence pause or when no
			// clip is loaded.
			if (audioSource.clip != null && !musicManager.pauseForSilence) {
	            switch (currentCue.cueType) {
				case Cue.CueType.PRIMARY:
					switch (currentCue.cueMultiClipMode) {
					case 0:
						// Handoff in mode 0: after more than 5000 samples, and once past the last
						// entry in syncPoints, the next clip goes to a pooled primary source. If
						// no clip comes back, nothing happens and the check repeats next frame.
						if (audioSource.isPlaying && audioSource.timeSamples > 5000 && audioSource.timeSamples > currentCueClip.syncPoints[currentCueClip.syncPoints.Count-1] && isCurrent) {
							nextCueClip = musicManager.musicScene.SelectCueClip(currentCue.cueName);
							if(nextCueClip !=null){
								nextAudioSource = musicManager.SelectAudioSource(musicManager.primaryAudioSources);
								nextAudioSource.LoadCueClip(nextCueClip);
								musicManager.SchedulePlayback(nextAudioSource, nextAudioSource.currentCueClip, true);
								// Clearing isCurrent makes the handoff happen once per clip;
								// without it every later frame past the last sync point would load
								// and schedule another source.
								isCurrent = false;
							}
						}
						break;
					case 1:
						if (audioSource.isPlaying && audioSource.timeSamples > 5000 && isCurrent) {
							if (audioSource.timeSamples > currentCueClip.syncPoints[currentCueClip.syncPoints.Count-1] && isCurrent) {
								nextCueClip = musicManager.musicScene.SelectCueClip(currentCue.cueName);
								if(nextCueClip !=null){
									nextAudioSource = musicManager.SelectAudioSource(musicManager.primaryAudioSources);
									nextAudioSource.LoadCueClip(nextCueClip);
									musicManager.SchedulePlayback(nextAudioSource, nextAudioSource.currentCueClip, true);
									isCurrent = false;
								}
								else{
									isCurrent = false;
									// Mode 1 marks the playlist as ended with position -1 when no
									// further clip is selected, and this source simply plays out.
									currentCue.playlistPosition = -1;
								}
							}
						}
						else if(!audioSource.isPlaying && isCurrent){
							// The clip finished on its own without a handoff, so this source stops
							// being current and drops any pending next source.
							isCurrent = false;
							nextAudioSource = null;
						}
						break;
					case 2:
						// Mode 2 expects SelectCueClip to always return a clip; a null result is
						// only logged, and isCurrent stays set, so the check runs again on the
						// next frame.
						if (audioSource.isPlaying && audioSource.timeSamples > 5000 && audioSource.timeSamples > currentCueClip.syncPoints[currentCueClip.syncPoints.Count - 1] && isCurrent){
							nextCueClip = musicManager.musicScene.SelectCueClip(currentCue.cueName);
							if(nextCueClip != null){
								nextAudioSource = musicManager.SelectAudioSource(musicManager.primaryAudioSources);
								nextAudioSource.LoadCueClip(nextCueClip);
								musicManager.SchedulePlayback(nextAudioSource, nextAudioSource.currentCueClip, true);
								isCurrent = false;
							}
							else{
								Debug.Log("AMSAudioSource " + AMSAudioSourceName+":this should not happen when in this mode");
							}
						}
						break;
					case 3:
						for(int i=0; i<(currentCue.rpcFlagValues.Count-1); ++i){
							if(i != currentCue.rpcFlagValues.Count-1) {
								if(currentCue.rpcValue>=currentCue.rpcName[i] && currentCue.rpcValue<currentCue.rpcName[i+1]){
									if(audioSource.clip.name==currentCue.cueClips[i].cueClipName){
										continue;
									}
									else{
										if(audioSource.clip.name==currentCue.cueClips[i+1].cueClipName){
										}
									}
								}
							}
							else{
								if(audioSource.clip.name==currentCue.cueClips[i].cueClipName){
									continue;
								}
								else{
									if(audioSource.clip.name==currentCue.cueClips[i-1].cueClipName){
									}
								}
							}
						}
						break;
					}
					break;
				case Cue.CueType.MENU:
					switch (currentCue.cueMultiClipMode) {
					case 0:
						// Same handoff as primary mode 0, but the next source is drawn from the
						// menu pool.
						if (audioSource.isPlaying && audioSource.timeSamples > 5000 && audioSource.timeSamples > currentCueClip.syncPoints[currentCueClip.syncPoints.Count-1] && isCurrent) {
							nextCueClip = musicManager.musicScene.SelectCueClip(currentCue.cueName);
							if(nextCueClip !=null){
								nextAudioSource = musicManager.SelectAudioSource(musicManager.menuAudioSources);
								nextAudioSource.LoadCueClip(nextCueClip);
								musicManager.SchedulePlayback(nextAudioSource, nextAudioSource.currentCueClip, true);
								isCurrent = false;
							}
						}
						break;
					case 1:
						if (audioSource.isPlaying && audioSource.timeSamples > 5000) {
							if (audioSource.timeSamples > currentCueClip.syncPoints[currentCueClip.syncPoints.Count-1] && isCurrent) {
								CueClip cc = null;
								// Menu mode 1 selects through the first menu cue whose name
								// matches the current cue; cc stays null when no cue matches or no
								// further clip is selected.
								foreach(Cue mc in musicManager.musicScene.menuCues){
									if(currentCue.cueName==mc.cueName){
										Debug.Log("mc.playlistPosition = " + mc.playlistPosition);
										cc = musicManager.musicScene.SelectCueClip(mc.cueName);
										break;
									}
									Debug.Log("mc.playlistPosition = " + mc.playlistPosition);
								}
								if(cc!=null){
									nextAudioSource = musicManager.SelectAudioSource(musicManager.menuAudioSources);
									nextAudioSource.LoadCueClip(cc);
									musicManager.SchedulePlayback(nextAudioSource, nextAudioSource.currentCueClip, true);
									isCurrent = false;
								}
								else{
									Debug.Log("playlist has reached last cueClip and will stop, cueClips.Count =" 
									          +currentCue.cueClips.Count + ", playlist position = "  +currentCue.playlistPosition );
									// The playlist ended, so this source stops being current and
									// plays out without scheduling a successor.
									isCurrent = false;
								}
							}
						}
						else if(!audioSource.isPlaying && isCurrent){
							isCurrent = false;
							nextAudioSource = null;
						}
						break;
					case 2:
						if (audioSource.isPlaying && audioSource.timeSamples > 5000 && audioSource.timeSamples > currentCueClip.syncPoints[currentCueClip.syncPoints.Count - 1] && isCurrent){
							nextCueClip = musicManager.musicScene.SelectCueClip(currentCue.cueName);
							if(nextCueClip != null){
								nextAudioSource = musicManager.SelectAudioSource(musicManager.menuAudioSources);
								nextAudioSource.LoadCueClip(nextCueClip);
								musicManager.SchedulePlayback(nextAudioSource, nextAudioSource.currentCueClip, true);
								isCurrent = false;
							}
							else{
								Debug.Log("AMSAudioSource " + AMSAudioSourceName+":this should not happen when in this mode");
							}
						}
						break;
					case 3:
						
						break;
					}
					break;
				case Cue.CueType.CUTSCENE:
					
					break;
				case Cue.CueType.BYNAME:
					
					break;
				case Cue.CueType.STINGER:
					
					break;
	            }
			
				// the following causes an exception if the AMS is typing the cue to CueType.STINGER
				if(currentCue.cueType != Cue.CueType.STINGER && stinger != null){
				
					// Trigger modes 0 and 1 count clip selections, modes 2 and 3 use cue play time
					// in minutes; 1 and 3 draw a random target first.
					switch (stinger.triggerMode) {
					case 0:
						// Fixed count: with triggerModeRepeatsNumber 3, the stinger is requested
						// on the frame the cue's selection count reaches 3, and the count restarts
						// at 0.
						if(currentCue.numberOfCueClipSelections >= stinger.triggerModeRepeatsNumber){
							Debug.Log(AMSAudioSourceName + ": about to try and schedule " + stinger.cueName + " stinger playback, triggerMode repeats is " + stinger.triggerModeRepeatsNumber);
							musicManager.PlayStinger(stinger, !stinger.ignoreTriggerSync);
							currentCue.numberOfCueClipSelections = 0;
						}
						break;
					case 1:
						// The random target is drawn in one frame and only compared from the next
						// frame on; after the stinger fires, the flag is cleared so a new target
						// is drawn.
						if(!currentCue.triggerRandomSet){
							stinger.triggerModeRepeatsNumber = Random.Range(stinger.triggerModeRepeatsMin, stinger.triggerModeRepeatsMax);
							Debug.Log("randomrepeats number = " + stinger.triggerModeRepeatsNumber);
							currentCue.triggerRandomSet = true;
						}
						else if(currentCue.numberOfCueClipSelections >= stinger.triggerModeRepeatsNumber){
							Debug.Log(AMSAudioSourceName + ": about to try and schedule stinger playback");
							musicManager.PlayStinger(stinger, !stinger.ignoreTriggerSync);
							currentCue.numberOfCueClipSelections = 0;
							currentCue.triggerRandomSet = false;
						}
						break;
					case 2:
						// Compared against minutes, since cueTotalPlayTime grows by deltaTime/60;
						// the play time is zeroed after each request.
						if(currentCue.cueTotalPlayTime >= stinger.triggerModeTimeNumber){
							Debug.Log(AMSAudioSourceName + ": about to try and schedule stinger playback");
							musicManager.PlayStinger(stinger, !stinger.ignoreTriggerSync);
							currentCue.cueTotalPlayTime = 0;
						}
						break;
					case 3:
						// Like mode 1, but the random target is a play time in minutes drawn
						// between the min and max.
						if(!currentCue.triggerRandomSet){
							stinger.triggerModeTimeNumber = Random.Range(stinger.triggerModeTimeMin, stinger.triggerModeTimeMax);
							Debug.Log("randomtime number = " + stinger.triggerModeTimeNumber);
							currentCue.triggerRandomSet = true;
						}
						
						else if(currentCue.cueTotalPlayTime >= stinger.triggerModeTimeNumber){
							Debug.Log(AMSAudioSourceName + ": about to try and schedule stinger playback");
							musicManager.PlayStinger(stinger, !stinger.ignoreTriggerSync);
							currentCue.cueTotalPlayTime = 0;
							currentCue.triggerRandomSet = false;
						}
						break;
					case 4:
						
						break;
					}
				}
				
				if (!(currentCue.silenceOption == 0) && !musicManager.pauseForSilence){
					switch (currentCue.silenceOption) {
					case 1:
						// Option 1 compares the cue's total play time in minutes with
						// silenceTriggerTime; option 2 compares its total selection count with
						// silenceTriggerRepeats. Each counter is zeroed once the silence starts.
						if(currentCue.totalCueTotalPlayTime >= currentCue.silenceTriggerTime){
							// The MusicManager's Silence coroutine is started on this component,
							// so it runs only while this object stays active.
							StartCoroutine(musicManager.Silence(currentCue.silenceTime));
							Debug.Log("silence trigger time = " + currentCue.silenceTriggerTime + currentCue.cueName + ", silence is being triggered");
							currentCue.totalCueTotalPlayTime = 0;
						}
						break;
					case 2:
						if(currentCue.totalNumberOfCueClipSelections >= currentCue.silenceTriggerRepeats){
							StartCoroutine(musicManager.Silence(currentCue.silenceTime));
							Debug.Log(currentCue.cueName + ", silence is being triggered");
							currentCue.totalNumberOfCueClipSelections = 0;
						}
						break;
					case 0:
						break;	
					}
				}
			}
		}
	}

	void LocateMusicManager(){
		
			try { //if your attributing an AMS AudioSourcer to a Game Object on the fly! ie, not in playmode at its start!
				// FindWithTag returns null when nothing carries the tag; GetComponent on that null
				// throws, and the catch below logs instead.
				musicManager = GameObject.FindWithTag("MusicManager").GetComponent<MusicManager>();
				if(musicManager != null){
					InitializeAudioSource();
				}
			}
			catch {
				Debug.Log("AMSAudioSource " + AMSAudioSourceName + ": MusicManager does not exist in this scene, or is not tagged as 'MusicManager.'");
			}
	}
	
	void InitializeAudioSource(){
		audioSource.loop = false; //I never want ANY looping behaviour from these custom Audio Source
		audioSource.playOnAwake = false; // I never want these Audio Source to start playing automatically
		
	}
	
	public void LoadCueClip(CueClip cueClip){ //load an .ogg or .wav into the source, which may later be played back
		
		// Requests during a fade are dropped entirely: no stop, no unload and no change of
		// currentCueClip.
		if(!fading){
			if(audioSource.isPlaying){
				Debug.Log("stopping source " + gameObject.name);
				audioSource.Stop();
			}
			
			// After the Stop above, this holds except when the source is not playing for another
			// reason; the unload and load below only run on a silent source.
			if (!audioSource.isPlaying){
				
				// Without preloading, the old clip is released: it is handed to the unload manager
				// if there is one, otherwise detached and unloaded at once.
				if(!musicManager.musicScene.preloadClips){
					if(unloadManager != null){
						if(unloadManager.sourcesPlayingNow.Contains(audioSource)){
							unloadManager.sourcesPlayingNow.Remove(audioSource);
						}
						if(!unloadManager.sourcesToUnloadClips.Contains(audioSource)){
							unloadManager.sourcesToUnloadClips.Add(audioSource);
						}
					}
					else{
						AudioClip clip = audioSource.clip;
						audioSource.clip = null;
						Resources.UnloadAsset(clip);
					}
				}
	 
				if(cueClip != null) {
					currentCueClip = cueClip;
					// The cue is resolved by name through the scene, not taken from the clip's
					// parent object directly; a name with no match leaves currentCue null.
					currentCue = musicManager.musicScene.GetCueByName(currentCueClip.parentCue.cueName);
					stinger = musicManager.musicScene.GetStingerByPrimaryName(currentCueClip.parentCue.cueName);
					if(currentCue!=null && currentCue.silenceOption != 0){
						// The silence length is drawn from the min and max and multiplied by 60,
						// so a range of 1 to 2 gives 60 to 120.
						currentCue.silenceTime = Random.Range(currentCue.silenceTimeMin, currentCue.silenceTimeMax)*60;
					}
					// If loading fails, the clip becomes null and Update skips this source until
					// another clip is loaded.
					audioSource.clip = LoadAudioClip(cueClip.clip);
				}
				else{
					Debug.Log(AMSAudioSourceName + ": LoadCueClip called, but cueClip is null");
				}
			}
		}
	}
		
	public AudioClip LoadAudioClip(string clipName){
			
			// When the unload manager is on, the source is marked as playing and taken out of the
			// unload list, undoing what LoadCueClip did for the old clip.
			if(unloadManager != null){
				if(unloadManager.systemOn){
					if(!unloadManager.sourcesPlayingNow.Contains(audioSource)){
						unloadManager.sourcesPlayingNow.Add(audioSource);
					}
					if(unloadManager.sourcesToUnloadClips.Contains(audioSource)){
						unloadManager.sourcesToUnloadClips.Remove(audioSource);
					}
				}
			}

			if(!musicManager.musicScene.preloadClips){
				// The Resources path is the scene's resourcesPath with the clip name appended,
				// with no separator added.
				AudioClip clip = Resources.Load(musicManager.musicScene.resourcesPath + clipName) as AudioClip;
				if(clip != null){
					// Spins on the calling thread until Unity reports the clip ready.
					while(!clip.isReadyToPlay) {
					}
					
					return clip;
				}
				else{
					Debug.Log("AMSAudioSource: the music clip cannot be loaded: " + clipName);
					return null;
				}
			}
			
			else{
				// With preloading, the first preloaded clip with a matching name is returned; no
				// match falls through to null.
				foreach (AudioClip clip in musicManager.musicScene.audioClips){
					if (clip.name == clipName){
						return clip;
					}
				}
			}
		return null;
		}
	
	public void ChangeCurrentCue (Cue newCue){
		ChangeCurrentCue(newCue, true);
	}
	
	public void ChangeCurrentCue(Cue newCue, bool sync){
		
		Debug.Log(AMSAudioSourceName + " is changing its current Cue to "+newCue.cueName);
		// Acts only when both cues exist and differ; a request for the cue already playing does
		// nothing.
		if (newCue!=null && currentCue!=null && (currentCue!=newCue)){ 
			currentCue = newCue;
			stinger = musicManager.musicScene.GetStingerByPrimaryName(currentCue.cueName);
			// the playing source hands the cue on to this one, as at the end of a clip in Update
			foreach (AMSAudioSource ams in musicManager.primaryAudioSources)
				ams.isCurrent = false;
			// Every primary source stops being current before this one loads a clip from the new
			// cue and is scheduled with it. LoadCueClip must run first because it sets the
			// currentCueClip that is passed on.
			LoadCueClip(musicManager.musicScene.SelectCueClip(newCue.cueName));
			musicManager.SchedulePlayback(this, currentCueClip, sync);	
		} 
	}
	
	/// <summary>
	/// Walks syncPoints from last to first, which assumes ascending order. With points 1000, 5000,
	/// 9000: position 6000 returns 9000, position 500 returns 1000, and position 9500 (past the
	/// last) returns 0. An empty list also returns 0.
	/// </summary>
	public int FindNextSyncPoint(){ //this function determines if it is time to change to a new .wav and returns the Sync Point if it is
		int currentSample = audioSource.timeSamples;
		
		int pendingSyncPoint = 0;
		for(int i = currentCueClip.syncPoints.Count-1; i >= 0; i--) {
			if(currentSample >= currentCueClip.syncPoints[i] && i==currentCueClip.syncPoints.Count-1){
				pendingSyncPoint=0;
				break;
			}
			else if(currentSample <= currentCueClip.syncPoints[i] && (i == 0 || currentSample > currentCueClip.syncPoints[i-1])) {
				pendingSyncPoint = currentCueClip.syncPoints[i];
				break;
			}
			
		}
		
		return pendingSyncPoint;
	}
	

	public void FadeIn(){
		FadeIn(5f);
	}
	
	/// <summary>
	/// StopCoroutine by name works because DoFade is always started by name; a new fade cancels any
	/// running one.
	/// </summary>
	public void FadeIn(float time){
		StopCoroutine("DoFade");
		float[] startTargetTime = new float[3] {audioSource.volume, 1.0f, time};
		StartCoroutine("DoFade", startTargetTime);
	}
	
	public void FadeInFromZero(){
		FadeInFromZero(5f);
	}
	
	public void FadeInFromZero(float time){
		StopCoroutine("DoFade");
		float[] startTargetTime = new float[3] {0.0f, 1.0f, time};
		StartCoroutine("DoFade", startTargetTime);
	}
	
	public void FadeOut(){
		FadeOut(5f);
	}
	
	public void FadeOut(float time){
		StopCoroutine("DoFade");
		float[] startTargetTime = new float[3] {audioSource.volume, 0.0f, time};
		StartCoroutine("DoFade", startTargetTime);
	}
	
	/// <summary>
	/// The array holds start volume, target and duration in seconds. The curve is picked by a
	/// target of exactly 0 or 1; any other target leaves the volume at 0 for the whole fade.
	/// </summary>
	IEnumerator DoFade(float[] startTargetTime) {
		fading = true;
		float t = 0.0f;
		float v = 0;
		
		while (t < startTargetTime[2]) {
			if(startTargetTime[1] == 0.0f){
				// Equal-power fade out: the square root of a raised cosine, giving 1 at the start,
				// about 0.707 halfway through and 0 at the end. The fade-in curve mirrors it.
				v = Mathf.Pow(0.5f + 0.5f*Mathf.Cos(Mathf.PI*(t/startTargetTime[2])), 0.5f);
			}
			else if(startTargetTime[1] == 1.0f){
				v = Mathf.Pow(0.5f - 0.5f*Mathf.Cos(Mathf.PI*(t/startTargetTime[2])), 0.5f);
			}
			audioSource.volume = v;
	 
			t += Time.deltaTime;
 
			yield return null;
		}
		
		// A fade to 0 stops the source and restores volume 1, so the next clip loaded into this
		// pooled source plays at full level.
		if(startTargetTime[1] == 0.0f){
			Debug.Log("t = " + t + ", stopping " + gameObject.name);
			audioSource.Stop();
			audioSource.volume = 1;
		}
		
		fading = false;
	}
	
}
