// Stand-in for UnityEngine.AudioClip: sample data held in a float array (silence until SetData or a reader callback fills it).
using System;

namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
	public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }

	public sealed class AudioClip : Object
	{
		public delegate void PCMReaderCallback(float[] data);
		public delegate void PCMSetPositionCallback(int position);

		int m_Samples = 44100, m_Channels = 2, m_Frequency = 44100;
		bool m_Stream;
		float[] data;
		PCMReaderCallback reader;
		PCMSetPositionCallback setPosition;

		// The placeholder Resources.Load makes: one second of stereo silence at 44100 Hz.
		public AudioClip() { }

		public float length { get { return m_Frequency <= 0 ? 0f : (float)m_Samples / m_Frequency; } }
		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }
		/// <summary>
		/// Fixed here: loadState is always Loaded and isReadyToPlay always true, where Unity
		/// reports the clip's real loading progress.
		/// </summary>
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool isReadyToPlay { get { return true; } }
		public AudioClipLoadType loadType { get { return m_Stream ? AudioClipLoadType.Streaming : AudioClipLoadType.DecompressOnLoad; } }

		public bool GetData(float[] d, int offsetSamples)
		{
			int total = m_Samples * m_Channels;
			if (d == null || total <= 0) return false;
			int start = Math.Max(0, offsetSamples) * m_Channels;
			for (int i = 0; i < d.Length; i++) d[i] = data == null ? 0f : data[(start + i) % total];
			return true;
		}

		public bool SetData(float[] d, int offsetSamples)
		{
			int total = m_Samples * m_Channels;
			if (d == null || total <= 0) return false;
			if (data == null) data = new float[total];
			int start = Math.Max(0, offsetSamples) * m_Channels;
			for (int i = 0; i < d.Length; i++) data[(start + i) % total] = d[i];
			return true;
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return Create(name, lengthSamples, channels, frequency, stream, null, null); }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback) { return Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null); }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
		{
			if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("AudioClip.Create: length, channels and frequency must be greater than 0");
			AudioClip c = new AudioClip();
			c.name = name;
			c.m_Samples = lengthSamples;
			c.m_Channels = channels;
			c.m_Frequency = frequency;
			c.m_Stream = stream;
			c.reader = pcmreadercallback;
			c.setPosition = pcmsetpositioncallback;
			if (c.setPosition != null) c.setPosition(0);
			// A streaming clip never has its reader called in this stub, while Unity calls the
			// reader as playback needs data.
			if (c.reader != null && !stream)
			{
				float[] d = new float[lengthSamples * channels];
				c.reader(d);
				c.SetData(d, 0);
			}
			return c;
		}
	}
}
