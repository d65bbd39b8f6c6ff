/*
 * Tests ManagedSound's playlists, fades, distance volume, bundle preloading and movement, along
 * with the boot menu's sound cues and the clip-unload bookkeeping. The constructor makes a main
 * camera tagged MainCamera, because distance control measures from it. The Sound helper builds
 * each ManagedSound on an inactive object so its fields are set before the component first runs.
 * Tests then step Loop by frames to let playback start and by seconds to let clips end, fades
 * progress or moves finish.
 */
using System.Collections.Generic;
using System.IO;
using SYSAZA.Menu;
using UnityEngine;
using Xunit;

namespace Game.Tests.BootMenu
{
	// Main-menu sound, ManagedSound playback and clip unloading.
	public class SoundTests : Scene
	{
		Camera cam;

		/// <summary>
		/// A cutscene action that counts how often the cutscene runs it.
		/// </summary>
		class Counted : AC.Action
		{
			public int runs;
			public override float Run() { runs++; return 0f; }
		}

		public SoundTests()
		{
			cam = Make<Camera>("Main Camera");
			cam.gameObject.tag = "MainCamera";
		}

		/// <summary>
		/// Adds an AudioSource and a ManagedSound to an inactive object, loads clips by name under
		/// Sounds/ and turns playOnAwake off. setup runs before activation, so settings such as
		/// repeatMode or distanceControl are already in place when the component wakes.
		/// </summary>
		ManagedSound Sound(string name, System.Action<ManagedSound> setup, params string[] clips)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.AddComponent<AudioSource>();
			ManagedSound s = go.AddComponent<ManagedSound>();
			s.audioClipPath = "Sounds/";
			s.audioClipNames = new List<string>(clips);
			s.playOnAwake = false;
			if (setup != null) setup(s);
			go.SetActive(true);
			return s;
		}

		[Fact]
		public void LogoRingsTheBellThenTheAmbienceFadesInAndOut()
		{
			BootScene.Build();
			MainMenuSoundControl control = Object.FindObjectOfType<MainMenuSoundControl>();
			Loop.RunSeconds(0.5f);
			// The bell is not yet playing at 0.5 s but is playing by 0.9 s, so its cue falls
			// between the two.
			Assert.False(control.numinousBell.source.isPlaying);
			Loop.RunSeconds(0.4f);
			Assert.True(control.numinousBell.source.isPlaying);
			Assert.Equal("Numinous Bell", control.numinousBell.source.clip.name);
			Loop.RunSeconds(0.6f);
			Assert.True(control.ambience.source.isPlaying);
			Assert.True(control.ambience.source.loop);
			// About 4.4 s in, the ambience fade factor is expected near 0.4, partway through its
			// fade-in.
			Loop.RunSeconds(2.9f);
			Assert.InRange(control.ambience.fadeVolumeFactor, 0.35f, 0.45f);
			// FadeOutSounds(1) takes the ambience volume to 0 within 1.1 s.
			control.FadeOutSounds(1f);
			Loop.RunSeconds(1.1f);
			Assert.Equal(0f, control.ambience.source.volume);
		}

		[Fact]
		public void StraightPlaylistAdvancesAndRunsTheCutsceneAtTheEnd()
		{
			ManagedSound s = Sound("Voice", null, "A", "B");
			s.repeatMode = ManagedSound.RepeatMode.STRAIGHT_PLAYLIST;
			s.cutsceneOnListComplete = Make<AC.Cutscene>();
			Counted action = ScriptableObject.CreateInstance<Counted>();
			s.cutsceneOnListComplete.actions.Add(action);
			List<string> played = new List<string>();
			// Each pass plays the next clip, allowing three frames to start and 1.2 s to end. The
			// list runs A, B, then back to A, and the completion cutscene runs once, after B.
			for (int i = 0; i < 3; i++)
			{
				s.Play();
				Loop.Run(3);
				Assert.True(s.source.isPlaying);
				played.Add(s.source.clip.name);
				Loop.RunSeconds(1.2f);
				Assert.False(s.source.isPlaying);
			}
			Assert.Equal(new[] { "A", "B", "A" }, played);
			Assert.Equal(1, action.runs);
		}

