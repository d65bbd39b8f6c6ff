// Stand-in for UnityEngine.AudioListener and AudioSettings: the global pause/volume, the DSP clock and the per-frame OnAudioFilterRead calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum AudioSpeakerMode { Raw = 0, Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }

	public class AudioListener : Behaviour
	{
		static float m_Volume = 1f;
		public static bool pause;
		public static float volume { get { return m_Volume; } set { m_Volume = value; } }

		public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }

		public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }

		internal override void OnEngineFrame() { FilterRead(gameObject); }

		static int stamp = -1;
		static readonly HashSet<GameObject> done = new HashSet<GameObject>();
		static readonly Dictionary<Type, MethodInfo> filters = new Dictionary<Type, MethodInfo>();

		static MethodInfo FilterMethod(Type type)
		{
			MethodInfo m;
			if (filters.TryGetValue(type, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				m = t.GetMethod("OnAudioFilterRead", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(float[]), typeof(int) }, null);
			return filters[type] = m;
		}

		// Once a frame per object with a live AudioSource or AudioListener: its enabled behaviours' OnAudioFilterRead,
		// in component order, on one zeroed stereo buffer of outputSampleRate x frame time frames.
		internal static void FilterRead(GameObject go)
		{
			if (stamp != Time.frameCount) { stamp = Time.frameCount; done.Clear(); }
			if (go == null || !done.Add(go)) return;
			float[] data = null;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				if (b == null || !b.enabled) continue;
				MethodInfo m = FilterMethod(b.GetType());
				if (m == null) continue;
				if (data == null) data = new float[Math.Max(0, (int)(AudioSettings.outputSampleRate * Time.unscaledDeltaTime)) * 2];
				try { m.Invoke(b, new object[] { data, 2 }); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}

		internal static void ResetState() { pause = false; m_Volume = 1f; stamp = -1; done.Clear(); }
	}

	public static class AudioSettings
	{
		static int bufferLength = 1024, bufferCount = 4;
		public static double dspTime { get; private set; }
		public static int outputSampleRate { get { return 44100; } }
		public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;
		public static AudioSpeakerMode driverCapabilities { get { return AudioSpeakerMode.Stereo; } }

		public static void GetDSPBufferSize(out int bufferLength, out int numBuffers) { bufferLength = AudioSettings.bufferLength; numBuffers = bufferCount; }

		public static void SetDSPBufferSize(int bufferLength, int numBuffers) { AudioSettings.bufferLength = bufferLength; bufferCount = numBuffers; }

		// Called by the loop once a frame: the DSP clock runs with the frames (also while paused or at timeScale 0).
		internal static void Advance(double seconds) { dspTime += seconds; }

		internal static void Reset() { dspTime = 0; bufferLength = 1024; bufferCount = 4; speakerMode = AudioSpeakerMode.Stereo; AudioListener.ResetState(); }
	}
}
