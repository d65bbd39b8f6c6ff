/*
 * Drives the organ's audio: note sources play sampled keys, and choir voice sources swell with
 * each key press and sink after idle spells. Awake hands this sampler to every CathedralOrgan
 * under OrganRig and collects both groups of sources from their containers. Start maps notes to
 * voice weights and fades the choir in. Organ keys call PlayKey, PlayVoice and ReleaseVoice, while
 * Update counts idle time to lower the choir and enables the finale organ once enough keys have
 * been played. OnDestroy clears every stored reference.
 */
using AC;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class SoundSampler : MonoBehaviour
{
	// FIELDS
		// a list of notes to voice mappings
	Dictionary<int, float[]> _noteToVoiceMappings = new Dictionary<int, float[]>();
		// active voices (4 happy voices!)
	AudioSource[] voiceSources;
	ManagedSound[] voicesManagedSound;
		// active samples
	AudioSource[] samplerSources;
	ManagedSound[] samplerManagedSound;
	AudioSource[] samplerSourcesDuplicate;
	ManagedSound[] samplerManagedSoundDuplicate;
	/// <summary>
	/// Holds one flag per note of the eight-note octave, set while SamplerPlayVoice holds that note
	/// so that PlayKey skips repeats.
	/// </summary>
	bool[] notePlayedRecently = new bool[8];

		// number of keys played so far
	int numberOfKeysPlayed;
		// choir volume optionally decrements based on interactivity
	float keyPressesTimeoutCounter;
	float keyboardStillAcceptInputTimer;
	bool keyboardShouldInterruptChoir;
		// choir volume that the latest volume tween heads for
	float choirVolumeTarget = 0.1f;

		// tracks which choir should play
	int choirIndex;
	/// <summary>
	/// Starts at -1 so the first FadeVoicesIn differs from choirIndex and starts the choir through
	/// SwitchChoir.
	/// </summary>
	int _choirIndex = -1;
	
	// tuneable properties
	[Range(0.1f, 10f)]
	public Cutscene cutsceneChoir;
	public Cutscene cutsceneDefault;

	[Range(0.01f, 3f)]
	public float attackTime = 0.05f;
	[Range(0.01f, 3f)]
	public float releaseTime = 2f;
	[Range(0.01f, 3f)]
	public float samplerAttackTime = 0.05f;
	[Range(0.1f, 10f)]
	public float samplerHoldTime = 1f;
	public float samplerReleaseTime = 2f;

	public float voiceStrengthDivider = 2f;
	public float voiceFadeInTime = 3f;
	public float voiceHoldTime = 3f;
	public float voiceFadeOutTime = 5f;

	public float keyPressesInactivityThreshold = 5f;

	public float keyboardStillAcceptInputTime = 1.5f;
	public int minimumKeysToPlayToProgress = 3;

	bool _voicesFadedOut;
	float elapsedTime;

	public Transform voiceSourceContainer;
	public Transform samplerSourceContainer;
	public ManagedSound deadKeySound;

	// ---------- START
	public void Awake ()
	{
		// This runs in Awake, which comes before any Start, so each CathedralOrgan already holds
		// this sampler.
		SamplerReferences();
		DetectVoices();
		DuplicateSamplerSources();
	}

	public void Start ()
	{
		MapNotesToVoices();

		for (int i = 0; i < samplerManagedSound.Length; i++)
		{
			samplerManagedSound[i].externalVolumeFactor = 1f;
			samplerManagedSoundDuplicate[i].externalVolumeFactor = 1f;
		}

		FadeVoicesIn();
	}

	void SamplerReferences ()
	{
		GameObject go = GameObject.Find("OrganRig");
		if (go != null)
		{
			CathedralOrgan[] con = go.GetComponentsInChildren<CathedralOrgan>();

			foreach (CathedralOrgan c in con)
			{
				if (c != null)
				{
					c.sampler = this;
				}
			}
		}
	}
	
	// ---------- UPDATE
	public void Update ()
	{

		// Holds only this frame's delta, not a running total; the counters below accumulate it.
		elapsedTime = Time.deltaTime;

		if (numberOfKeysPlayed > 0)
		{				
			if (numberOfKeysPlayed >= minimumKeysToPlayToProgress)
			{
				// Called every frame once the key count reaches minimumKeysToPlayToProgress, not
				// just once.
				CathedralManager.instance.EnableFinaleOrgan();
			}
			keyPressesTimeoutCounter += elapsedTime;
		}

		// IncrementChoirVolume zeroes this counter on every key press, so it measures idle time.
		// After 12 idle seconds with the default threshold of 5, the choir drops twice, at 5 and
		// at 10.
		if (keyPressesTimeoutCounter >= keyPressesInactivityThreshold)
		{
			keyPressesTimeoutCounter = 0f;
			DecrementChoirVolume ();
		}

		if (!keyboardShouldInterruptChoir)
		{
			keyboardStillAcceptInputTimer += elapsedTime;

			if (keyboardStillAcceptInputTimer >= keyboardStillAcceptInputTime)
			{
				keyboardShouldInterruptChoir = true;
			}
		}
	}


	// ---------- METHODS


	void MapNotesToVoices()
	{
		// starting point of cCDFAGBC
		// a mapping of each choir part to eight notes of an octave
		// NOTES PLAYED :: c  C  D  F  A  G  B  c
		// NOTES ARRAY :: [0][1][2][3][4][5][6][7]
		_noteToVoiceMappings.Add(0, new float[] {1 , 0 , 0 , 0 }); // B 3 B
		_noteToVoiceMappings.Add(1, new float[] {.25f, .3f, 0 , 0 }); // B 3 D
		_noteToVoiceMappings.Add(2, new float[] { .1f, .65f, 0 , 0 }); // MI DI 3
		_noteToVoiceMappings.Add(3, new float[] { 0 , 1 , .2f, 0 }); // MI DI C
		_noteToVoiceMappings.Add(4, new float[] { 0 , .25f, .5f, 0 }); // B 2 MI DI red E
		_noteToVoiceMappings.Add(5, new float[] { 0 , 0 , .65f, .1f}); // B 2 C MI DI green E
		_noteToVoiceMappings.Add(6, new float[] { 0 , 0 , .3f, .35f}); // B 2 ANGE
		_noteToVoiceMappings.Add(7, new float[] {0 , 0 , 0 , 1 }); // A 2 B 2 ANGELS

		// divide by divider to normalize
		for (int i = 0; i < _noteToVoiceMappings.Count; i++)
		{
			for (int k = 0; k < _noteToVoiceMappings[i].Length; k ++)
			{
				if (_noteToVoiceMappings[i][k] > 0)
				{
					// Only non-zero weights are divided, so with the default divider of 2, note 1
					// becomes {0.125, 0.15, 0, 0}. The loop looks entries up by i, so the keys
					// must stay 0 to Count-1.
					_noteToVoiceMappings[i][k] /= voiceStrengthDivider;
				}
			}
		}
	}

	void DetectVoices ()
	{
		// The result includes the container itself. Sources and managed sounds go into separate
		// lists, so a voice index matches both only if every voice child carries both components.
		Transform[] voiceTransforms = voiceSourceContainer.GetComponentsInChildren<Transform>();

		List<AudioSource> sources = new List<AudioSource>();
		List<ManagedSound> managedSounds = new List<ManagedSound>();

		for (int i = 0; i < voiceTransforms.Length; i ++)
		{
			if (voiceTransforms[i].GetComponent<AudioSource>() != null)
			{
				sources.Add(voiceTransforms[i].GetComponent<AudioSource>());
			}
			
			if (voiceTransforms[i].GetComponent<ManagedSound>() != null)
			{
				managedSounds.Add(voiceTransforms[i].GetComponent<ManagedSound>());
			}
		}
		voiceSources = sources.ToArray();
		voicesManagedSound = managedSounds.ToArray();
	}

	void DuplicateSamplerSources ()
	{
		// The originals are captured before the copy exists, because the copy is parented under
		// this container and would otherwise turn up in these searches.
		samplerSources = samplerSourceContainer.GetComponentsInChildren<AudioSource>();
		samplerManagedSound = samplerSourceContainer.GetComponentsInChildren<ManagedSound>();


		GameObject copy = (GameObject)Instantiate(samplerSourceContainer.gameObject);
		copy.transform.parent = samplerSourceContainer.transform;

		samplerSourcesDuplicate = copy.GetComponentsInChildren<AudioSource>();
		// The copy has the same children, so these arrays match the originals in length, which
		// Start and NullManagedSounds rely on.
		samplerManagedSoundDuplicate = copy.GetComponentsInChildren<ManagedSound>();
	}
	
	public void PlayVoice (int voiceIndex)
	{
		if (voiceIndex < voicesManagedSound.Length && voicesManagedSound[voiceIndex] != null)
		{
			// A silent voice just fades in over attackTime. An audible one is faded out over 0.05s
			// and then faded in again, which retriggers it.
			if (voicesManagedSound[voiceIndex].fadeVolumeFactor <= 0)
			{
				FadeInVoice (voiceIndex);
			}
			else
			{
				StartCoroutine(ReplayVoice(voiceIndex));
			}
		}
	}

	void FadeInVoice(int voiceIndex)
	{		
		voicesManagedSound[voiceIndex].FadeIn(attackTime);
	}

	IEnumerator ReplayVoice (int voiceIndex)
	{
		voicesManagedSound[voiceIndex].FadeOut(0.05f);
		yield return new WaitForSeconds(0.05f);
		FadeInVoice(voiceIndex);
	}

	public void ReleaseVoice (int voiceIndex)
	{
		// Only an audible voice is faded, so releasing an out-of-range or already silent index
		// does nothing.
		if (voiceIndex < voicesManagedSound.Length && voicesManagedSound[voiceIndex] != null && voicesManagedSound[voiceIndex].fadeVolumeFactor > 0f)
		{
			FadeOutVoice (voiceIndex);
		}
	}

	void FadeOutVoice(int voiceIndex)
	{
		voicesManagedSound[voiceIndex].FadeOut(releaseTime);
	}

	// dead key
	public void PlayDeadKey ()
	{
		deadKeySound.Play();
	}

	public void PlayKey (int noteIndex)
	{
		PlayKey(noteIndex, 0);
	}

	// sampler actions
	public void PlayKey (int noteIndex, int instrumentIndex)
	{
		// auto increment choir as affordance to sampstep interface
		IncrementChoirVolume();

		// The new choir index only takes effect the next time SwitchChoir runs.
		choirIndex = instrumentIndex;

		numberOfKeysPlayed++;

		// Notes outside the sampler range, or instruments above 2, are counted but not played.
		if (noteIndex < samplerManagedSound.Length && instrumentIndex <= 2)
		{
			if (!notePlayedRecently[noteIndex])
			{
				SelectManagedSoundInstance(noteIndex).PlayAtIndex(instrumentIndex, false, true, false);
			}
		}
	}
		
	void FadeVoicesIn ()
	{
		if (_choirIndex != choirIndex)
		{
			SwitchChoir ();
		}

		foreach (ManagedSound ms in voicesManagedSound)
		{
			// Resets every voice to the 0.1 baseline that key presses build on.
			ms.externalVolumeFactor = 0.1f;
			ms.FadeIn(voiceFadeInTime);
		}
		choirVolumeTarget = 0.1f;
	}

	public void FadeVoicesOut()
	{
		// fade voices to build FSM transitions
		for (int i = 0; i < voicesManagedSound.Length; i++)
		{
			voicesManagedSound[i].FadeOut(7.5f);
		}
	}

	void IncrementChoirVolume ()
	{
		keyPressesTimeoutCounter = 0f;
		// Voice 0 stands for the whole choir. Each press adds 0.1 over 0.25s, so from the 0.1
		// baseline nine presses reach 1.
		if (choirVolumeTarget < 1f)
		{
			choirVolumeTarget += 0.1f;
			foreach (ManagedSound s in voicesManagedSound)
			{
				HOTween.To(s, .25f, new TweenParms().Prop("externalVolumeFactor", choirVolumeTarget));
				s.fadeVolumeFactor = 1; // to ensure playing of samples following a choir fadeout
			}
		}
	}

	void DecrementChoirVolume ()
	{
		// From the 0.1 baseline, one decrement takes the choir to 0, and this check then stops
		// further drops.
		if (choirVolumeTarget > .01f)
		{
			choirVolumeTarget -= 0.1f;
			foreach (ManagedSound s in voicesManagedSound)
			{
				HOTween.To(s, .25f, new TweenParms().Prop("externalVolumeFactor", choirVolumeTarget));
			}
		}
	}

	// switches choirs
	void SwitchChoir ()
	{
		foreach (ManagedSound s in voicesManagedSound)
		{
			if (s.source.isPlaying)
			{
				s.Stop();
			}

			// Each voice restarts at choirIndex, and recording that index in _choirIndex stops
			// FadeVoicesIn from switching again until the index changes.
			s.PlayAtIndex(choirIndex, true, true, false);
		}
		_choirIndex = choirIndex;
	}
		

	// sampler methods and coroutines
	ManagedSound SelectManagedSoundInstance (int noteIndex)
	{
		// Always returns the original instance for the note, never the duplicate.
		return samplerManagedSound[noteIndex];
	}

	IEnumerator SamplerPlayVoice (int noteIndex)
	{
		notePlayedRecently[noteIndex] = true;
		samplerManagedSound[noteIndex].FadeIn(samplerAttackTime);
		// With the defaults, the note is locked for 0.05 + 1 = 1.05s, then released over 2s and
		// paused.
		yield return new WaitForSeconds(samplerAttackTime+samplerHoldTime);
		notePlayedRecently[noteIndex] = false;
		samplerManagedSound[noteIndex].FadeOut(samplerReleaseTime);
		yield return new WaitForSeconds(samplerReleaseTime);
		samplerManagedSound[noteIndex].Pause();
	}


	// memory management
	void NullAudioSources ()
	{
		NullAudioSourceArray(voiceSources);
		NullAudioSourceArray(samplerSources);
		NullAudioSourceArray(samplerSourcesDuplicate);

		// The entries are cleared before the fields are nulled, because the loops need the arrays.
		voiceSources = null;
		samplerSources = null;
		samplerSourcesDuplicate = null;
	}
	
	void NullAudioSourceArray (AudioSource[] sources)
	{
		for (int i = 0; i < sources.Length; i++)
		{
			sources[i] = null;
		}
	}

	void NullManagedSounds ()
	{
		for (int i = 0; i < voicesManagedSound.Length; i ++)
		{
			voicesManagedSound[i] = null;
		}
		
		for (int j = 0; j < samplerManagedSound.Length; j ++)
		{
			// Loops by the original array's length, which relies on the duplicate matching it.
			samplerManagedSoundDuplicate[j] = null;
		}
		
		for (int k = 0; k < samplerManagedSound.Length; k ++)
		{
			samplerManagedSound[k] = null;
		}

		voicesManagedSound = null;
		samplerManagedSound = null;
		samplerManagedSoundDuplicate = null;
	}

	void OnDestroy ()
	{
		NullAudioSources();
		NullManagedSounds();
	}
}
