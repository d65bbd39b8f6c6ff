/*
 * Drives SoundMixer and VariableGain channels frame by frame. The tests cover the level-load
 * fade-in, vocal ducking of effects, category fades, the highlight key, per-channel fades and the
 * clipping meter. The mixer is created first, by tag, so gains built afterwards register with it.
 * Gains of the SoundFX or Vocal type react to each other's playback through the mixer. Timings are
 * checked by stepping Loop.RunSeconds past each fade length.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Audio
{
	public class MixerTests : AudioScene
	{
		[Fact]
		public void LevelLoadFadeIn_VocalDucksTheEffects()
		{
			SoundMixer mixer = Mixer();
			mixer.fadeInOnLevelLoad = true;
			mixer.fadeInOnLevelLoadTime = 1f;
			// With fadeInOnLevelLoad set, the listener starts paused and masterGain starts at 0.
			Assert.True(AudioListener.pause);
			Assert.Equal(0f, mixer.masterGain);
			VariableGain fx = Gain("fan", VariableGain.SoundType.SoundFX, 0.5f);
			VariableGain vo = Gain("voice", VariableGain.SoundType.Vocal);
			fx.GetComponent<AudioSource>().Play();
			Loop.RunSeconds(0.5f);
			// Half way through the 1‑second fade, gain is expected at 0.5^1.5 ≈ 0.354, a curve
			// rather than a straight line.
			Assert.Equal(0.354f, mixer.masterGain, 2);
			Loop.RunSeconds(0.7f);
			Assert.Equal(1f, mixer.masterGain, 3);
			Loop.RunSeconds(2f);
			// The listener is unpaused only some time after the fade has ended.
			Assert.False(AudioListener.pause);
			Assert.Equal(1f, mixer.masterGain, 3);
			Assert.Equal(1f, fx.percentOfPeakLevel, 3);
			vo.GetComponent<AudioSource>().Play();
			// While a Vocal channel plays, the effects channel ducks: duckGain goes to 0.5, and
			// percentOfPeakLevel drops from 1 to about 0.25.
			Loop.RunSeconds(2.2f);
			Assert.True(fx.ducking);
			Assert.Equal(0.5f, fx.duckGain, 3);
			Assert.Equal(0.25f, fx.percentOfPeakLevel, 2);
			vo.GetComponent<AudioSource>().Stop();
			// After the voice stops, ducking is released within 3.2 seconds and duckGain returns
			// to 1.
			Loop.RunSeconds(3.2f);
			Assert.False(fx.ducking);
			Assert.Equal(1f, fx.duckGain, 3);
		}

		[Fact]
		public void VocalWithAnIdleSecondSourceDucksTheEffects()
		{
			Mixer();
			VariableGain fx = Gain("fan", VariableGain.SoundType.SoundFX);
			GameObject vo = Off("voices");
			foreach (string clip in new[] { "line", "breath" })
			{
				// Two sources on one vocal object, of which only the first (the one GetComponent
				// returns) is played. Ducking must still follow that one.
				AudioSource s = vo.AddComponent<AudioSource>();
				s.playOnAwake = false;
				s.clip = Resources.Load<AudioClip>(clip);
			}
			vo.AddComponent<VariableGain>().soundType = VariableGain.SoundType.Vocal;
			vo.SetActive(true);
			vo.GetComponent<AudioSource>().Play();
			Loop.RunSeconds(0.5f);
			Assert.True(fx.ducking);
			vo.GetComponent<AudioSource>().Stop();
			Loop.Run(2);
			Assert.False(fx.ducking);
		}

		[Fact]
		public void GroupAndChannelFades_HighlightKey()
		{
			SoundMixer mixer = Mixer();
			VariableGain lights = Gain("wall_lights", VariableGain.SoundType.SoundFX);
			lights.GetComponent<AudioSource>().spatialBlend = 0.2f;
			new GameObject("Tester").AddComponent<HallwaySoundSceneTesting>();
			Loop.Run(2);
			mixer.StartCoroutine(mixer.FadeOut("Vocal", 1f));
			Loop.RunSeconds(1.1f);
			Assert.Equal(0f, mixer.vocalGain);
			// A second fade-out at gain 0 keeps vocalGainLastKnown at 1 instead of recording 0,
			// and logs that the category is fading to 0. FadeIn then restores 1.
			mixer.StartCoroutine(mixer.FadeOut("Vocal", 1f));
			Loop.Run(1);
			Assert.Equal(1f, mixer.vocalGainLastKnown);
			Assert.True(Logged("Sound Mixer: Vocal category is fading to 0"));
			mixer.StartCoroutine(mixer.FadeIn("Vocal", 1f));
			Loop.RunSeconds(1.1f);
			Assert.Equal(1f, mixer.vocalGain, 3);

			// The tester component reads "h" and toggles the highlight: the wall lights take
			// mixer.highlightAmount and a full 3D blend, and a second press restores 1 and the
			// authored 0.2 blend.
			Key("h");
			Loop.RunSeconds(2.1f);
			Assert.Equal(mixer.highlightAmount, lights.highlightGain, 3);
			Assert.Equal(1f, lights.GetComponent<AudioSource>().spatialBlend, 3);
			Key("h");
			Loop.RunSeconds(2.1f);
			Assert.Equal(1f, lights.highlightGain, 3);
			Assert.Equal(0.2f, lights.GetComponent<AudioSource>().spatialBlend, 3);

			lights.GetComponent<AudioSource>().Play();
			// The channel is found by objectName. Passing true also stops the source once its
			// individual gain reaches 0.
			mixer.FadeOutChannelHelper("wall_lights", 1f, true);
			Loop.RunSeconds(1.1f);
			Assert.Equal(0f, lights.individualGain, 3);
			Assert.False(lights.GetComponent<AudioSource>().isPlaying);
		}

		[Fact]
		public void MasterFadeOutPausesListener_MeterFlagsClipping()
		{
			SoundMixer mixer = Mixer();
			Gain("fan", VariableGain.SoundType.SoundFX);
			GameObject meter = Off("Master");
			meter.AddComponent<AudioSource>();
			meter.AddComponent<Tone>().level = 0.8f;
			MasterSMVolume master = meter.AddComponent<MasterSMVolume>();
			meter.SetActive(true);
			mixer.masterGain = 1f;
			Loop.Run(2);
			// A 0.8 tone at master gain 1 is expected not to trip the clip flag.
			Assert.False(master.clip);
			mixer.StartCoroutine(mixer.FadeOut(1f));
			Loop.RunSeconds(1.2f);
			Assert.Equal(0f, mixer.masterGain, 3);
			// A master fade-out ends with the listener paused.
			Assert.True(AudioListener.pause);
			mixer.masterGain = 1.5f;
			Loop.Run(2);
			// With masterGain at 1.5, the same 0.8 tone is expected to be flagged as clipping, and
			// the meter colour turns red.
			Assert.True(master.clip);
			Assert.Equal(Color.red, master.color);
			// The argument "-6" selects the clip named minus_6dBFS.
			master.PlayTestTone("-6");
			Assert.Equal("minus_6dBFS", meter.GetComponent<AudioSource>().clip.name);
		}
	}
}
