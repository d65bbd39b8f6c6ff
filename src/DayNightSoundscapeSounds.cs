/*
 * Crossfades two groups of ambient sounds by a day/night value. Each frame it turns dayNightValue
 * into a day volume factor and its complement for night, and writes these into every
 * ManagedSound's externalVolumeFactor. ToggleSoundscapes starts or fades out every sound in both
 * groups, and Start runs the start one second in when autoStartSoundscapePlay is set.
 */
using UnityEngine;

public class DayNightSoundscapeSounds : MonoBehaviour
{
	public float dayNightValue;
	public ManagedSound[] daySounds;
	public ManagedSound[] nightSounds;
	public bool autoStartSoundscapePlay = true;
	
	private float dayVolume;
	private float nightVolume = 1f;
	
	private void Start()
	{
		if (autoStartSoundscapePlay) Invoke("StartToggleSoundscapes", 1f);
	}
	
	private void StartToggleSoundscapes()
	{
		ToggleSoundscapes(1);	
	}

	private void Update()
	{
		// Clamped to 0..1, then curved by the 0.75 power so day rises faster than linearly; for
		// example, 0.5 gives about 0.59 for day and 0.41 for night.
		dayVolume = Mathf.Pow(Mathf.Clamp(dayNightValue, 0f, 1f), 0.75f);
		nightVolume = Mathf.Clamp(1f - dayVolume, 0f, 1f);
		
		if(daySounds.Length > 0)
		{
			foreach(ManagedSound item in daySounds)
			{
				item.externalVolumeFactor = dayVolume;
			}
		}
		if(nightSounds.Length > 0)
		{
			foreach(ManagedSound item in nightSounds)
			{
				item.externalVolumeFactor = nightVolume;
			}
		}
	}
	
	/// <summary>
	/// State 1 starts both groups; any other value stops them.
	/// </summary>
	public void ToggleSoundscapes(int state)
	{
		if(state == 1)
		{
			foreach(ManagedSound item in daySounds)
			{
				// Zeroed so the fade-in starts silent until the next Update writes the real
				// crossfade factor.
				item.externalVolumeFactor = 0f;
				if(!item.source.isPlaying) item.PlayAndFade(3f);
			}
			foreach(ManagedSound item in nightSounds)
			{
				item.externalVolumeFactor = 0f;				
				if(!item.source.isPlaying) item.PlayAndFade(3f);
			}
		}
		else
		{
			foreach(ManagedSound item in daySounds)
			{
				// Repeat is cleared before fading so a sound does not restart after it stops.
				item.repeatMode = ManagedSound.RepeatMode.NONE;
				if(item.source.isPlaying) item.FadeAndStop(3f);
			}
			foreach(ManagedSound item in nightSounds)
			{
				item.repeatMode = ManagedSound.RepeatMode.NONE;
				if(item.source.isPlaying) item.FadeAndStop(3f);
			}
		}
	}
}
