/*
 * Crossfades two groups of ManagedSound over 3 seconds. Turning one group on fades its sounds in,
 * and fades the other group out only if that group's flag says it is on. Null entries are skipped.
 */
using UnityEngine;

public class RoomSoundController : MonoBehaviour {
	public ManagedSound[] sanctuarySounds;
	public ManagedSound[] atriumSounds;
	
	public bool isOnSanctuary;
	public bool isOnAtrium = true;
	
	public void Play(ManagedSound[] sounds)
	{
		for(int i = 0; i < sounds.Length; i++)
		{
			if(sounds[i] != null)
			{
				sounds[i].PlayAndFade(3f);
			}
		}
	}
	
	public void Stop(ManagedSound[] sounds)
	{
		for(int i = 0; i < sounds.Length; i++)
		{
			if(sounds[i] != null)
			{
				sounds[i].FadeAndStop(3f);
			}
		}
	}
	
	public void TurnOnAtrium()
	{
		Play(atriumSounds);
		if(isOnSanctuary)
		{
			Stop(sanctuarySounds);
		}
		isOnSanctuary = false;
		isOnAtrium = true;
	}
	
	public void TurnOnSanctuary()
	{
		Play(sanctuarySounds);
		if(isOnAtrium)
		{
			Stop(atriumSounds);
		}
		isOnSanctuary = true;
		isOnAtrium = false;
	}
}
