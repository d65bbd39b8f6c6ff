using UnityEngine;

// An organ key under "OrganRig": the SoundSampler hands itself over in Awake; playing the key plays its note and voice.
public class CathedralOrgan : MonoBehaviour
{
	public SoundSampler sampler;
	public int noteIndex;
	public int instrumentIndex;
	public int voiceIndex = -1;
	public bool deadKey;
	public bool isPressed;

	public void Play()
	{
		if (sampler == null)
		{
			return;
		}
		if (deadKey)
		{
			sampler.PlayDeadKey();
			return;
		}
		isPressed = true;
		sampler.PlayKey(noteIndex, instrumentIndex);
		if (voiceIndex >= 0)
		{
			sampler.PlayVoice(voiceIndex);
		}
	}

	public void Release()
	{
		if (sampler != null && isPressed && voiceIndex >= 0)
		{
			sampler.ReleaseVoice(voiceIndex);
		}
		isPressed = false;
	}
}
