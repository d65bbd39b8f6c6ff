/*
 * Builds the pieces of each audio test: a tagged main camera, a tagged mixer, managed sounds, gain
 * channels, plain sources and one-frame key presses. Every log message is recorded from
 * construction until Dispose, so tests can search it. Objects are created inactive and activated
 * only after their fields are set, which makes each component's start-up code see the test's
 * values. Tone writes a fixed level into the audio data, so meters and gain stages read a known
 * signal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests.Audio
{
	// What a sound scene is built from: the main camera, the mixer, managed sounds and sources; the log is kept.
	public abstract class AudioScene : Scene
	{
		/// <summary>
		/// Holds every message logged while this test object lives; Logged searches it by
		/// substring.
		/// </summary>
		protected readonly List<string> logs = new List<string>();

		protected AudioScene() { Application.logMessageReceived += OnLog; }
		void OnLog(string m, string s, LogType t) { logs.Add(m); }
		/// <summary>
		/// The handler is detached before the base cleanup runs, so messages from later tests do
		/// not land in this list.
		/// </summary>
		public override void Dispose() { Application.logMessageReceived -= OnLog; base.Dispose(); }
		protected bool Logged(string part) { return logs.Exists(l => l.Contains(part)); }

		protected static Camera Cam(Vector3 pos)
		{
			GameObject go = new GameObject("Main Camera");
			// The tag is what makes Camera.main return this camera.
			go.tag = "MainCamera";
			go.transform.position = pos;
			return go.AddComponent<Camera>();
		}

		/// <summary>
		/// Returning the object inactive means Awake and OnEnable wait until the caller activates
		/// it after filling the fields.
		/// </summary>
		protected static GameObject Off(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		// A looped ManagedSound with its AudioSource, as authored in a scene (not playing on awake).
		protected static ManagedSound Sound(string name, Transform parent = null, bool looped = true)
		{
			// Every list and array field gets an empty value before activation, and the single
			// clip name equals the object name.
			GameObject go = Off(name, parent);
			go.AddComponent<AudioSource>();
			ManagedSound ms = go.AddComponent<ManagedSound>();
			ms.audioClipNames = new List<string> { name };
			ms.movementClipNames = new List<string>();
			ms.watchList = new List<ManagedSound>();
			ms.collideTriggerObjects = new List<GameObject>();
			ms.moveToLocations = new Transform[0];
			ms.playOnAwake = false;
			ms.looped = looped;
			go.SetActive(true);
			return ms;
		}

		protected static SoundMixer Mixer()
		{
			GameObject go = new GameObject("SoundMixer");
			go.tag = "SoundMixer";
			return go.AddComponent<SoundMixer>();
		}

		/// <summary>
		/// A tone of 0 adds no Tone component. objectName is the key that channel helpers such as
		/// FadeOutChannelHelper look up.
		/// </summary>
		protected static VariableGain Gain(string name, VariableGain.SoundType type, float tone = 0f)
		{
			GameObject go = Off(name);
			AudioSource s = go.AddComponent<AudioSource>();
			s.playOnAwake = false;
			s.clip = Resources.Load<AudioClip>(name);
			s.loop = true;
			if (tone != 0f) go.AddComponent<Tone>().level = tone;
			VariableGain vg = go.AddComponent<VariableGain>();
			vg.soundType = type;
			vg.objectName = name;
			go.SetActive(true);
			return vg;
		}

		/// <summary>
		/// The object stays active and has no ManagedSound; the clip is loaded only when a name is
		/// given.
		/// </summary>
		protected static AudioSource Source(string name, string clip = null, bool loop = true)
		{
			AudioSource s = new GameObject(name).AddComponent<AudioSource>();
			s.playOnAwake = false;
			s.loop = loop;
			if (clip != null) s.clip = Resources.Load<AudioClip>(clip);
			return s;
		}

		/// <summary>
		/// The key is held for one frame and released for one frame, so a component sees exactly
		/// one press and one release.
		/// </summary>
		protected static void Key(string key)
		{
			Input.SetKey(key, true);
			Loop.Run(1);
			Input.SetKey(key, false);
			Loop.Run(1);
		}
	}

	// The decoded signal of a playing clip (the stand-in's buffers are silent): a constant level on every sample.
	public class Tone : MonoBehaviour
	{
		public float level = 0.5f;
		/// <summary>
		/// Every sample of every channel is overwritten with the level, e.g. 0.8 everywhere for the
		/// clipping meter test.
		/// </summary>
		void OnAudioFilterRead(float[] data, int channels) { for (int i = 0; i < data.Length; i++) data[i] = level; }
	}
}
