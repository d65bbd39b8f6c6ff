/*
 * Applies a per-source gain chain to this object's audio, taking group levels, mutes and ducking
 * settings from a SoundMixer found by its tag. Update copies the mixer's gain and mute for this
 * sound type into fields, maps gain onto a reverb zone's room level, and tells the mixer when a
 * non-duckable source starts or stops playing. The mixer then calls DuckHandle to fade duckGain or
 * commentaryDuckGain. OnAudioFilterRead multiplies every sample by all the gain fields and keeps a
 * level meter, and Awake must cache sources before Update or OnDestroy read them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class VariableGain : MonoBehaviour {

	/*

	Script to help control audio and mixing.  Works with the Sound Mixer script.

	 */

		public string id;

		public enum SoundType {
			SoundFX,
			Vocal,
			Music,
			ReverbZone,
			Commentary
		}
		public SoundType soundType;

		private SoundMixer master;
		private AudioSource[] sources;

		public bool process = true;

		public float groupGain = 1.0f;
		public float individualGain = 1.0f;

		public float occlusionGain = 1.0f;

		public bool mute = false;
		public bool groupMute = false;
		public float muteGain = 1.0f;
		[HideInInspector]
		public float beforeFadeOutGain = 1.0f;

		private bool clip = false;
	    public bool duckDefeat = false;
		public bool isDuckable = true;
		public bool ducking = false;
		public float duckGain = 1.0f;
		public float commentaryDuckGain = 1.0f;

		private bool shouldDuck = false;

		public Color color;

		public string objectName = "NOT NAMED";
		public float highlightGain = 1.0f;
		private float colorTimer;

		public AudioSource objectSource;
		private AudioReverbZone reverbZone;
		private int reverbZone_o_room;
	    [HideInInspector]
	    public bool supressReverbZoneControl = false;

		public float percentOfPeakLevel = 0.0f;
		private float peak = 0.0f;
		public float threeDPanLevel = 1.0f;

		private AudioSource s;
		private float timer;
		private int si;
		private bool stateChanged;
		private float sum;
		private int i;
		private float square;
		private float avg;
		private float f;
		private float temp_data;

		private bool objectSourceIsEnabled = true;

		void OnEnable() 
		{
	        // A GUID is made only when id is null or empty, so an id set in the Inspector or on an
	        // earlier enable is kept.
	        if (id == null || id == string.Empty) id = System.Guid.NewGuid().ToString();
			GameObject o = GameObject.FindWithTag ("SoundMixer");
			if (o != null) {
				master = o.GetComponent<SoundMixer> ();
				master.FindAudioSources();

			}
		}

		void Awake() 
		{
			color = Color.white;
			GameObject o = GameObject.FindWithTag("SoundMixer");
			if(o != null){
				master = o.GetComponent<SoundMixer>();
			}
			
			sources = gameObject.GetComponents< AudioSource >();
		}
		
		void Start () 
		{
			Initialize();
		}

		void Initialize () 
		{
			if (master != null) {		
				// Set whether the source is ducked by default.
				switch (soundType) {
					case SoundType.SoundFX:
						isDuckable = true;
						break;
					case SoundType.Vocal:
						isDuckable = false;
						break;
					case SoundType.Music:
						isDuckable = true;
						break;
					case SoundType.ReverbZone:
						isDuckable = true;
						reverbZone = gameObject.GetComponent < AudioReverbZone>();
						if ( reverbZone != null ) reverbZone_o_room = reverbZone.room;
						break;
					case SoundType.Commentary:
						isDuckable = false;
						break;
				}
				
				objectSource = gameObject.GetComponent< AudioSource >();
				if (objectSource != null) 
				{
					threeDPanLevel = objectSource.spatialBlend;						
				}	
			}
			
			else{
				Debug.Log(gameObject.name + "VariableGain master is null");
			}
		}

		void Update () 
		{
			if (master != null) 
			{
				// A missing AudioSource counts as enabled, so reverb zones and other objects
				// without a source still get their updates.
				if (
						(objectSource != null && objectSource.enabled)
						||
						(objectSource == null)
					) 
				{
					
					objectSourceIsEnabled = true;
					
					timer = Time.deltaTime;
					
					//Set the group gain to the value of the Sound Mixer.
					if(master)
					{
						// ReverbZone has no case here, so its groupGain and groupMute keep their
						// current values, while Commentary is pinned to full gain and is never
						// group-muted.
						switch (soundType) 
						{
							case SoundType.SoundFX:
								groupGain = master.soundFXGain;
								groupMute = master.soundFXMute;
								break;
							case SoundType.Vocal:
								groupGain = master.vocalGain;
								groupMute = master.vocalMute;
								break;
							case SoundType.Music:
								groupGain = master.musicGain;
								groupMute = master.musicMute;
								break;
							case SoundType.Commentary:
								groupGain = 1;
								groupMute = false;
								break;
						}
					}

					//shut off gain if mute has been hit
					if (mute || groupMute)
						if (muteGain > 0)
							muteGain = 0;

					// Unmuting restores muteGain only when it is exactly 0, so any other value
					// written to it elsewhere is left alone.
					if (!mute && !groupMute && muteGain == 0)
						muteGain = 1;

					if(soundType == SoundType.ReverbZone && reverbZone != null && reverbZone.enabled){
						// Room moves linearly between -10000 and the saved level: with saved room
						// -1000 and individualGain*muteGain clamped to 0.5, room = -1000 +
						// round(9000*0.5 - 9000) = -5500, while 1 gives -1000 and 0 gives -10000.
						// When suppressed, the current room becomes the new reference level.
						if(!supressReverbZoneControl)
							reverbZone.room = reverbZone_o_room + Mathf.RoundToInt((10000+reverbZone_o_room) * Mathf.Clamp((individualGain * muteGain),0f, 1f) - (10000+reverbZone_o_room));
						else reverbZone_o_room = reverbZone.room;
					}
						
					//Duck things that should be ducked
					if(!isDuckable) {
						// Vocal and Commentary start as non-duckable, and they trigger the ducking
						// of others. shouldDuck turns true when a source on the object plays while
						// this object is not ducking, and false when none of its sources plays; the
						// mixer is told only when that state flips, not every frame.
						stateChanged = false;
						for(si = 0; si < sources.Length; si++) {
							s = sources[si];
							
							// If it was but now it's not playing.
							if(!s.isPlaying && shouldDuck && !AnySourcePlaying()) {
								shouldDuck = false;
								stateChanged = true;
		
								continue;
							// If it's playing but is not in the playing state.
							} else if (s.isPlaying && !shouldDuck && !this.ducking) {
								shouldDuck = true;
								
								stateChanged = true;
							}
						}
						
						if(stateChanged) {
							master.SetDuckTrigger(shouldDuck, soundType);
						}
					}
					
					//Hightlight handle

					colorTimer = colorTimer - timer;
		
					if (clip)
						Clip();
					
					

				}
				else if ( objectSource != null && !objectSource.enabled){
					objectSourceIsEnabled = false;
					}
					
			}
		}

		/// <summary>
		/// Unity calls this on the audio thread for each buffer, and it reads gain fields that
		/// Update and the Duck coroutine write on the main thread. While process is off or the
		/// source is disabled, the buffer passes through unchanged and the meter stops updating.
		/// </summary>
		void OnAudioFilterRead (float[] data, int channels)
		{
			if(process && objectSourceIsEnabled) {
			
			//  apply the combined gains to the signal
				sum = 0;
				for(i = 0; i < data.Length; i++) {
					
					// Dividing by the reciprocal equals multiplying groupGain by individualGain
					// plus Epsilon, which avoids a division by zero when individualGain is 0:
					// group 0.8 and individual 0.5, with the other gains at 1, give a factor of
					// about 0.4. A NaN product leaves the sample as it was.
					temp_data = data[i] * (groupGain / ( (1.0f / (individualGain + Mathf.Epsilon))) )
						* muteGain * duckGain * commentaryDuckGain * highlightGain
						* occlusionGain;
					if(!float.IsNaN(temp_data)) data[i] = temp_data;
					
	                square = data[i] * data[i];
	                sum = sum + square;
					
					if (master != null && master.decimatorActive)
					{
					}
				}
	            
	            // compute the normalized value typically 0.0 to 0.1
	            avg = sum/ data.Length;
				
				// avg is the buffer's mean square, and peak is the largest mean square seen since
				// the component was created and only grows, so the meter is relative: avg 0.01
				// with peak 0.04 gives 0.25, and silence gives 0.
				if (avg <= 0)
				{
					percentOfPeakLevel = 0;
				}
				else
				{
					if (avg > peak)
					{
						peak = avg;
						
					}
					percentOfPeakLevel = avg/peak;
				
					if (percentOfPeakLevel > 1.0f)
						percentOfPeakLevel = 1.0f;
					else if (percentOfPeakLevel < 0.0f)
						percentOfPeakLevel = 0.0f;
				}
				
			}
		}

		/// <summary>
		/// Nothing happens on an inactive object, because a coroutine cannot be started there.
		/// </summary>
		public void DuckHandle (string state) {
			if (this.gameObject != null) {
				if(this.gameObject.activeSelf)
					StartCoroutine (Duck (state));
			}
		}
		
		/// <summary>
		/// Each fade runs linearly from the current gain: with duckGain 1, duckAmount 0.3 and
		/// duckAttack 0.5 s, the gain is 0.65 after 0.25 s. All four states share the ducking flag,
		/// so an "in" is ignored while already ducking, and an opposite call ends a running fade at
		/// its current value because each loop checks the flag every frame.
		/// </summary>
		IEnumerator Duck (string state) {

			if (!ducking && state == "in") {
				ducking = true;

				float t = 0;
				float start = duckGain;

				while (t < master.duckAttack && ducking) {
					t = t + Time.deltaTime;

					duckGain = Mathf.Lerp (start, master.duckAmount, t / master.duckAttack);

					yield return 0;
				}
			} else if (ducking && state == "out") {
				ducking = false;
				
				float t = 0;
				float start = duckGain;
				
				while (t < master.duckRelease && ! ducking) {
					t = t + Time.deltaTime;

					duckGain = Mathf.Lerp (start, 1f, t / master.duckRelease);
					
					yield return 0;
				}
			}

			else if (!ducking && state == "commentary in") {
				ducking = true;

				float t = 0;
				float start = commentaryDuckGain;

				while (t < master.duckAttack && ducking) {
					t = t + Time.deltaTime;

					commentaryDuckGain = Mathf.Lerp (start, master.commentaryDuckAmount, t / master.duckAttack);

					yield return 0;
				}
			} else if (ducking && state == "commentary out") {
				ducking = false;
				
				float t = 0;
				float start = commentaryDuckGain;
				
				while (t < master.duckRelease && ! ducking) {
					t = t + Time.deltaTime;

					commentaryDuckGain = Mathf.Lerp (start, 1f, t / master.duckRelease);
					
					yield return 0;
				}
			}
		}

		void Clip () 
		{
			if (clip) {
				clip = false;
				
				Debug.Log("Audio clipping has occured on " + gameObject.name + ", please adjust its individual gain.");
			}
		}
	
		private bool AnySourcePlaying()
		{
			for (int k = 0; k < sources.Length; k++)
				if (sources[k].isPlaying) return true;
			return false;
		}

		/* Helper methods */
		public void FadeInHelper(int time) { master.FadeInHelper (this.gameObject.name, time); }
		public void FadeInHelper(float time) { master.FadeInHelper (this.gameObject.name, time); }
		public void FadeOutHelper(int time) { master.FadeOutHelper (this.gameObject.name, time, false); }
		public void FadeOutHelper(float time) { master.FadeOutHelper (this.gameObject.name, time, false); }
		
		/// <summary>
		/// Unloads the clips of the last source seen by the duck check, of the main source and of
		/// every cached source, then drops the references.
		/// </summary>
		void OnDestroy() {
			
			//destroy clip
			if ( s != null ) {
				Resources.UnloadAsset(s.clip);
				s.clip = null;
				s = null;	
			}
			
			//destroy objectSource clip
			if ( objectSource != null ) {
				if ( objectSource.clip != null ){
					Resources.UnloadAsset(objectSource.clip);
				}
				objectSource.clip = null;
			}
			objectSource = null;
			
			//destroy soucres clips
			for ( int i = 0; i < sources.Length; i++ ) {
				
				if ( sources[i].clip != null ){
					Resources.UnloadAsset(sources[i].clip);
				}
				sources[i].clip = null;
				sources[i] = null;
			}
			sources = null;
		}
}
