/*
 * Plays a guitar song whose guitar layer follows the player's strum mode, switching layers and
 * pausing only at fixed sync points so changes land on musical boundaries. Update runs a state
 * machine over songStatus, reading userInputControl each frame and starting Crossfade and
 * SingingFade coroutines. The transitioning and voxFading flags keep those coroutines from
 * overlapping. All child AudioSources start, seek, pause and resume together, so gtrMinimal's
 * playback position stands for the whole song's. A sung voice clip, chosen by subject and loaded
 * from Resources, plays over the guitar, and when the song ends the status returns to subject
 * selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayGuitar2 : MonoBehaviour {

	//
	// Public Members
	//
	
	public string resourcesPath = "Sounds/Jesus_Loves_Me/";
	
	public PlayerDrivenTempoMusic userInputControl;
	
	public AudioSource gtrMinimal;
	public AudioSource gtrPartial;
	public AudioSource gtrFull;
	
	// SubjectAudioSources
	public AudioSource voiceRyan;
	public AudioSource voiceIsaac;
	public AudioSource voiceCaleb;

	public string[] subjects;

	public string[] ryanWhatShouldISing;


	//
	// Attributes
	//

	public enum SongStatus {DISCOVERY,SELECTING_SUBJECT,SUBJECT_READY,PLAYING,IS_PAUSED, LOOKING_TO_PAUSE, WILL_PAUSE, SWITCH_TO_MINIMAL, SWITCH_FROM_MINIMAL};
	
	/// <summary>
	/// Start overwrites this with DISCOVERY; NewSubject only loads a voice clip while the status is
	/// SELECTING_SUBJECT.
	/// </summary>
	public SongStatus songStatus = SongStatus.SELECTING_SUBJECT;
	
	/// <summary>
	/// The voice source chosen by NewSubject; SingingFade and the volume check in Update act on it.
	/// </summary>
	private AudioSource vox;
	

	/// <summary>
	/// Seconds each fade lasts; a switch also begins this long before its sync point, so the fade
	/// ends on that point.
	/// </summary>
	public float crossfadeTime;
	

	// Songplay Control Variables
	private AudioSource[] sources; // an array of all the audio sources. used for song initial beginning and ending
	private AudioSource[] voiceSources; // an array of all the voices that sing
	/// <summary>
	/// Last strum mode acted on; Update detects a mode change by comparing it with
	/// userInputControl.strumMode, and it is refreshed only when a crossfade finishes, the song
	/// stops or the song ends.
	/// </summary>
	private PlayerDrivenTempoMusic.StrumMode _strumMode;
	private AudioSource currentGtrSource;
	private AudioSource nextGtrSource;
	/// <summary>
	/// A sample index in gtrMinimal's timeline, from FindNextSyncPoint; a pending switch or pause
	/// fires once playback reaches it.
	/// </summary>
	private int nextSyncPoint;
	/// <summary>
	/// Sample position every source seeks to on resume: the sync point where the guitar dropped to
	/// minimal before pausing.
	/// </summary>
	private int resumeSyncPoint;
	private bool transitioning, voxFading, songAboutToEnd;
	
	
	
	private bool subjectSelected;
	private int lastNewSubjectReminderClip;
	private bool subjectSelectionReminderActive; 
	private float subjectSelectionReminderTimer;

	
	/// <summary>
	/// Song times in seconds where guitar layers may be swapped or the song paused.
	/// </summary>
	private float[] syncPoints = {0.0f, 
		3.1236875f,
		6.217104f,
		15.367729f,
		18.500813f,
		21.408812f,
		24.374043f,
		25.853666f,
		27.22021f,
		28.834126f,
		31.816437f, 
		34.813126f, 
		37.703396f, 
		40.611f,
		43.655666f,
		46.67779f,
		53.987793f,
		55.901627f,
		57.316395f
		}; // the last entry is the song length

	void Start() {
		sources = gameObject.GetComponentsInChildren<AudioSource>();
		voiceSources = new AudioSource[] { voiceRyan, voiceCaleb, voiceIsaac}; // which singers don't automatically begin at Start

		// Every child source starts silent, so a guitar layer is heard only after a crossfade
		// raises it; the voices are then set back to full volume.
		foreach (AudioSource source in sources) {
			source.volume = 0.0f;
		}// this is a fast way to make sure all the sources in the game object start with volume 0
		
		foreach (AudioSource voiceSource in voiceSources) {
			voiceSource.volume = 1.0f;
		}

		_strumMode = PlayerDrivenTempoMusic.StrumMode.NONE;
		
		songStatus = SongStatus.DISCOVERY;
		
		NewSubject(subjects[0]);

	}

	void Update() {

		if (Input.GetKeyDown("1")) { // this just makes it easier for the person testing, so they don't have to have the Guitar model showing.
			NewSubject(subjects[0]);
		}
		if (Input.GetKeyDown("2")) {
			NewSubject(subjects[1]);
		}
		if (Input.GetKeyDown("3")) {
			NewSubject(subjects[2]);
		}
		if (Input.GetKeyDown("4")) {
			NewSubject(subjects[3]);
		}


		// this is a timer/visual flag preventing someone from repeatedly triggering the reminder by strumming
		if (songStatus == SongStatus.SELECTING_SUBJECT && subjectSelectionReminderActive) {
			subjectSelectionReminderTimer += Time.deltaTime;

			// Once a reminder has played, another can fire only after 10 seconds spent in
			// SELECTING_SUBJECT.
			if (subjectSelectionReminderTimer > 10.0f) {
				subjectSelectionReminderActive = false;
				subjectSelectionReminderTimer = 0.0f;
			}
		}
		
		// this make sure the voice is never left muted accidently
		if (vox != null && !voxFading && vox.volume < 1.0f && songStatus != SongStatus.WILL_PAUSE && songStatus != SongStatus.IS_PAUSED) {
			// SingingFade fades down when the voice is above zero and up only when it is at zero,
			// so this starts whichever of the two applies.
			StartCoroutine(SingingFade());
		}
		
		// make sure the song actually ends
		if (songStatus != SongStatus.SELECTING_SUBJECT && gtrMinimal.isPlaying && gtrMinimal.time > syncPoints[syncPoints.Length-1]) {
			// While songAboutToEnd is set, the whole state machine below is skipped until SetToEnd
			// clears it.
			songAboutToEnd = true;
			subjectSelected = false;
			_strumMode = userInputControl.strumMode;
			// Waits out the clip's remaining samples as seconds at the output rate; e.g. 72,000
			// samples left at 48,000 Hz gives 1.5 s.
			StartCoroutine(SetToEnd((gtrMinimal.clip.samples - gtrMinimal.timeSamples)/(float)AudioSettings.outputSampleRate));
		}
		
		
		
		
		// Only one branch runs per frame, so the order sets priority: the end of the song first,
		// then the reminder, stopped strumming, the pending pause and switch states, and last a
		// new strum mode.
		if (songAboutToEnd) {
			// cant do anything till end is reached
		} else if (songStatus == SongStatus.SELECTING_SUBJECT && userInputControl.hasStrummed && !subjectSelectionReminderActive) {
			// this is the function to remind the user to pluck the guitar and select a new subject
			SelectNewSubjectReminder();
		} else if (songStatus == SongStatus.PLAYING && userInputControl.strumMode == PlayerDrivenTempoMusic.StrumMode.NONE) {

			nextSyncPoint = FindNextSyncPoint();
			songStatus = SongStatus.LOOKING_TO_PAUSE;
		} else if (songStatus == SongStatus.WILL_PAUSE) { // after pause has been pressed and minimal sound is playing:

			// Second stage of pausing: at the following sync point the current guitar fades out,
			// and PauseSong runs when that fade ends.
			if (gtrMinimal.timeSamples >= nextSyncPoint && !transitioning) {
				StartCoroutine(Crossfade(currentGtrSource, null, true));
			}

		} else if (songStatus == SongStatus.LOOKING_TO_PAUSE) { // when pause is pressed but there's still playing:
			// At the sync point the guitar drops to minimal and the voice fades; that point is
			// kept for ResumeSong and a later one is chosen for the final fade-out.
			if (gtrMinimal.timeSamples >= nextSyncPoint && !transitioning) {
				if (currentGtrSource != gtrMinimal) {
					StartCoroutine(Crossfade(currentGtrSource, gtrMinimal, false));
				}
				if (!voxFading) {
					StartCoroutine(SingingFade());
				}
				songStatus = SongStatus.WILL_PAUSE;
				
				resumeSyncPoint = nextSyncPoint;
				nextSyncPoint = FindNextSyncPoint();
			}
		} else if (songStatus == SongStatus.SWITCH_FROM_MINIMAL) { // when switching from NONE to a guitar strumMode:

			if (currentGtrSource == gtrMinimal) {
				// Leaving minimal waits for the sync point; while another crossfade still runs,
				// the target moves to the next sync point so a point already passed is not used.
				if (currentGtrSource.timeSamples >= nextSyncPoint && !transitioning) {
					StartCoroutine(Crossfade(currentGtrSource, nextGtrSource, false));
					songStatus = SongStatus.PLAYING;
				} else if (transitioning) {
					nextSyncPoint = FindNextSyncPoint();
				}
			} else {
				songStatus = SongStatus.PLAYING;
			}

		} else if (songStatus == SongStatus.SWITCH_TO_MINIMAL) { // when switching to NONE from a guitar strumMode:
			
			if (currentGtrSource != gtrMinimal) {
				// Mirror of the case above, moving from partial or full down to minimal at a sync
				// point.
				if (currentGtrSource.timeSamples >= nextSyncPoint && !transitioning) {
					StartCoroutine(Crossfade(currentGtrSource, gtrMinimal, false));
					songStatus = SongStatus.PLAYING;
				} else if (transitioning) {
					nextSyncPoint = FindNextSyncPoint();
				}
			} else {
				songStatus = SongStatus.PLAYING;
			}
		
		} else if (userInputControl.strumMode != _strumMode) {
			
			if (userInputControl.strumMode == PlayerDrivenTempoMusic.StrumMode.NONE) {

				nextSyncPoint = FindNextSyncPoint();
				songStatus = SongStatus.LOOKING_TO_PAUSE;

			} else { // otherwise this is likely a strum cycle
				
				// The first strum after discovery, a finished song or a subject selection starts
				// every source from sample zero; from a pause it resumes at the saved sync point.
				if (songStatus != SongStatus.PLAYING && songStatus != SongStatus.IS_PAUSED) {
					StartSong();
				} else if (songStatus == SongStatus.IS_PAUSED) {
					ResumeSong();
				}
				
				if (userInputControl.strumMode == PlayerDrivenTempoMusic.StrumMode.MINIMAL) {

					// Dropping to minimal from another guitar layer waits for a sync point; coming
					// from NONE it crossfades at once.
					if (_strumMode != PlayerDrivenTempoMusic.StrumMode.NONE) {
						nextSyncPoint = FindNextSyncPoint();
						songStatus = SongStatus.SWITCH_TO_MINIMAL;
					} else if (currentGtrSource != gtrMinimal && !transitioning) {
						StartCoroutine(Crossfade(currentGtrSource, gtrMinimal, false));
						songStatus = SongStatus.PLAYING;
					}
				} else if (userInputControl.strumMode == PlayerDrivenTempoMusic.StrumMode.PARTIAL) {
					
					// Leaving minimal for partial or full waits for a sync point via
					// SWITCH_FROM_MINIMAL, while moving between partial and full crossfades at
					// once.
					if (currentGtrSource == gtrMinimal) {
						nextSyncPoint = FindNextSyncPoint();
						nextGtrSource = gtrPartial;
						songStatus = SongStatus.SWITCH_FROM_MINIMAL;
					} else if (currentGtrSource != gtrPartial && !transitioning) {
						StartCoroutine(Crossfade(currentGtrSource, gtrPartial, false));
						songStatus = SongStatus.PLAYING;
					}
				} else if (userInputControl.strumMode == PlayerDrivenTempoMusic.StrumMode.FULL) {
					
					if (currentGtrSource == gtrMinimal) {
						nextSyncPoint = FindNextSyncPoint();
						nextGtrSource = gtrFull;
						songStatus = SongStatus.SWITCH_FROM_MINIMAL;
					} else if (currentGtrSource != gtrFull && !transitioning) {
						StartCoroutine(Crossfade(currentGtrSource, gtrFull, false));
						songStatus = SongStatus.PLAYING;
					}
				}
		
			}
			
		}
	
   }
	
	/// <summary>
	/// Counts the given seconds down by frame time, then reopens subject selection and lets
	/// Update's state machine run again.
	/// </summary>
	IEnumerator SetToEnd(float timer) {
		
		while (timer >0.0f ) {
			
			timer -= Time.deltaTime;
			yield return 0;
		}
		songStatus = SongStatus.SELECTING_SUBJECT;
		songAboutToEnd = false;
	}
	
	public void EnableSelectingSubject( ) {
		songStatus = SongStatus.SELECTING_SUBJECT;
	}
	
	// these two functions actually load the clips and trigger playback
	public void NewSubject(int i) {
		NewSubject(subjects[i]);
	}
	
	public void NewSubject(string subject) {
		

		// Ignored in every other status, so the subject cannot change once a song is under way.
		if (songStatus == SongStatus.SELECTING_SUBJECT) { // initial (0) selection, 
			
			
			// careful, this may trigger a null exception..

			foreach (AudioSource voiceSource in voiceSources) {
				// Each voice's current clip is detached and unloaded before a new one is loaded.
				AudioClip tmp = voiceSource.clip;
				voiceSource.clip = null;
				Resources.UnloadAsset(tmp);
			}
			
			// Subjects are matched by value against the subjects array; names not listed fall back
			// to voiceRyan.
			if (subject == subjects[0]) {
				vox = voiceRyan;
			}
			else if (subject == subjects[1]) {
				vox = voiceCaleb;
			}
			else if (subject == subjects[2]) {
				vox = voiceRyan;
			}
			else if (subject == subjects[3]) {
				vox = voiceRyan;
			}
			else if (subject == subjects[4]) {
				vox = voiceIsaac;
				
			}
			else {
				vox = voiceRyan;
			}
			
		// On success the status becomes SUBJECT_READY, and the next strum-mode change starts the
		// song.
		AudioClip clip = Resources.Load (resourcesPath+"Singing/"+subject) as AudioClip;
			
		
		if (clip != null) {
			vox.clip = clip;
			subjectSelected = true;
			songAboutToEnd = false;
			songStatus = SongStatus.SUBJECT_READY;
		} else {
		   Debug.Log ("PlayGuitar2: the clip for that subject is returning null...path = " + resourcesPath + subject);
		}

		}
	}
	
	void SelectNewSubjectReminder() {
		if (!subjectSelectionReminderActive) {
			subjectSelectionReminderActive = true;
			Debug.Log("subject reminder called.");
			string subjectReminderClipName;
			
			// Picks a random index (upper bound exclusive) and, if it repeats the last one, steps
			// to the next with wrap-around; e.g. with three clips and last index 2, a roll of 2
			// becomes 0.
			int rand = Random.Range (0, ryanWhatShouldISing.Length);
			
			if (rand == lastNewSubjectReminderClip) {
				if (rand < ryanWhatShouldISing.Length-1) {
					rand += 1;
				} else {
					rand = 0;
				}
			}
			
			subjectReminderClipName = ryanWhatShouldISing[rand];
			lastNewSubjectReminderClip = rand;
			
			AudioClip clip = Resources.Load (resourcesPath+"VO/"+subjectReminderClipName) as AudioClip;
			
			if (clip != null) {
				voiceRyan.clip = clip;
				voiceRyan.Play();
			} else {
				Debug.Log ("subject reminder clip could not be found.");
			}
		}
	}
	
	
	// this is the function that initially triggers song playback. once ready
	void StartSong() {
		foreach (AudioSource source in sources) {
			// All sources seek to sample 0 together so their timelines stay aligned with
			// gtrMinimal's.
			source.timeSamples = 0;
			source.Play ();
		}
		
		songStatus = SongStatus.PLAYING;
	}
	
	void ResumeSong() {
		foreach (AudioSource source in sources) {
			source.timeSamples = resumeSyncPoint;
			source.Play();
		}
		
		songStatus = SongStatus.PLAYING;
	}
	
	void PauseSong() {
		
		foreach (AudioSource source in sources) {
			source.Pause();
		}
		
		songStatus = SongStatus.IS_PAUSED;
		
	}
	
	public void SuddenStopSong() {
		
		PauseSong();
		// Copying the current strum mode keeps Update's mode-change branch from restarting at
		// once; DISCOVERY lets the next change call StartSong.
		_strumMode = userInputControl.strumMode;
		songStatus = SongStatus.DISCOVERY;
	}
	
	//
	// Music control
	//
	int FindNextSyncPoint() {
		// Returns the first sync point whose start minus crossfadeTime is still ahead of
		// gtrMinimal.time, in samples at the output rate; e.g. with crossfadeTime 0.5 at 10.0 s it
		// picks 15.367729, giving round(14.867729 × 48000) = 713651. If none lies ahead the result
		// is 0, which any position has already reached.
		int nextSync = 0;
		
		for (int i=0; i<syncPoints.Length; i++) {
			if (syncPoints[i] - crossfadeTime> gtrMinimal.time) {
				nextSync = Mathf.RoundToInt((syncPoints[i]-crossfadeTime)*AudioSettings.outputSampleRate);
				break;
			}
		}
		if (nextSync < 0) {
			nextSync = 0;
		}
		
		return nextSync;
	}
	
	#region Coroutines

	// all these coroutines are testing the condition of 'transitioning'
	// which ensures no two of them happen at the same time
	IEnumerator Crossfade(AudioSource sourceOut , AudioSource sourceIn, bool pauseAfterFade) {
		// A call made while another crossfade runs yields once and ends without changing any
		// volume.
		if (!transitioning) {
			
			transitioning = true;
			float t = 0;
			
			while (t <= crossfadeTime) {
				t += Time.deltaTime;
				
				if (sourceOut != null ) {
					// Linear fade; Lerp clamps t/crossfadeTime to 1, so the last step lands
					// exactly on 0 and 1; e.g. with crossfadeTime 0.5, at 0.25 s the outgoing
					// source is at 0.5.
					sourceOut.volume = Mathf.Lerp(1.0f, 0.0f, t/ crossfadeTime);
				}
				if ( sourceIn != null ) {
					sourceIn.volume = Mathf.Lerp(0.0f, 1.0f, t/ crossfadeTime);
				}
				
				yield return 0;
				
				
			}
			
			// Syncing _strumMode here ends Update's mode-change branch for this switch; a null
			// sourceIn leaves currentGtrSource null.
			_strumMode = userInputControl.strumMode;
			
			currentGtrSource = sourceIn;
			
			if (pauseAfterFade ) {
				PauseSong();
				
			}
			
			
			transitioning = false;
			
		} else {
			yield return 0;
		}
	}
	
	/// <summary>
	/// Fades vox from its current volume to 0 if it is above 0, otherwise from 0 to 1, over
	/// crossfadeTime; voxFading stays true until the fade ends so Update does not start a second
	/// one.
	/// </summary>
	IEnumerator SingingFade() {
		if (vox != null) {
			voxFading = true;
			float t = 0;
			float start = vox.volume;
			
			
			
			if (vox.volume > 0.0f) {
				
				while (t <= crossfadeTime) {
					t += Time.deltaTime;
					
					
					vox.volume = Mathf.Lerp(start, 0.0f, t/ crossfadeTime);
					yield return 0;
					
					
				}
				
				voxFading = false;
			} else {
				
				while (t <= crossfadeTime) {
					t += Time.deltaTime;
					
					
					vox.volume = Mathf.Lerp(start, 1.0f, t/ crossfadeTime);
					yield return 0;
				}
				
				voxFading = false;
				
			}
			
			
		}
	}

	#endregion
	
	void OnApplicationQuit() {
        if (vox != null) {
    		Resources.UnloadAsset(vox.clip);
        }
	}
	
}
