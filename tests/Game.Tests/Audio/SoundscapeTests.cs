/*
 * Tests soundscape controllers that rebalance managed sounds. A bubble controller swaps an outside
 * mix for an inside mix when the camera enters an attenuation bubble. A prayers controller drives
 * whisper voices, neon buzz that follows a lamp material, and wind sway for a cutscene. A spawner
 * copies managed-sound objects on a key press. Components read ManagedSound fields such as
 * externalVolumeFactor and fadeVolumeFactor, and the tests step frames until each fade ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Audio
{
	public class SoundscapeTests : AudioScene
	{
		[Fact]
		public void EnteringTheIslandBubbleSwapsTheMix()
		{
			// The camera starts 100 units out, outside the bubble at the origin.
			Camera cam = Cam(new Vector3(100, 0, 0));
			GameObject birdsGo = Off("Birds");
			ManagedSound gull = Sound("gull", birdsGo.transform);
			BirdFlyingSounds birds = birdsGo.AddComponent<BirdFlyingSounds>();
			birdsGo.SetActive(true);
			ManagedSound sea = Sound("sea"), music = Sound("music"), amb = Sound("islandAmb"), vo = Sound("islandVO");
			SoundAttenuationBubbleAgent bubble = new GameObject("Island").AddComponent<SoundAttenuationBubbleAgent>();
			SoundAttenuationBubbleControl c = Off("Bubbles").AddComponent<SoundAttenuationBubbleControl>();
			c.bubbles = new[] { bubble };
			c.inTheBubbleSounds = new[] { amb, vo };
			c.birdSounds = birds;
			c.surfaceMusic = music;
			c.transitionTime = 1f;
			c.process = true;
			c.gameObject.SetActive(true);
			Loop.Run(2);
			// The controller gathers the managed sounds that none of its fields claim (the island
			// sounds, the music and the bird child), which leaves only sea.
			Assert.Equal(new List<ManagedSound> { sea }, c.outsideTheBubbleSounds);
			cam.transform.position = new Vector3(5, 0, 0);
			Loop.RunSeconds(1.1f);
			Assert.True(bubble.inThisBubble);
			// Inside the bubble, sea drops to 0.1, the island ambience rises to 1, music and birds
			// go to 0, and the island voice plays.
			Assert.Equal(0.1f, sea.externalVolumeFactor, 3);
			Assert.Equal(1f, amb.externalVolumeFactor, 3);
			Assert.Equal(0f, music.externalVolumeFactor, 3);
			Assert.Equal(0f, gull.externalVolumeFactor, 3);
			Assert.True(vo.source.isPlaying);
			// SetProcess toggles processing off, so leaving the bubble is not noticed and
			// inThisBubble stays true.
			c.SetProcess();
			cam.transform.position = new Vector3(100, 0, 0);
			Loop.RunSeconds(0.5f);
			Assert.True(bubble.inThisBubble);
			c.SetProcess();
			Loop.RunSeconds(3.1f);
			Assert.Equal(1f, sea.externalVolumeFactor, 3);
			Assert.Equal(1f, gull.externalVolumeFactor, 3);
			// With processing back on, the outside mix returns to 1 and the island voice is paused
			// rather than stopped.
			Assert.True(vo.isPaused);
		}

		[Fact]
		public void PrayersNeonAndWindFollowTheCutscene()
		{
			Cam(Vector3.zero);
			GameObject root = Off("Prayers");
			Transform prayers = new GameObject("prayers").transform;
			prayers.SetParent(root.transform, false);
			ManagedSound p0 = Sound("prayer0", prayers), p1 = Sound("prayer1", prayers);
			// The centre voice and wind gust sit under the root, apart from the prayers container,
			// so they do not add to the count of 2.
			Sound("prayerCenter", root.transform);
			Sound("windGust", root.transform);
			GameObject lamp = new GameObject("Lamp");
			lamp.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Neon"));
			// The buzz volume is expected to follow this material's _Light2Dimmer value: 0.5 now,
			// and 0.2 after the change below.
			lamp.GetComponent<Renderer>().sharedMaterial.SetFloat("_Light2Dimmer", 0.5f);
			GameObject neonGo = new GameObject("Neon");
			ManagedSound buzz = Sound("buzz", neonGo.transform);
			LightFlickerControlSound flicker = neonGo.AddComponent<LightFlickerControlSound>();
			flicker.controllingObject = lamp;
			NeonSoundControl neon = neonGo.AddComponent<NeonSoundControl>();
			CathedralWindMove sway = new GameObject("Banner").AddComponent<CathedralWindMove>();
			PrayersSoundControl pc = root.AddComponent<PrayersSoundControl>();
			pc.neonLights = new[] { flicker };
			pc.windEnd = new[] { sway };
			root.SetActive(true);
			Loop.Run(2);
			Assert.Equal(2, pc.GetPrayersCount());
			pc.StartWhispers();
			Loop.RunSeconds(1.1f);
			Assert.True(pc.GetPrayerCenter().source.isPlaying);
			Assert.Equal(0.5f, buzz.externalVolumeFactor, 3);
			lamp.GetComponent<Renderer>().sharedMaterial.SetFloat("_Light2Dimmer", 0.2f);
			Loop.Run(1);
			Assert.Equal(0.2f, buzz.externalVolumeFactor, 3);

			pc.NewPrayer(1);
			Assert.True(pc.IsPersonPraying(1));
			Assert.Equal(1, pc.GetCurrentPersonPraying());
			Loop.RunSeconds(0.6f);
			pc.DuckPrayer(1);
			Loop.RunSeconds(0.6f);
			// Ducking the praying person takes its voice to 0.5.
			Assert.Equal(0.5f, p1.externalVolumeFactor, 3);
			pc.StopPrayer(1);
			Loop.RunSeconds(2.2f);
			Assert.False(p1.source.isPlaying);
			// Stopping fades the voice out and then stops it. Prayer 0 was never started.
			Assert.False(pc.IsPersonPraying(1));
			Assert.False(p0.source.isPlaying);

			pc.WindStorm(2f);
			Loop.RunSeconds(2.1f);
			// The storm ramps sway strength to 1 over 2 seconds, and StopWindStorm brings it to 0
			// over 1.
			Assert.Equal(1f, sway.windStrength);
			pc.StopWindStorm(1f);
			Loop.RunSeconds(1.1f);
			Assert.Equal(0f, sway.windStrength);

			// Killing the neon fades the buzz to 0 and clears neonOn.
			neon.KillNeonSounds();
			Loop.RunSeconds(0.6f);
			Assert.Equal(0f, buzz.fadeVolumeFactor);
			Assert.False(neon.neonOn);
		}

		[Fact]
		public void SpawnerDuplicatesManagedSoundObjects()
		{
			Cam(Vector3.zero);
			Transform all = new GameObject("ManagedSoundObjects").transform;
			ManagedSound fan = Sound("fan", all);
			AudioSpawnControl spawn = Off("Spawner").AddComponent<AudioSpawnControl>();
			spawn.objectsToDuplicate = new[] { fan.gameObject };
			spawn.gameObject.SetActive(true);
			Loop.Run(1);
			// Each press of "c" adds one copy, so two presses give three sounds under the
			// container.
			Key("c");
			Key("c");
			ManagedSound[] copies = all.GetComponentsInChildren<ManagedSound>();
			Assert.Equal(3, copies.Length);
			// The second copy is expected at x = 4.
			Assert.Equal(new Vector3(4, 0, 0), copies[2].transform.position);

		}
	}
}
