using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests.Area03
{
	public abstract partial class AudioScene
	{
		// A looped ManagedSound with its AudioSource, as authored in a scene (not playing on awake).
		protected static ManagedSound Sound(string name, Transform parent = null, bool looped = true)
		{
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

	}
}
