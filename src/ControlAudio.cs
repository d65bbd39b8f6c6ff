using UnityEngine;

// Holds a sound's AudioSource; Unload frees its clip once the sound is done with it.
public class ControlAudio : MonoBehaviour
{
	public AudioSource source;

	void Awake()
	{
		if (source == null)
		{
			source = GetComponent<AudioSource>();
		}
	}

	public void Unload()
	{
		if (source == null || source.clip == null)
		{
			return;
		}
		AudioClip clip = source.clip;
		source.Stop();
		source.clip = null;
		Resources.UnloadAsset(clip);
	}
}