		[Fact]
		public void RandomPlaylistPlayAtIndexKeepsTheClipList()
		{
			ManagedSound s = Sound("Voice", x => x.repeatMode = ManagedSound.RepeatMode.RANDOM_PLAYLIST, "A", "B");
			Loop.Run(1);
			// PlayAtIndex(1) plays B directly, and the list must keep its A, B order afterwards
			// rather than being reshuffled.
			s.PlayAtIndex(1);
			Loop.Run(3);
			Assert.Equal("B", s.source.clip.name);
			Assert.Equal(new[] { "A", "B" }, s.audioClipNames);
		}

		[Fact]
		public void FadesFollowThePowerCurve_FadeAndStopStops()
		{
			ManagedSound s = Sound("Hum", null, "Hum");
			s.looped = true;
			s.externalVolumeFactor = 0.5f;
			s.fadeVolumeFactor = 0f;
			Loop.Run(1);
			s.PlayAndFade(2f);
			Loop.RunSeconds(1f);
			// Halfway through a 2 s fade the factor is 0.5^1.5 ≈ 0.354, so with the external
			// factor of 0.5 the volume is about 0.177.
			Assert.Equal(0.5f * Mathf.Pow(0.5f, 1.5f), s.source.volume, 2);
			Loop.RunSeconds(1.1f);
			Assert.Equal(0.5f, s.source.volume, 3);
			// FadeAndStop stops the source within 0.6 s and leaves fadeVolumeFactor at 0.
			s.FadeAndStop();
			Loop.RunSeconds(0.6f);
			Assert.False(s.source.isPlaying);
			Assert.Equal(0f, s.fadeVolumeFactor);
		}

		[Fact]
		public void DistanceScalesVolumeAndSwitchesTheSourceOff()
		{
			ManagedSound s = Sound("Fountain", x => x.distanceControl = ManagedSound.DistanceControl.VOLUME, "Water");
			s.looped = true;
			Loop.Run(1);
			s.Play();
			// With the camera 15 units above the sound, VOLUME distance control is expected to
			// give 0.25.
			cam.transform.position = new Vector3(0f, 15f, 0f);
			Loop.Run(1);
			Assert.Equal(0.25f, s.source.volume, 3);
			// the sound moving off while the camera stays is measured too
			s.transform.position = new Vector3(0f, -15f, 0f);
			Loop.Run(1);
			// At 30 units apart, the source is disabled rather than only silenced.
			Assert.False(s.source.enabled);
		}

