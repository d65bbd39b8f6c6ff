/*
 * Maps normalized controls onto an AudioReverbZone's settings, writing each setting to the zone
 * only when its control changes. Start reads the zone's starting values as the top of those
 * ranges. In single control mode, distance drives all three controls. ToggleReverb swaps this zone
 * with another while fading mixer groups.
 */
using UnityEngine;

/* This class controls the according audio reverb zone's parameters. The "Min" and "Max" values indicate ranges where the control is at 0 and 1 respectively. Together with the fading of the unit's "Music", "Vocals" and "SoundFX" mixer groups.
*/

public class ReverbZoneController : MonoBehaviour {
	
	private AudioReverbZone reverbZone;
	private SoundMixer soundMixer;
	
	/// <summary>
	/// The zone's values at Start; a wetMix of 1 restores them.
	/// </summary>
	private int o_room , o_reflections, o_reverb;
	private float o_decayTime = .1f;
	public AudioReverbZone otherReverbZone;

	public bool singleControlMode; // true = distance controlled // false = directly controlled
	
	//Reverb Send (sends to audio mixer)

	public float wetMix;
	/// <summary>
	/// Last values written to the zone; when a public field differs from its copy, Update writes
	/// the new value.
	/// </summary>
	private float t_wetMix;
	
	public float lowRolloff ;
	private float t_lowRolloff;

	public float highRolloff;
	private float t_highRolloff;

	public float distance = 1.0f;
	private float t_distance = -1.0f;

	public float minWetMix;   
	public float minHighRolloff;
	public float minLowRolloff;

	public float maxWetMix = 1.0f;
	public float maxHighRolloff = 1.0f;
	public float maxLowRolloff = 1.0f;
	
	public bool fadeVocals;
	public bool fadeSFX;
	public bool fadeMusic;
	
	void Awake() {
		reverbZone = gameObject.GetComponent<AudioReverbZone>();
		
		if(reverbZone == null) {
			Debug.LogWarning("ReverbZoneController cannot find AudioReverbZone on its gameObject");
		}
	}
	
	// Use this for initialization
	void Start () {
	
		if (reverbZone != null) {
			// Room in millibels maps to wetMix as 1 - room/-10000, so -10000 gives 0 and -2500
			// gives 0.75; roomHF and roomLF map so that -10000 gives 1.
			wetMix = 1.0f - reverbZone.room/-10000.0f; 
			highRolloff = reverbZone.roomHF/-10000.0f;
			lowRolloff = reverbZone.roomLF/-10000.0f;
		}

		t_wetMix = wetMix;
		t_lowRolloff = lowRolloff;
		t_highRolloff = highRolloff;
		
		GameObject soundMixerObject = GameObject.Find ("SoundMixer");
		if (soundMixerObject != null) {
			soundMixer = soundMixerObject.GetComponent<SoundMixer>();
			
			if (soundMixer == null) {
				if (fadeVocals || fadeSFX || fadeMusic) {
				Debug.LogWarning("ReverbZoneController cannot find the SoundMixer" );
				}
			}
		}

		if (reverbZone != null) {
			o_room = reverbZone.room;
			o_reflections = reverbZone.reflections;
			o_reverb = reverbZone.reverb;
			o_decayTime = reverbZone.decayTime;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (reverbZone != null && singleControlMode) {

			if (t_distance != distance) {
				// Distance is eased by a 0.7 power and clamped to 0..1, e.g. 0.5 gives about
				// 0.616; wet mix rises from its min by that share of its range, while both
				// rolloffs fall from their max.
				float d = Mathf.Clamp(Mathf.Pow(distance,0.7f),0.0f,1.0f);
				wetMix = minWetMix + Mathf.Abs(maxWetMix - minWetMix)*d;
				highRolloff = maxHighRolloff - Mathf.Abs(maxHighRolloff - minHighRolloff)*d;
				lowRolloff = maxLowRolloff - Mathf.Abs(maxLowRolloff - minLowRolloff)*d;
			}

			if (t_wetMix != wetMix) {						
				// As wetMix goes from 0 to 1, reflections and reverb scale from 0 up to their
				// Start values, and decay time moves from 3.0 s to its Start value.
				reverbZone.reflections = Mathf.RoundToInt(0.0f + Mathf.Clamp(wetMix,0.0f,1.0f)*(o_reflections - 0.0f));
				reverbZone.reverb = Mathf.RoundToInt(0.0f + Mathf.Clamp(wetMix,0.0f,1.0f)*(o_reverb - 0.0f));
				reverbZone.decayTime = 3.0f + Mathf.Clamp(wetMix,0.0f,1.0f)*(o_decayTime - 3.0f);

				t_wetMix = wetMix;
			}
			
			if (t_highRolloff != highRolloff) {
				// A rolloff of 1 writes -10000 millibels; 0 writes 0.
				reverbZone.roomHF = Mathf.RoundToInt(Mathf.Clamp(highRolloff,0.0f,1.0f)*-10000.0f);
				t_highRolloff = highRolloff;

			}
			
			if (t_lowRolloff != lowRolloff) {		
				reverbZone.roomLF = Mathf.RoundToInt(Mathf.Clamp(lowRolloff,0.0f,1.0f)*-10000.0f);
				t_lowRolloff = lowRolloff;

			}


		}


	}
	public void ToggleReverb(bool enabled) {
		
		if(reverbZone != null) {
			// Disabling this zone enables the other; enabling it when it is off disables the other
			// and fades out each chosen mixer group over 1 s.
			if(!enabled) {
				reverbZone.enabled = false;
				
				if(otherReverbZone != null) {					
					otherReverbZone.enabled = true;
				}
			} else if (!reverbZone.enabled){
				reverbZone.enabled = true;
				
				if(otherReverbZone != null) {					
					otherReverbZone.enabled = false;
				}
				
				if (fadeVocals && soundMixer != null) StartCoroutine(soundMixer.FadeOut("Vocal", 1.0f));
				if (fadeSFX && soundMixer != null) StartCoroutine(soundMixer.FadeOut("SoundFX", 1.0f));
				if (fadeMusic && soundMixer != null) StartCoroutine(soundMixer.FadeOut("Music", 1.0f));
			}
		}
	}
}
