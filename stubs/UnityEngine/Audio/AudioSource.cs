// Stand-in for UnityEngine.AudioSource: playback state whose position advances at pitch with the frame loop; no sound is made.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

	public class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		float m_Volume = 1f, m_Pitch = 1f, m_SpatialBlend;
		public bool loop, mute, playOnAwake = true, bypassEffects, bypassListenerEffects, bypassReverbZones, ignoreListenerVolume, ignoreListenerPause;
		public float spread, dopplerLevel = 1f, minDistance = 1f, maxDistance = 500f, panStereo, reverbZoneMix = 1f;
		public int priority = 128;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		double pos, startAt, endAt = double.MaxValue, oneShotLeft;
		bool playing, paused, scheduled, seek;
		int lastFrame = -1;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { if (ReferenceEquals(m_Clip, value)) return; m_Clip = value; playing = paused = scheduled = false; pos = 0; }
		}
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }

		public bool isPlaying { get { return isActiveAndEnabled && (((playing || scheduled) && !paused) || oneShotLeft > 0); } }

		public float time
		{
			get { return m_Clip == null ? 0f : (float)(pos / m_Clip.frequency); }
			set { if (m_Clip != null) { pos = Math.Max(0.0, Math.Min((double)value * m_Clip.frequency, m_Clip.samples)); seek = true; } }
		}

		public int timeSamples
		{
			get { return (int)pos; }
			set { if (m_Clip != null) { pos = Math.Max(0, Math.Min(value, m_Clip.samples)); seek = true; } }
		}

		bool CanPlay()
		{
			if (isActiveAndEnabled) return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		public void Play()
		{
			if (m_Clip == null || !CanPlay()) return;
			if ((playing || scheduled || paused) && !seek) pos = 0;
			seek = false;
			playing = true;
			paused = scheduled = false;
			endAt = double.MaxValue;
			lastFrame = Time.frameCount;
		}

		public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

		public void PlayDelayed(float delay) { PlayScheduled(AudioSettings.dspTime + delay); }

		public void PlayScheduled(double time)
		{
			if (m_Clip == null || !CanPlay()) return;
			if ((playing || scheduled || paused) && !seek) pos = 0;
			seek = false;
			scheduled = true;
			playing = paused = false;
			startAt = time;
			endAt = double.MaxValue;
			lastFrame = Time.frameCount;
		}

		public void SetScheduledStartTime(double time) { if (scheduled) startAt = time; }

		public void SetScheduledEndTime(double time) { endAt = time; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		/// <summary>
		/// No clip is heard and volumeScale is ignored in this stub; the call only keeps isPlaying
		/// true for the clip's length at the current pitch, unlike Unity, which mixes the clip in.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !CanPlay()) return;
			oneShotLeft = Math.Max(oneShotLeft, clip.length / Math.Max(Math.Abs(m_Pitch), 0.01));
			lastFrame = Time.frameCount;
		}

		public void Pause() { if (playing || scheduled) paused = true; }

		public void UnPause() { paused = false; }

		public void Stop()
		{
			playing = scheduled = paused = false;
			pos = 0;
			oneShotLeft = 0;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource s = go.AddComponent<AudioSource>();
			s.clip = clip;
			s.spatialBlend = 1f;
			s.volume = volume;
			s.Play();
			Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}

		public void GetOutputData(float[] samples, int channel)
		{
			Array.Clear(samples, 0, samples.Length);
			if (!playing || paused || m_Clip == null || mute || !isActiveAndEnabled) return;
			int ch = m_Clip.channels, n = m_Clip.samples;
			float[] frame = new float[ch];
			for (int i = 0; i < samples.Length; i++)
			{
				m_Clip.GetData(frame, ((int)pos + i) % n);
				samples[i] = frame[Mathf.Clamp(channel, 0, ch - 1)] * m_Volume;
			}
		}

		/// <summary>
		/// Always all zeros here, whereas Unity fills the buffer with the spectrum of the playing
		/// audio.
		/// </summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }

		internal override void OnEngineAwake()
		{
			if (playOnAwake && m_Clip != null && !playing && !scheduled && gameObject.activeInHierarchy && enabled) Play();
		}

		internal override void OnEngineFrame()
		{
			int f = Time.frameCount;
			if (lastFrame >= 0 && f - lastFrame > 1) Stop();
			lastFrame = f;
			if (!paused && (!AudioListener.pause || ignoreListenerPause)) Advance(Time.unscaledDeltaTime);
			AudioListener.FilterRead(gameObject);
		}

		void Advance(double dt)
		{
			oneShotLeft = Math.Max(0.0, oneShotLeft - dt);
			if (m_Clip == null) { playing = scheduled = false; return; }
			double now = AudioSettings.dspTime;
			if (scheduled)
			{
				if (now < startAt) return;
				scheduled = false;
				playing = true;
				dt = Math.Min(dt, now - startAt);
			}
			if (!playing) return;
			if (now >= endAt) { Stop(); return; }
			seek = false;
			pos += dt * m_Pitch * m_Clip.frequency;
			double n = m_Clip.samples;
			if (pos < n && pos >= 0) return;
			if (loop && n > 0) { pos %= n; if (pos < 0) pos += n; }
			else { playing = false; pos = 0; }
		}
	}
}
