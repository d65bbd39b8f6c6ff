/*
 * Tests the organ components. OrganSynth creates eight OscillatorVoice components when activated
 * and plays scale notes from key presses, with an envelope and per-side volume from the camera's
 * view of the pipes. The second test wires CathedralOrgan keys to a SoundSampler that expands the
 * sample container, swells the choir voices as keys are played, enables the finale organ and gives
 * dead keys their own sound.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Audio
{
	public class OrganTests : AudioScene
	{
		[Fact]
		public void KeysPlayScaleVoicesWithAnEnvelope()
		{
			Cam(Vector3.zero);
			GameObject go = Off("Organ");
			go.AddComponent<AudioSource>();
			OrganSynth organ = go.AddComponent<OrganSynth>();
			organ.leftPipes = new GameObject("L").transform;
			organ.rightPipes = new GameObject("R").transform;
			// The default camera at the origin faces +z, so the left pipes at (−5, 0, 5) are in
			// front of it and the right pipes at (5, 0, −5) are behind.
			organ.leftPipes.position = new Vector3(-5, 0, 5);
			organ.rightPipes.position = new Vector3(5, 0, -5);
			go.SetActive(true);
			OscillatorVoice[] voices = go.GetComponents<OscillatorVoice>();
			Assert.Equal(8, voices.Length);
			Key("z");
			Key("x");
			Assert.Equal(440.0, voices[0].frequency, 3);
			// "z" gives 440 Hz and "x" two semitones higher: 440 × 2^(2/12) ≈ 493.88 Hz.
			Assert.Equal(440.0 * System.Math.Pow(2, 2 / 12.0), voices[1].frequency, 3);
			// The note still counts as held after the key is released, and it ends only when its
			// envelope runs out.
			Assert.True(voices[0].noteHeld);
			Loop.RunSeconds(0.1f);
			Assert.True(voices[0].gain > 0.1);
			Assert.True(organ.lookVolumeFactorL > organ.lookVolumeFactorR);
			// After 6 seconds the note is no longer held and the gain has decayed below 0.05.
			Loop.RunSeconds(6f);
			Assert.False(voices[0].noteHeld);
			Assert.True(voices[0].gain < 0.05);
			organ.vibratoStrength = 1f;
			organ.vibratoSpeed = 0;
			Key("z");
			Loop.RunSeconds(6f);
			// The third press is expected on voices[2], so each press takes the next voice.
			Assert.True(voices[2].gain < 0.05);
		}

		[Fact]
		public void OrganKeysSwellTheChoirAndOpenTheFinale()
		{
			Cam(Vector3.zero);
			CathedralManager cathedral = new GameObject("Cathedral").AddComponent<CathedralManager>();
			cathedral.finaleOrgan = new GameObject("FinaleOrgan");
			cathedral.finaleOrgan.SetActive(false);
			Transform rig = new GameObject("OrganRig").transform;
			CathedralOrgan[] keys = new CathedralOrgan[4];
			for (int i = 0; i < 4; i++)
			{
				keys[i] = new GameObject("Key" + i).AddComponent<CathedralOrgan>();
				keys[i].transform.SetParent(rig, false);
				keys[i].noteIndex = i;
			}
			keys[3].deadKey = true;
			Transform voices = new GameObject("Voices").transform, samples = new GameObject("Samples").transform;
			ManagedSound[] choir = { Sound("choirLow", voices), Sound("choirHigh", voices) };
			ManagedSound[] notes = { Sound("c", samples), Sound("d", samples), Sound("e", samples) };
			GameObject go = Off("Sampler");
			SoundSampler sampler = go.AddComponent<SoundSampler>();
			sampler.voiceSourceContainer = voices;
			sampler.samplerSourceContainer = samples;
			sampler.deadKeySound = Sound("dead", null, false);
			go.SetActive(true);
			// Activating the sampler assigns it to every CathedralOrgan key.
			Assert.Same(sampler, keys[0].sampler);
			// The three note sounds under the sample container have become six after activation.
			Assert.Equal(6, samples.GetComponentsInChildren<ManagedSound>().Length);
			Loop.Run(2);
			// Before any key is played, the choir sits at 0.1.
			Assert.Equal(0.1f, choir[0].externalVolumeFactor, 3);
			for (int i = 0; i < 3; i++)
			{
				keys[i].Play();
				Loop.RunSeconds(0.3f);
			}
			// After three keys 0.3 seconds apart, choirHigh is at 0.4, the third note plays and
			// the finale organ is switched on.
			Assert.Equal(0.4f, choir[1].externalVolumeFactor, 3);
			Assert.True(notes[2].source.isPlaying);
			Assert.True(cathedral.finaleOrganEnabled && cathedral.finaleOrgan.activeSelf);
			Loop.RunSeconds(5f);
			// Five seconds later choirLow is expected at 0.3.
			Assert.Equal(0.3f, choir[0].externalVolumeFactor, 3);
			keys[3].Play();
			// Key 3 is marked dead, so it plays the sampler's dead-key sound.
			Assert.True(sampler.deadKeySound.source.isPlaying);
		}
	}
}
