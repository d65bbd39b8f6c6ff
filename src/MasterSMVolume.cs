/*
 * Acts as a master gain and level meter on the audio passing through this object, and also runs in
 * the editor. OnAudioFilterRead scales every sample by gain and records the peak, a clip flag and
 * a running mean of signal power. Update copies masterGain from the tagged SoundMixer, resets the
 * peak every three seconds and shows red for five seconds after a peak of 1 or more. PlayTestTone
 * loads a test clip by level name and plays it on this object's AudioSource.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MasterSMVolume : MonoBehaviour {

	public bool clip;
	public float gain = 1;
	SoundMixer master;

	public float masterDBPeak; //peak
	public float masterDBRMS = 0.0001f; //current rms reading
	int rmsCount;
	/// <summary>
	/// Holds the last 150 per-buffer sums of squares, used as a ring.
	/// </summary>
	float[] rmsBuffer = new float[150];

	float peak = Mathf.NegativeInfinity;
	float peakTimer;
	public Color color = Color.white;

	AudioSource testSource;

	string testClipsPath = "Sounds/Testing/";
	
	float timer;
	void Awake(){
		GameObject smgo = GameObject.FindWithTag("SoundMixer");
		if(smgo != null){
			master = smgo.GetComponent<SoundMixer>();
		}
		
		testSource = this.gameObject.GetComponent<AudioSource>();
	}

	void Start(){
		rmsCount = 0;
		masterDBRMS = Mathf.NegativeInfinity;
	}
	
	void Update(){
		// timer holds this frame's delta, not an accumulated time.
		timer = Time.deltaTime;

		if(master != null && gain != master.masterGain){
			gain = master.masterGain;
		}

		peakTimer -= timer;
		if(peakTimer <= 0){
			peak = Mathf.NegativeInfinity;
			peakTimer = 3;
		}
		
		masterDBPeak = peak;
		if(masterDBPeak >= 1){
			color = Color.red;
			colorTimer = 5;
		}
		colorTimer -= timer;
		if(colorTimer <= 0 && color == Color.red){color = Color.white;}
	}

	float colorTimer;

	float dataSum;
	
	float datai;
	void OnAudioFilterRead(float[] data, int channels){
		dataSum = 0;
		for(int i = 0; i<data.Length; i++){
			data[i] = data[i] * gain;
			
			if(Mathf.Abs(data[i]) > peak){peak = Mathf.Abs(data[i]);}
			// clip stays true once set, because nothing in this class clears it.
			if(Mathf.Abs(data[i]) > 1 && clip == false){clip = true;}
			
			dataSum += data[i] * data[i];
		}
		RMSMeter(dataSum);
	}

	float sum;
	float rmsi;
	int rmsBufferi;

	void RMSMeter(float v){
		// The index advances before writing, wrapping from 149 to 0, so the oldest slot is
		// overwritten.
		if(rmsCount < 149){rmsCount ++;}
		else{rmsCount = 0;}

		rmsBuffer[rmsCount] = v;
		sum = 0f;
		rmsBufferi = 0;
		while(rmsBufferi < 150)
		{
			sum += rmsBuffer[rmsBufferi];
			rmsBufferi ++;
		}
		// Slots not yet written count as zero, so the first 150 readings are pulled low.
		masterDBRMS = sum/150;
	}

	public void PlayTestTone(string tone){
		peak = Mathf.NegativeInfinity;
		Debug.Log("Sound Mixer: PlayTestTone called");
		AudioClip clip = null;
		if(testSource != null){
			// Only "-18", "-12", "-6" and "0" match a clip. Any other string leaves clip null and
			// logs that case.
			if(tone == "-18"){clip = Resources.Load(testClipsPath + "minus_18dBFS") as AudioClip;}
			else if(tone == "-12"){clip = Resources.Load(testClipsPath + "minus_12dBFS") as AudioClip;}
			else if(tone == "-6"){clip = Resources.Load(testClipsPath + "minus_6dBFS") as AudioClip;}
			else if(tone == "0"){clip = Resources.Load(testClipsPath + "0dBFS") as AudioClip;}

			if(clip != null){
				testSource.clip = clip;
				testSource.volume = 1;
				Debug.Log("Sound Mixer: playing test tone: " + clip.name);
				testSource.Play();
			}
			else{Debug.Log("Sound Mixer: tried to play test tone but the audioclip is null");}
		}
		else{Debug.Log("Sound Mixer: tried to play test tone but the audiosource is null");}
	}
}
