/*
 * Plays adaptive music from the cues of a MusicScene. It draws each voice from one of three pools
 * of AMSAudioSource (primary, stinger and menu) and starts it on the audio DSP clock. The Play
 * overloads send a cue by its type to PlayPrimary, PlayMenu or PlayStinger. Each of those claims a
 * source through SelectAudioSource, loads a clip chosen by the scene and hands both to
 * SchedulePlayback, which either lines the start up with a sync point of music already playing or
 * starts at once with a fade. The isCurrent flag on each source is the shared claim marker:
 * selection sets it, and Pause and the exit crossfade clear it. Pause rebuilds pausedAudioSources
 * and UnPause replays that list, while MenuEnter, MenuExit and Silence build on them through
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour 
{
	[SerializeField]
	public MusicScene musicScene;
	/// <summary>
	/// Set by MenuEnter and cleared by MenuExit; UnPause reads it to decide which paused sources
	/// may resume.
	/// </summary>
	public bool inMenu;
	public bool applicationPaused;
	/// <summary>
	/// Seconds left in the current Silence countdown; a second Silence coroutine overwrites the
	/// value the first one is counting down.
	/// </summary>
	private float silenceDuration;
	/// <summary>
	/// True from the start of Silence until its countdown reaches zero.
	/// </summary>
	public bool pauseForSilence;
	public List<AMSAudioSource> primaryAudioSources = new List<AMSAudioSource>();
	public List<AMSAudioSource> stingerAudioSources = new List<AMSAudioSource>();
	public List<AMSAudioSource> menuAudioSources = new List<AMSAudioSource>();
	/// <summary>
	/// Rebuilt from scratch on every Pause call, so it only holds what the most recent Pause
	/// recorded.
	/// </summary>
	public List<AMSAudioSource> pausedAudioSources = new List<AMSAudioSource>();
	/// <summary>
	/// The default is replaced by AudioSettings.outputSampleRate in Awake and Start; Silence uses
	/// it to turn remaining samples into seconds.
	/// </summary>
	public float samplerate = 44100;

	void Awake()
	{
		// If no object is named "MusicScene", musicScene keeps whatever value was serialized.
		samplerate = AudioSettings.outputSampleRate;
		GameObject ms = GameObject.Find("MusicScene");
		if (ms != null)
		{
			musicScene = ms.GetComponent<MusicScene>();
		}
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so the scene reference
	/// is filled in before play mode.
	/// </summary>
	void Reset()
	{
		GameObject ms = GameObject.Find("MusicScene");
		if (ms != null)
		{
			musicScene = ms.GetComponent<MusicScene>();
		}
	}

	void Start()
	{
		samplerate = AudioSettings.outputSampleRate;
		if (musicScene != null && musicScene.autoPlayPrimary)
		{
			// Plays the first PRIMARY cue autoPlayDelay seconds after start, with sync on.
			Invoke("Play",musicScene.autoPlayDelay);
		}
	}

	/// <summary>
	/// Starts the first cue of type PRIMARY in musicScene.cues order, with sync on, in the first
	/// unclaimed primary source.
	/// </summary>
	public void Play()
	{
		AMSAudioSource ams = SelectAudioSource(primaryAudioSources);

		if (ams != null && !ams.audioSource.isPlaying)
		{
			Cue cue = null;
			foreach (Cue c in musicScene.cues)
			{
				if (c.cueType == Cue.CueType.PRIMARY)
				{
					cue = c;
					break;
				}
			}

			if (cue != null)
			{
				CueClip cueClip = musicScene.SelectCueClip(cue.cueName);
				if (cueClip != null)
				{
					ams.LoadCueClip(cueClip);
					// With sync on, the start time comes from the first primary source past 5000
					// samples; when there is none, the start time stays 0 and the clip starts at
					// once.
					SchedulePlayback(ams, ams.currentCueClip, true);
				}
			}
		}
		else
		{
			Debug.Log("no available primary source at the moment");
		}
	}

	/// <summary>
	/// The first cue whose name matches exactly is used. MENU and BYNAME cues play synced, a
	/// STINGER plays synced unless its ignoreTriggerSync is set, and CUTSCENE or an unknown name
	/// does nothing.
	/// </summary>
	public void Play(string cueName)
	{
		foreach (Cue c in musicScene.cues)
		{
			if (c.cueName == cueName)
			{
				switch(c.cueType)
				{
					case Cue.CueType.MENU:
					PlayMenu(c, true);
					break;
					case Cue.CueType.CUTSCENE:
					break;
					case Cue.CueType.BYNAME:
					PlayPrimary(c, true);
					break;
					case Cue.CueType.STINGER:
					PlayStinger(c, !c.ignoreTriggerSync);
					break;
				}
				break;
			}
		}
	}

	/// <summary>
	/// cueName must name an existing cue, because GetCueByName returns null otherwise and reading
	/// cueType would throw. Unlike Play(string), a BYNAME cue does nothing here.
	/// </summary>
	public void Play(string cueName, bool sync)
	{
		Cue cue = musicScene.GetCueByName(cueName);
		switch(cue.cueType)
		{
			case Cue.CueType.MENU:
			PlayMenu(cue, sync);
			break;
			case Cue.CueType.CUTSCENE:
			break;
			case Cue.CueType.BYNAME:
			break;
			case Cue.CueType.STINGER:
			PlayStinger(cue, sync);
			break;
		}
	}

	/// <summary>
	/// The scene may hand back a clip from a different primary cue than the one asked for, because
	/// in RPC arrangement SelectCueClip swaps the cue by rpcValue.
	/// </summary>
	public void PlayPrimary(Cue primaryCue, bool sync)
	{
		AMSAudioSource ams = SelectAudioSource(primaryAudioSources);

		// SelectAudioSource has already set isCurrent on the source it returns, even if that
		// source is found to be playing here.
		if (ams != null && !ams.audioSource.isPlaying)
		{
			CueClip cueClip = null;

			cueClip = musicScene.SelectCueClip(primaryCue.cueName);
			if (cueClip != null)
			{
				ams.LoadCueClip(cueClip);
				Debug.Log("MusicManager: setting selected primary source iscurrent to true");
				ams.isCurrent = true;
				SchedulePlayback(ams, ams.currentCueClip, sync);
			}
			else
			{
				Debug.Log("MusicManager: this primary cue has no more clips to play");
			}
		}
		else
		{
			Debug.Log("MusicManager: no available primary source at the moment");
		}
	}

	public void PlayMenu(Cue menuCue, bool sync)
	{
		AMSAudioSource ams = SelectAudioSource(menuAudioSources);

		if (ams != null && !ams.audioSource.isPlaying)
		{
			CueClip cueClip = null;

			cueClip = musicScene.SelectCueClip(menuCue.cueName);
			if (cueClip != null)
			{
				ams.LoadCueClip(cueClip);
				Debug.Log("MusicManager: setting selected menu source iscurrent to true");
				ams.isCurrent = true;
				SchedulePlayback(ams, ams.currentCueClip, sync);
			}
			else
			{
				Debug.Log("MusicManager: this menu has no more clips to play");
			}	
		}
		else
		{
			Debug.Log("MusicManager: no available menu source at the moment");
		}
	}

	/// <summary>
	/// isCurrent is not set here; SelectAudioSource has set it already, and SchedulePlayback sets
	/// it again when scheduling succeeds.
	/// </summary>
	public void PlayStinger(Cue stingerCue, bool sync)
	{
		AMSAudioSource ams = SelectAudioSource(stingerAudioSources);

		if (ams != null && !ams.audioSource.isPlaying)
		{
			CueClip cueClip = null;

			cueClip = musicScene.SelectCueClip(stingerCue.cueName);
			if (cueClip != null)
			{
				ams.LoadCueClip(cueClip);
				SchedulePlayback(ams, ams.currentCueClip, sync);
			}
			else
			{
				Debug.Log("MusicManager: this stinger has no more clips to play");
			}	
		}
		else
		{
			Debug.Log("MusicManager: no available stinger source at the moment");
		}
	}


	/// <summary>
	/// The scope is "all", "primary" or "silence". Any other string only empties
	/// pausedAudioSources, so a later UnPause resumes nothing.
	/// </summary>
	public void Pause(string scope)
	{
		pausedAudioSources.Clear();
		switch (scope)
		{
			case "all":
			foreach (AMSAudioSource ams in primaryAudioSources)
			{
				// Only a source that is playing and past sample 0 counts as mid-play. It is
				// paused, kept claimed and recorded. A source that is playing but still at sample
				// 0 falls into the other branches and is stopped, and a claimed one is released.
				if (ams.audioSource.isPlaying && ams.audioSource.timeSamples > 0)
				{
					pausedAudioSources.Add(ams);
					ams.audioSource.Pause ();
					ams.isCurrent = true;
				}
				else if (ams.isCurrent)
				{
					ams.audioSource.Stop();
					Debug.Log("stopping source " + ams.gameObject.name);
					ams.isCurrent = false;
				}
				else
				{
					ams.audioSource.Stop();
				}
			}
			// Stingers and menus are paused only if playing; idle ones are neither stopped nor
			// released.
			foreach (AMSAudioSource ams in stingerAudioSources)
			{
				if (ams.audioSource.isPlaying)
				{
					pausedAudioSources.Add(ams);
					ams.audioSource.Pause ();
				}
			}

			foreach (AMSAudioSource ams in menuAudioSources)
			{
				if (ams.audioSource.isPlaying)
				{
					pausedAudioSources.Add(ams);
					ams.audioSource.Pause ();
				}
			}
			break;


			// Leaves stinger and menu sources alone; CueTypeCrossfade uses this scope once the
			// menu has faded in.
			case "primary":
			foreach (AMSAudioSource ams in primaryAudioSources)
			{
				if (ams.audioSource.isPlaying && ams.audioSource.timeSamples > 0)
				{
					ams.isCurrent = true;
					ams.audioSource.Pause ();
					pausedAudioSources.Add(ams);
				}
				else if (ams.isCurrent)
				{
					ams.audioSource.Stop();
					Debug.Log("stopping source " + ams.gameObject.name);
					ams.isCurrent = false;
				}
				else
				{
					ams.audioSource.Stop();
					Debug.Log("stopping source " + ams.gameObject.name);
				}
			}
			break;

			// Same as "primary" for the primary pool, but every stinger is stopped rather than
			// paused, so UnPause never brings a stinger back after a silence.
			case "silence":
			foreach (AMSAudioSource ams in primaryAudioSources)
			{
				if (ams.audioSource.isPlaying && ams.audioSource.timeSamples > 0)
				{
					ams.isCurrent = true;
					ams.audioSource.Pause ();
					pausedAudioSources.Add(ams);
				}
				else if (ams.isCurrent)
				{
					ams.audioSource.Stop();
					Debug.Log("stopping source " + ams.gameObject.name);
					ams.isCurrent = false;
				}
				else
				{
					ams.audioSource.Stop();
					Debug.Log("stopping source " + ams.gameObject.name);
				}
			}
			foreach (AMSAudioSource ams in stingerAudioSources)
			{
				ams.audioSource.Stop();
				Debug.Log("stopping source " + ams.gameObject.name);
			}
			break;

		}
	}

	/// <summary>
	/// Resumes what the last Pause recorded without clearing the list, so calling it twice replays
	/// the same sources.
	/// </summary>
	public void UnPause()
	{
		if (!inMenu)
		{
			foreach (AMSAudioSource ams in pausedAudioSources)
			{
				ams.audioSource.Play ();
			}
		}
		else if (inMenu)
		{
			// Inside a menu, only sources whose AMSAudioSourceType is 1 resume.
			foreach (AMSAudioSource ams in pausedAudioSources)
			{
				if (ams.AMSAudioSourceType == 1)
				{
					ams.audioSource.Play ();
				}
			}
		}
	}

	/// <summary>
	/// Looks up the menu cue by menuName in musicScene.menuCues, which PopulateMenuCues fills. The
	/// optional stinger and the menu cue both play unsynced, so the menu fades in at once. The
	/// crossfade then raises menu volume, lowers primary volume and pauses the primaries. If no
	/// menu matches, the crossfade time stays 0 and the primaries are paused straight away.
	/// </summary>
	public void MenuEnter(string menuName)
	{
		if (!inMenu)
		{
			float crossfade = 0;
			inMenu = true;
			foreach (Cue cue in musicScene.menuCues)
			{
				if (cue.menuName == menuName)
				{
					crossfade = cue.menuCrossfadeTime;
					if (cue.menuTriggerStingerOnEnter)
					{
						Play(cue.menuStingerOnEnterName, false);
					}
					Play(cue.cueName, false);
					break;
				}
			}
			StartCoroutine(CueTypeCrossfade(menuAudioSources, primaryAudioSources, crossfade));
		} else
		{
			Debug.Log("MusicManager: inMenu is true before calling menuEnter, this should not happen");
		}
	}

	/// <summary>
	/// Takes the crossfade time and the exit stinger from the cue of the first claimed menu source;
	/// with no claimed menu source the crossfade time stays 0.
	/// </summary>
	public void MenuExit()
	{
		if (inMenu)
		{
			float crossfade = 0;
			foreach (AMSAudioSource ams in menuAudioSources)
			{
				if (ams.isCurrent)
				{
					crossfade = musicScene.GetCueByName(ams.currentCue.cueName).menuCrossfadeTime;
					foreach (Cue cue in musicScene.menuCues)
					{
						if (ams.currentCue.cueName == cue.cueName && cue.menuTriggerStingerOnExit)
						{
							Play(cue.menuStingerOnExitName, false);
						}
					} break;
				}
			}
			// inMenu must be cleared before the crossfade starts. StartCoroutine runs
			// CueTypeCrossfade up to its first yield at once, and the UnPause inside it must
			// resume every paused source, not only those of type 1.
			inMenu = false;
			StartCoroutine(CueTypeCrossfade(primaryAudioSources, menuAudioSources, crossfade));
		}
	}
		
	/// <summary>
	/// Coroutine: waits until the first mid-play primary source reaches the end of its clip, pauses
	/// with scope "silence", counts duration down by frame time, then unpauses. If no primary
	/// source is mid-play, it counts down straight away and UnPause replays whatever the previous
	/// Pause recorded.
	/// </summary>
	public IEnumerator Silence(float duration)
	{
		pauseForSilence = true;
		silenceDuration = duration;
		foreach (AMSAudioSource ams in primaryAudioSources)
		{
			if (ams.audioSource.isPlaying && ams.audioSource.timeSamples > 0)
			{
				// The wait is the remaining samples divided by the output rate. For example, a
				// clip of 441000 samples at position 220500 with samplerate 44100 gives 5 seconds
				// from now on the DSP clock.
				double timeForSilence = AudioSettings.dspTime +
					((ams.audioSource.clip.samples - ams.audioSource.timeSamples) / samplerate);
				while (AudioSettings.dspTime < timeForSilence)
				{
					yield return(0);
				}
				Pause("silence");
				break;
			}
		}
		while (silenceDuration > 0)
		{
			silenceDuration -= Time.deltaTime;
			yield return(0);
		}
		pauseForSilence = false;
		UnPause();
	}
		
	void OnApplicationPause(bool pauseStatus)
	{
	}

	/// <summary>
	/// Linear scan that returns the first source with isCurrent false and claims it before
	/// returning. It returns null when the list is empty or every source is already claimed.
	/// </summary>
	public AMSAudioSource SelectAudioSource(List<AMSAudioSource> sourceList)
	{
		AMSAudioSource returnedSource = null;
		for (int i = 0; i < sourceList.Count; i++) 
		{
			if (!sourceList[i].isCurrent)
			{
				sourceList[i].isCurrent = true;
				return sourceList[i];
			}
		}
		return returnedSource;
	}

	/// <summary>
	/// Works out a DSP start time for nextAudioSource and starts it. A fading target is left
	/// untouched and stays claimed. A target that is playing is stopped first.
	/// </summary>
	public void SchedulePlayback(AMSAudioSource nextAudioSource, CueClip scheduledCueClip, bool sync)
	{
		if (nextAudioSource.fading)
		{
			return;
		}
		if (nextAudioSource.audioSource.isPlaying)
		{
			Debug.Log("stopping source " + nextAudioSource.gameObject.name);
			nextAudioSource.audioSource.Stop();
		}
		bool fade = false;
		double scheduleTime = 0.0;
		// With sync on, the first source in the relevant pool is the reference: past 5000 samples
		// for PRIMARY and MENU, past 0 for STINGER. If the reference has no sync points, the start
		// time stays 0.
		if (sync == true)
		{
			switch(scheduledCueClip.parentCue.cueType)
			{
				case Cue.CueType.PRIMARY:
				foreach (AMSAudioSource ams in primaryAudioSources)
				{
					if (ams.audioSource.timeSamples > 5000)
					{
						if (ams.currentCueClip.syncPoints.Count > 0)
						{
							int syncpoint = ams.FindNextSyncPoint();
							double timeToSync = 0.0;
							// A sync point of 0 means the wait runs to the clip end. Otherwise the
							// wait runs to that sample. For example, sync point 96000, position
							// 72000 and frequency 48000 give a start 0.5 seconds from now.
							if (syncpoint == 0)
							{
								timeToSync = (ams.audioSource.clip.samples - ams.audioSource.timeSamples) / (double)ams.audioSource.clip.frequency;
								scheduleTime = AudioSettings.dspTime + timeToSync;
							}
							else
							{
								timeToSync = (syncpoint - ams.audioSource.timeSamples) / (double)ams.audioSource.clip.frequency;
								scheduleTime = AudioSettings.dspTime + timeToSync;
							}
							// The GRID delay is added only for PRIMARY cues, after the sync wait.
							if (scheduledCueClip.delayTime != 0 && scheduledCueClip.syncType == CueClip.SyncType.GRID)
							{
								scheduleTime += scheduledCueClip.delayTime;
							}
						} break;
					}
				} break;
				case Cue.CueType.MENU:
				foreach (AMSAudioSource ams in menuAudioSources)
				{
					if (ams.audioSource.timeSamples > 5000)
					{
						if (ams.currentCueClip.syncPoints.Count > 0)
						{
							int syncpoint = ams.FindNextSyncPoint();
							if (syncpoint == 0)
							{
								scheduleTime = AudioSettings.dspTime +
									((ams.audioSource.clip.samples - ams.audioSource.timeSamples) / (double)ams.audioSource.clip.frequency);
							}
							else
							{
								scheduleTime = AudioSettings.dspTime +
									((syncpoint - ams.audioSource.timeSamples) / (double)ams.audioSource.clip.frequency);
							}
						} break;
					}
				} break;
				case Cue.CueType.CUTSCENE:
				break;
				case Cue.CueType.BYNAME:
				break;
				// Stingers take their timing from the first primary source that has started, with
				// a 0 start time (immediate) when the cue ignores trigger sync.
				case Cue.CueType.STINGER:
				foreach (AMSAudioSource ams in primaryAudioSources)
				{
					if (ams.audioSource.timeSamples > 0)
					{
						if (!scheduledCueClip.parentCue.ignoreTriggerSync)
						{
							Debug.Log("stinger will play synced");
							if (ams.currentCueClip.syncPoints.Count > 0)
							{
								int syncpoint = ams.FindNextSyncPoint();
								if (syncpoint == 0)
								{
									scheduleTime = AudioSettings.dspTime +
										((ams.audioSource.clip.samples - ams.audioSource.timeSamples) / (double)ams.audioSource.clip.frequency);
								}
								else
								{
									scheduleTime = AudioSettings.dspTime +
										((syncpoint - ams.audioSource.timeSamples) / (double)ams.audioSource.clip.frequency);
								}
							}
						}
						else
						{
							Debug.Log("stinger will play immediately");
							scheduleTime = 0.0;
						}
						break;
					}
				} break;

			}
		}
		else
		{
			// Unsynced playback always fades the new source in. For PRIMARY and MENU it also fades
			// out the first source past 5000 samples and starts now; with no such source the start
			// time stays 0.
			fade = true;
			switch(scheduledCueClip.parentCue.cueType)
			{
				case Cue.CueType.PRIMARY:
				foreach (AMSAudioSource ams in primaryAudioSources)
				{
					if (ams.audioSource.timeSamples > 5000)
					{
						scheduleTime = AudioSettings.dspTime;
						ams.FadeOut();
						break;
					}
				} break;
				case Cue.CueType.MENU:
				foreach (AMSAudioSource ams in menuAudioSources)
				{
					// Unlike the primary branch, a menu source must also be playing to be faded
					// out.
					if (ams.audioSource.timeSamples > 5000 && ams.audioSource.isPlaying)
					{
						scheduleTime = AudioSettings.dspTime;
						ams.FadeOut();
						break;
					}
				} break;
				case Cue.CueType.CUTSCENE:
				break;
				case Cue.CueType.BYNAME:
				break;
				// The stinger timing is the same as in the synced branch; only the fade-in
				// differs.
				case Cue.CueType.STINGER:
				foreach (AMSAudioSource ams in primaryAudioSources)
				{
					if (ams.audioSource.timeSamples > 0)
					{
						if (!scheduledCueClip.parentCue.ignoreTriggerSync)
						{
							Debug.Log("stinger will play synced");
							if (ams.currentCueClip.syncPoints.Count > 0)
							{
								int syncpoint = ams.FindNextSyncPoint();
								if (syncpoint == 0)
								{
									scheduleTime = AudioSettings.dspTime +
										((ams.audioSource.clip.samples - ams.audioSource.timeSamples) / (double)ams.audioSource.clip.frequency);
								}
								else
								{
									scheduleTime = AudioSettings.dspTime +
										((syncpoint - ams.audioSource.timeSamples) / (double)ams.audioSource.clip.frequency);
								}
							}
						}
						else
						{
							Debug.Log("stinger will play immediately");
							scheduleTime = 0.0;
						}
						break;
					}
				} break;
			}
		}
		if (nextAudioSource != null && nextAudioSource.currentCueClip != null)
		{
			// A start time of 0 lies in the past on the DSP clock, so in that case the source
			// starts immediately.
			nextAudioSource.audioSource.PlayScheduled(scheduleTime);
			if (fade == true)
			{
				nextAudioSource.FadeInFromZero();
			}
			nextAudioSource.isCurrent = true;
		}
		else
		{
			Debug.Log("MusicManager: tried to schedule an audiosource to play, but either the audioSource or the audioSource's cueclip is null");
		}
	}

	/// <summary>
	/// Empties the three pools and refills each from the AMSAudioSource children of its named group
	/// object. A group with fewer than two such children leaves its pool empty.
	/// </summary>
	void FindSources()
	{
		primaryAudioSources.Clear();
		stingerAudioSources.Clear();
		menuAudioSources.Clear();
		GameObject groupsGameObject = null;
		AMSAudioSource[] ams;
		if (primaryAudioSources.Count == 0)
		{
			groupsGameObject = GameObject.Find("PrimarySources");
			if (groupsGameObject != null)
			{
				ams = groupsGameObject.GetComponentsInChildren<AMSAudioSource>();
				if (ams != null && ams.Length > 1)
				{					
					foreach (AMSAudioSource source in ams)
					{
						primaryAudioSources.Add(source);
					}
				}
			}
		}
		if (stingerAudioSources.Count == 0)
		{
			groupsGameObject = GameObject.Find("StingerSources");
			if (groupsGameObject != null)
			{
				ams = groupsGameObject.GetComponentsInChildren<AMSAudioSource>();
				if (ams != null && ams.Length > 1)
				{					
					foreach (AMSAudioSource source in ams)
					{
						stingerAudioSources.Add(source);
					}
				}
			}
		}
		if (menuAudioSources.Count == 0)
		{
			groupsGameObject = GameObject.Find("MenuSources");
			if (groupsGameObject != null)
			{
				ams = groupsGameObject.GetComponentsInChildren<AMSAudioSource>();
				if (ams != null && ams.Length > 1)
				{					
					foreach (AMSAudioSource source in ams)
					{
						menuAudioSources.Add(source);
					}
				}
			}
		}
	}

	/// <summary>
	/// Synced variant; UpdatePrimaryRPCIntImmediate below passes sync off.
	/// </summary>
	public void UpdatePrimaryRPCInt(int rpcValue)
	{
		UpdateRPC(musicScene.rpcName, rpcValue, true);
	}

	public void UpdatePrimaryRPCIntImmediate(int rpcValue)
	{
		UpdateRPC(musicScene.rpcName, rpcValue, false);
	}

	public void UpdatePrimaryRPCInt(int rpcValue, bool sync)
	{
		UpdateRPC(musicScene.rpcName, rpcValue, sync);
	}

	/// <summary>
	/// RPC arrangement with more than one primary cue: a value for the scene's RPC name is clamped
	/// and stored, and if it differs from t_rpcValue the first idle primary source (timeSamples 0)
	/// may switch cue. In any other case the value is stored on the first cue whose rpcName
	/// matches.
	/// </summary>
	public void UpdateRPC(string name, float rpcValue, bool sync)
	{
		if (musicScene != null && musicScene.arrangementType == 0 && musicScene.primaryCues.Count > 1)
		{
			if (name == musicScene.rpcName)
			{
				musicScene.rpcValue = Mathf.Clamp(rpcValue, musicScene.rpcMin, musicScene.rpcMax);
				if (musicScene.t_rpcValue != musicScene.rpcValue)
				{
					foreach (AMSAudioSource ams in primaryAudioSources)
					{
						if (ams.audioSource.timeSamples == 0)
						{
							// Band i runs from rpcFlagValues[i] up to rpcFlagValues[i+1], and the
							// last band has no upper end. rpcFlagValues must have one entry per
							// primary cue. For example, flags 0 and 5 with value 7 pick cue 1, and
							// value 3 picks cue 0.
							for (int i = musicScene.rpcFlagValues.Count - 1; i >= 0; i--)
							{
								if ((i == 0) && (rpcValue < musicScene.rpcFlagValues[i+1]))
								{
									if (ams.currentCue.cueName != musicScene.primaryCues[i].cueName)
									{
										ams.ChangeCurrentCue(musicScene.primaryCues[i], sync);
									} break;
								}
								if (i != 0 && rpcValue >= musicScene.rpcFlagValues[i]
									&& i < musicScene.rpcFlagValues.Count - 1 && rpcValue < musicScene.rpcFlagValues[i+1])
								{
									if (ams.currentCue.cueName != musicScene.primaryCues[i].cueName)
									{
										ams.ChangeCurrentCue(musicScene.primaryCues[i], sync);
									} break;
								}
								if (i != 0 && i == musicScene.rpcFlagValues.Count - 1 && rpcValue >= musicScene.rpcFlagValues[i])
								{
									if (ams.currentCue.cueName != musicScene.primaryCues[i].cueName)
									{
										ams.ChangeCurrentCue(musicScene.primaryCues[i], sync);
									}
								}
							}
							break;
						}
					}
					// Recording the value means repeating the same value later changes nothing.
					musicScene.t_rpcValue = musicScene.rpcValue;
				}
			}
		}
		else if (musicScene != null && musicScene.cues.Count > 0)
		{
			foreach (Cue cue in musicScene.cues)
			{
				if (cue.rpcName == name)
				{
					cue.rpcValue = rpcValue;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Equal-power crossfade. Volumes follow the square root of 0.5 ∓ 0.5·cos(π·t/T), so the
	/// squares of the two volumes always add up to 1; at t = T/2 both are about 0.707. Only the
	/// menu/primary pairings, matched by reference, do anything. A zero time skips the volume loop.
	/// </summary>
	public IEnumerator CueTypeCrossfade(List<AMSAudioSource> sourcesIn, List<AMSAudioSource> sourcesOut, float crossfadeTime)
	{
		float t = 0.0f;
		if (sourcesIn == menuAudioSources && sourcesOut == primaryAudioSources)
		{
			while (t < crossfadeTime)
			{
				t += Time.deltaTime;
				foreach (AMSAudioSource menuSource in menuAudioSources)
				{
					menuSource.audioSource.volume = Mathf.Pow(0.5f - 0.5f * Mathf.Cos(Mathf.PI * (t/crossfadeTime)), 0.5f);
				}
				foreach (AMSAudioSource primarySource in primaryAudioSources)
				{
					primarySource.audioSource.volume = Mathf.Pow(0.5f + 0.5f * Mathf.Cos(Mathf.PI * (t/crossfadeTime)), 0.5f);
				}
				yield return(0);
			}
			Pause("primary");
		}
		if (sourcesIn == primaryAudioSources && sourcesOut == menuAudioSources)
		{
			// Paused primaries resume at the low volume the entry fade left them at, then ramp
			// back up.
			UnPause();
			while (t < crossfadeTime)
			{
				t += Time.deltaTime;
				foreach (AMSAudioSource menuSource in menuAudioSources)
				{
					menuSource.audioSource.volume = Mathf.Pow(0.5f + 0.5f * Mathf.Cos(Mathf.PI * (t/crossfadeTime)), 0.5f);
				}
				foreach (AMSAudioSource primarySource in primaryAudioSources)
				{
					primarySource.audioSource.volume = Mathf.Pow(0.5f - 0.5f * Mathf.Cos(Mathf.PI * (t/crossfadeTime)), 0.5f);
				}
				yield return(0);
			}
			// Playing menu sources are stopped and released once the primaries are back.
			foreach (AMSAudioSource menuSource in menuAudioSources)
			{
				if (menuSource.audioSource.isPlaying)
				{
					menuSource.audioSource.Stop();
					Debug.Log("stopping source " + menuSource.gameObject.name);
					menuSource.isCurrent = false;
				}
			}
		}
	}



}