		[Fact]
		public void ClipsPreloadedFromTheBundleAreKeptAndPlayedAgain()
		{
			// dataPath is pointed at a writable folder so the test can create
			// Bundles/Sounds.unity3d, a file naming the clip Drip.
			Application.dataPath = Application.persistentDataPath;
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "Bundles"));
			File.WriteAllText(Path.Combine(Application.dataPath, "Bundles", "Sounds.unity3d"), "Drip\n");
			ManagedSound s = Sound("Cave", x => x.preloadClipsAtStartFromAssetBundle = true, "Drip");
			Loop.Run(2);
			s.Play();
			Loop.Run(2);
			// Keeps the clip from the first play so that the replay, after the clip has ended, can
			// be checked against the same object.
			AudioClip bundled = s.source.clip;
			Loop.RunSeconds(1.1f);
			s.Play();
			Loop.Run(2);
			Assert.True(s.source.isPlaying);
			// the bundle's own clip again, not a fresh load from Resources
			Assert.Same(bundled, s.source.clip);
		}

		[Fact]
		public void MoveStepsThroughTheLocationsOverTravelTime()
		{
			Transform p1 = new GameObject("P1").transform, p2 = new GameObject("P2").transform;
			p1.position = new Vector3(10f, 0f, 0f);
			p2.position = new Vector3(10f, 10f, 0f);
			ManagedSound s = Sound("Bird", null);
			s.movementControl = ManagedSound.MovementControl.EXTERNAL_CONTROL;
			s.moveToLocations = new[] { p1, p2 };
			s.movementClipNames = new List<string>();
			s.travelTime = 1f;
			// Under EXTERNAL_CONTROL the sound moves only when Move is called, and each call heads
			// for the next location over travelTime.
			Loop.Run(1);
			s.Move();
			Loop.RunSeconds(0.5f);
			// Halfway through the 1 s trip from the origin to (10,0,0), x is about 5, compared to
			// zero decimal places.
			Assert.Equal(5f, s.transform.position.x, 0);
			Loop.RunSeconds(0.6f);
			Assert.Equal(new Vector3(10f, 0f, 0f), s.transform.position);
			s.Move();
			Loop.RunSeconds(1.1f);
			Assert.Equal(new Vector3(10f, 10f, 0f), s.transform.position);
		}

		[Fact]
		public void RandomMoveWithNoOtherLocationStaysPut()
		{
			ManagedSound s = Sound("Bird", null);
			s.movementControl = ManagedSound.MovementControl.EXTERNAL_CONTROL;
			s.moveToLocations = new Transform[0];
			s.randomNextLocation = true;
			s.movementClipNames = new List<string>();
			Loop.Run(1);
			// Move runs on a background thread so that, if it never returns when there is no other
			// location to pick, the Join times out after 2 s and the test fails instead of
			// hanging.
			System.Threading.Thread t = new System.Threading.Thread(s.Move) { IsBackground = true };
			t.Start();
			Assert.True(t.Join(2000));
		}

		[Fact]
		public void UnloadManagerFreesFinishedClipsNotSharedWithPlayingSources()
		{
			SoundUnloadManager um = Make<SoundUnloadManager>("UnloadManager");
			AudioSource playing = Make<AudioSource>("Playing"), done = Make<AudioSource>("Done"), sharing = Make<AudioSource>("Sharing");
			// Theme is 44100 samples at 44100 Hz, one second long, and is shared by the looping
			// source and by sharing; Click is 0.1 s.
			playing.clip = sharing.clip = AudioClip.Create("Theme", 44100, 2, 44100, false);
			playing.loop = true;
			playing.Play();
			done.clip = AudioClip.Create("Click", 4410, 2, 44100, false);
			// Registered as playing, so its clip must not be unloaded from any other source.
			um.sourcesPlayingNow = new List<AudioSource> { playing };
			Loop.Run(1);
			um.sourcesToUnloadClips.Add(done);
			um.sourcesToUnloadClips.Add(sharing);
			// Within 1.2 s, done loses its clip; sharing keeps Theme because a playing source uses
			// it, and it stays queued.
			Loop.RunSeconds(1.2f);
			Assert.Null(done.clip);
			Assert.NotNull(sharing.clip);
			Assert.Equal(new[] { sharing }, um.sourcesToUnloadClips);
			// Once sharing is destroyed, its entry is dropped from the queue within 0.6 s.
			Object.Destroy(sharing.gameObject);
			Loop.RunSeconds(0.6f);
			Assert.Empty(um.sourcesToUnloadClips);
		}

		[Fact]
		public void ClipAssetCountsPerName()
		{
			// The dictionary is static, so it is cleared to start with no counts. AddClip returns
			// the count after adding and RemoveClip the count after removing, so a third removal
			// reaches -1.
			AudioClipAssetData.audioClipAssetDict.Clear();
			Assert.Equal(1, AudioClipAssetData.AddClip("X"));
			Assert.Equal(2, AudioClipAssetData.AddClip("X"));
			Assert.Equal(1, AudioClipAssetData.RemoveClip("X"));
			Assert.Equal(0, AudioClipAssetData.RemoveClip("X"));
			Assert.Equal(-1, AudioClipAssetData.RemoveClip("X"));
		}
	}
}
