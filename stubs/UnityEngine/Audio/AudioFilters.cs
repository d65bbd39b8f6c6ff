// Stand-in for UnityEngine.AudioLowPassFilter, AudioHighPassFilter and AudioReverbZone: components holding their settings (no DSP).
namespace UnityEngine
{
	/// <summary>
	/// Settings are only stored: unlike Unity, no sound is filtered.
	/// </summary>
	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
		public float lowpassResonanceQ = 1f;
	}

	public class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
		public float highpassResonanceQ = 1f;
	}

	public class AudioReverbZone : Behaviour
	{
		public float minDistance = 10f, maxDistance = 15f;
		public int room = -1000, roomHF = -100, roomLF, reflections = -2602, reverb = 200;
		public float decayTime = 1.49f, decayHFRatio = 0.83f, reflectionsDelay, reverbDelay = 0.011f;
		public float HFReference = 5000f, LFReference = 250f, diffusion = 100f, density = 100f;
	}
}
