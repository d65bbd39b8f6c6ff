/*
 * Checks four ambience components by building each on an inactive object, filling its fields,
 * activating it and stepping the frame loop with Loop.Run or Loop.RunSeconds. It then reads volume
 * factors, pause state or flags from the components. The day/night test goes on to gate a footstep
 * sound on camera motion. The height and bubble-free cases rely on the main camera that Cam
 * creates, because the components read its position. Each test builds its own objects.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Audio
{
	public class AmbienceTests : AudioScene
	{
		[Fact]
		public void DayNightBalance_MovementGate()
		{
			Camera cam = Cam(Vector3.zero);
			DayNightSoundscapeSounds dn = Off("DayNight").AddComponent<DayNightSoundscapeSounds>();
			dn.daySounds = new[] { Sound("birds") };
			dn.nightSounds = new[] { Sound("crickets") };
			// At a value of 0.5 the expected day weight is 0.5^0.75 ≈ 0.595 and the night weight
			// is 1 − 0.595 ≈ 0.405, so the two weights always sum to 1.
			dn.dayNightValue = 0.5f;
			dn.gameObject.SetActive(true);
			// The 1.2 seconds give the component time to start both loops and settle its weights
			// before they are read.
			Loop.RunSeconds(1.2f);
			Assert.True(dn.daySounds[0].source.isPlaying && dn.nightSounds[0].source.isPlaying);
			Assert.Equal(Mathf.Pow(0.5f, 0.75f), dn.daySounds[0].externalVolumeFactor, 3);
			Assert.Equal(1f - Mathf.Pow(0.5f, 0.75f), dn.nightSounds[0].externalVolumeFactor, 3);

			PlayerMovementSoundPlayControl gate = Off("Gate").AddComponent<PlayerMovementSoundPlayControl>();
			ManagedSound steps = Sound("steps");
			steps.Play();
			gate.soundsToControl = new[] { steps };
			gate.controlOn = true;
			gate.gameObject.SetActive(true);
			// The camera has not moved, so after three frames the gate is expected to have paused
			// the already playing steps.
			Loop.Run(3);
			Assert.True(steps.isPaused);
			// Each of the five frames moves the camera 0.1 forward. The gate treats that motion as
			// the player moving, so it resumes the sound.
			for (int i = 0; i < 5; i++) { cam.transform.position += Vector3.forward * 0.1f; Loop.Run(1); }
			Assert.False(steps.isPaused);
			Assert.True(gate.playerMoving);
		}

		[Fact]
		public void TwoDSoundPansTowardTheHero()
		{
			Cam(Vector3.zero);
			Transform hero = new GameObject("Hero").transform;
			ManagedSound ms = Sound("engine");
			// The object is deactivated so that the 2D controller's activation logic runs only
			// after the Tone and the controller are both attached.
			ms.gameObject.SetActive(false);
			ms.source.minDistance = 0f;
			ms.source.maxDistance = 10f;
			ms.gameObject.AddComponent<Tone>().level = 1f;
			TwoDSoundControlRelativeToCharacter two = ms.gameObject.AddComponent<TwoDSoundControlRelativeToCharacter>();
			ms.gameObject.SetActive(true);
			// Activation overwrites the distances just set (10 becomes 50000) and forces a fully
			// 2D blend, so the controller sets volume and pan itself.
			Assert.Equal(50000f, ms.source.maxDistance);
			Assert.Equal(0f, ms.source.spatialBlend);
			hero.position = new Vector3(5, 0, 0);
			Loop.Run(2);
			Assert.Equal(0.5f, ms.externalVolumeFactor, 3);
			// With the hero 5 units to the right, the expected volume factor is 0.5 and the pan is
			// 0.5 + 0.5·√0.5 ≈ 0.854, right of centre.
			Assert.Equal(0.5f + 0.5f * Mathf.Sqrt(0.5f), two.panValue, 3);
			// Turning processing off freezes the values: the hero jumps to x = −10, yet the volume
			// factor stays at 0.5.
			two.SetProcess(0);
			hero.position = new Vector3(-10, 0, 0);
			Loop.Run(2);
			Assert.Equal(0.5f, ms.externalVolumeFactor, 3);
		}

		[Fact]
		public void StoryEventStopsAndHidesListedSounds()
		{
			Cam(Vector3.zero);
			ManagedSound boss = Sound("bossTheme"), other = Sound("wind");
			boss.Play();
			ManagedSoundDisabler d = Off("Disabler").AddComponent<ManagedSoundDisabler>();
			d.disablers = new[] { new NarrativeSoundDisabler { narrativeEvent = NarrativeEvents.BossBattle, sounds = new[] { boss } } };
			d.gameObject.SetActive(true);
			Loop.Run(2);
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.EndLevel, Vector3.zero));
			Assert.True(boss.gameObject.activeSelf);
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.BossBattle, Vector3.zero));
			Assert.False(boss.gameObject.activeSelf);
			Assert.False(boss.source.isPlaying);
			Assert.True(other.gameObject.activeSelf);
			Object.Destroy(d.gameObject);
			Loop.Run(1);
		}

		[Fact]
		public void FlyingSoundsFadeInByHeightOverTheOcean()
		{
			Cam(new Vector3(0, 50, 0));
			FlyingSoundsControl f = Off("Flying").AddComponent<FlyingSoundsControl>();
			f.windSource = Sound("wind").source;
			f.oceanSource = Sound("ocean").source;
			f.ocean = new GameObject("Ocean").transform;
			f.toggleFadeTime = 1f;
			f.gameObject.SetActive(true);
			Loop.Run(1);
			f.ToggleFlyingSounds(1);
			Loop.RunSeconds(1.1f);
			ManagedSound wind = f.windSource.GetComponent<ManagedSound>(), ocean = f.oceanSource.GetComponent<ManagedSound>();
			// With the camera at y = 50 the expected height term is 0.5. Wind is 0.2 + 0.5^1.5·0.8
			// ≈ 0.483 and ocean is 0.1 + 0.5^4·0.9 ≈ 0.156, so 0.2 and 0.1 act as floors.
			Assert.Equal(0.2f + Mathf.Pow(0.5f, 1.5f) * 0.8f, wind.externalVolumeFactor, 3);
			Assert.Equal(0.1f + Mathf.Pow(0.5f, 4f) * 0.9f, ocean.externalVolumeFactor, 3);
			f.ToggleFlyingSounds(0);
			Loop.RunSeconds(1.1f);
			Assert.False(f.flyingSoundsEnabled);
			Assert.Equal(0f, wind.externalVolumeFactor);
			// Toggling on, off and on at 0.5‑second steps (half the fade time) must not leave the
			// fade stuck: the last toggle still reaches 1 and stays enabled.
			f.ToggleFlyingSounds(1);
			Loop.RunSeconds(0.5f);
			f.ToggleFlyingSounds(0);
			Loop.RunSeconds(0.5f);
			f.ToggleFlyingSounds(1);
			Loop.RunSeconds(1.1f);
			Assert.True(f.flyingSoundsEnabled);
			Assert.Equal(1f, f.fadeVolumeFactor, 3);
			// At y = 200 the ocean is expected to drop to its 0.1 floor.
			Camera.main.transform.position = new Vector3(0, 200, 0);
			Loop.Run(1);
			Assert.Equal(0.1f, ocean.externalVolumeFactor, 3);
		}
	}
}
