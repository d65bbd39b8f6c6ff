/*
 * Tests the cue-based music system. Build creates a MusicScene holding cues, then a tagged
 * MusicManager, and fills its primary (two), stinger (one) and menu (two) source lists with
 * AMSAudioSource wrappers. Autoplay starts 0.5 seconds after building. Primary clips alternate
 * between the two primary sources, scheduled at sample-exact hand-over or sync points. Stingers
 * follow primary cues by repeat count, and RPC values pick cues and clips by band. The later tests
 * cover the standalone terminal music, hallway dialogue and hallway music components.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Audio
{
	public class MusicTests : AudioScene
	{
		MusicScene scene;
		MusicManager manager;

		static Cue NewCue(string name, Cue.CueType type, int mode, params string[] clips)
		{
			Cue c = new Cue { cueName = name, cueType = type, cueMultiClipMode = mode };
			// Every clip gets the same two sync points. At 44100 Hz, 22050 samples is 0.5 seconds
			// and 40000 is about 0.91 seconds.
			foreach (string clip in clips) c.cueClips.Add(new CueClip { clip = clip, cueClipName = clip, syncPoints = new List<int> { 22050, 40000 } });
			return c;
		}

		AMSAudioSource Ams(string name, List<AMSAudioSource> list)
		{
			GameObject go = Off(name);
			// The wrapper is named and linked to its own AudioSource while the object is inactive,
			// then added to the manager list that the caller passes in.
			AMSAudioSource a = go.AddComponent<AMSAudioSource>();
			a.audioSource = go.AddComponent<AudioSource>();
			a.AMSAudioSourceName = name;
			go.SetActive(true);
			list.Add(a);
			return a;
		}

		void Build(bool autoPlay, params Cue[] cues)
		{
			scene = new GameObject("MusicScene").AddComponent<MusicScene>();
			scene.cues.AddRange(cues);
			scene.autoPlayPrimary = autoPlay;
			scene.autoPlayDelay = 0.5f;
			GameObject mm = new GameObject("MusicManager");
			mm.tag = "MusicManager";
			manager = mm.AddComponent<MusicManager>();
			// The lists are filled in this order, so index 0 is P1 and index 1 is P2 in the
			// assertions.
			Ams("P1", manager.primaryAudioSources);
			Ams("P2", manager.primaryAudioSources);
			Ams("S1", manager.stingerAudioSources);
			Ams("M1", manager.menuAudioSources);
			Ams("M2", manager.menuAudioSources);
		}

		[Fact]
		public void AutoPlay_NextClipScheduledAtTheHandOverPoint()
		{
			// the cue's stinger is due after two clips, so it is raised past the hand-over
			Cue hit = NewCue("hit", Cue.CueType.STINGER, 0, "hit_a");
			hit.triggerCue = "calm";
			hit.triggerMode = 0;
			hit.triggerModeRepeatsNumber = 2;
			hit.ignoreTriggerSync = true;
			Build(true, NewCue("calm", Cue.CueType.PRIMARY, 0, "calm_a", "calm_b"), hit);
			// With autoPlayDelay 0.5, nothing plays at 0.45 seconds and calm_a plays by 0.55.
			Loop.RunSeconds(0.45f);
			AMSAudioSource p1 = manager.primaryAudioSources[0], p2 = manager.primaryAudioSources[1];
			Assert.False(p1.audioSource.isPlaying);
			Loop.RunSeconds(0.1f);
			Assert.True(p1.audioSource.isPlaying);
			Assert.Equal("calm_a", p1.audioSource.clip.name);
			double started = AudioSettings.dspTime;
			Loop.RunSeconds(0.93f);
			Assert.Equal("calm_b", p2.audioSource.clip.name);
			Assert.True(p2.isCurrent);
			Assert.False(p1.isCurrent);
			// P2 already holds calm_b and is marked current, but has not started: it is scheduled,
			// so timeSamples is still 0.
			Assert.Equal(0, p2.audioSource.timeSamples);
			Loop.RunSeconds(0.1f);
			Assert.False(p1.audioSource.isPlaying);
			Assert.True(p2.audioSource.isPlaying);
			// scheduled at the end of calm_a to the sample (whole seconds would have started it at once)
			Assert.InRange(p2.audioSource.timeSamples, 1, 44100 * (AudioSettings.dspTime - started - 0.95));
			// With triggerModeRepeatsNumber 2, the stinger is loaded after two calm clips have
			// played.
			Assert.Equal("hit_a", manager.stingerAudioSources[0].audioSource.clip.name);
		}

		[Fact]
		public void RpcPicksThePrimaryCue_StingerByRepeats()
		{
			Cue storm = NewCue("storm", Cue.CueType.PRIMARY, 0, "storm_a");
			Cue hit = NewCue("hit", Cue.CueType.STINGER, 0, "hit_a");
			hit.triggerCue = "storm";
			hit.triggerMode = 0;
			hit.triggerModeRepeatsNumber = 1;
			hit.ignoreTriggerSync = true;
			Build(false, NewCue("calm", Cue.CueType.PRIMARY, 0, "calm_a"), storm, hit);
			Loop.Run(1);
			manager.Play();
			// The test expects two primary cues to get flag values 0 and 5, and 7 falls in the
			// band from 5, so storm is chosen.
			manager.UpdatePrimaryRPCInt(7);
			AMSAudioSource p1 = manager.primaryAudioSources[0];
			Assert.Equal(new List<float> { 0f, 5f }, scene.rpcFlagValues);
			Assert.Equal("storm", p1.currentCue.cueName);
			Assert.Equal("storm_a", p1.audioSource.clip.name);
			Loop.Run(3);
			AudioSource s1 = manager.stingerAudioSources[0].audioSource;
			Assert.True(s1.isPlaying);
			Assert.Equal("hit_a", s1.clip.name);
			// With one repeat and ignoreTriggerSync, the stinger skips sync and plays at once, as
			// the log confirms.
			Assert.True(Logged("stinger will play immediately"));
		}

		[Fact]
		public void RpcWhileTheFirstSourcePlaysGoesToTheOtherAtTheSyncPoint()
		{
			Build(true, NewCue("calm", Cue.CueType.PRIMARY, 0, "calm_a"), NewCue("storm", Cue.CueType.PRIMARY, 0, "storm_a"));
			Loop.RunSeconds(0.75f);
			AMSAudioSource p1 = manager.primaryAudioSources[0], p2 = manager.primaryAudioSources[1];
			// The call comes about 0.25 seconds into calm_a. Storm is loaded on P2 and marked
			// current at once, but it waits for the sync point at 0.5 seconds.
			manager.UpdatePrimaryRPCInt(7);
			Assert.Equal("storm_a", p2.audioSource.clip.name);
			Assert.True(p2.isCurrent);
			Assert.False(p1.isCurrent);
			// started at calm_a's next sync point, half a second in
			Loop.RunSeconds(0.35f);
			// About 0.1 seconds of storm, roughly 4410 samples, has played by now, inside the
			// 8820-sample (0.2‑second) bound.
			Assert.InRange(p2.audioSource.timeSamples, 1, 8820);
			// the storm goes on from source to source
			Loop.RunSeconds(2.5f);
			Assert.True(manager.primaryAudioSources.Exists(p => p.audioSource.isPlaying && p.audioSource.clip.name == "storm_a"));
			Assert.False(Logged("Exception"));
		}

		[Fact]
		public void MenuEnterCrossfadesAndStopsThePrimary_ExitRestores()
		{
			Cue menu = NewCue("pause", Cue.CueType.MENU, 0, "pause_a");
			menu.menuName = "Pause";
			menu.menuCrossfadeTime = 1f;
			Build(true, NewCue("calm", Cue.CueType.PRIMARY, 0, "calm_a"), menu);
			// Cues are tidied before playback starts, while the menu cue is in the list.
			scene.CueListCleanup();
			Loop.RunSeconds(0.6f);
			AMSAudioSource p1 = manager.primaryAudioSources[0];
			System.Func<bool> menuPlays = () => manager.menuAudioSources.Exists(m => m.audioSource.isPlaying);
			manager.MenuEnter("Pause");
			Loop.RunSeconds(0.5f);
			// Half way through the 1‑second crossfade, the primary volume is about √0.5 ≈ 0.707,
			// an equal-power curve.
			Assert.Equal(Mathf.Sqrt(0.5f), p1.audioSource.volume, 1);
			Loop.RunSeconds(0.6f);
			Assert.True(menuPlays());
			Assert.False(p1.audioSource.isPlaying);
			Assert.True(Logged("stopping source P1"));
			manager.MenuExit();
			Loop.RunSeconds(1.1f);
			Assert.False(menuPlays());
			Assert.False(manager.inMenu);
			Assert.True(manager.primaryAudioSources.Exists(p => p.audioSource.isPlaying));
		}

		[Fact]
		public void CueSelection_PlaylistEndsAndRpcBands()
		{
			Cue list = NewCue("list", Cue.CueType.PRIMARY, 1, "a", "b");
			// Init links every clip back to its cue. In mode 1 the clips play in order, and
			// SelectCueClip returns null after the last one.
			list.Init();
			Assert.Same(list, list.cueClips[1].parentCue);
			Assert.Equal("a", list.SelectCueClip().clip);
			Assert.Equal("b", list.SelectCueClip().clip);
			Assert.Null(list.SelectCueClip());
			Cue rpc = NewCue("rpc", Cue.CueType.PRIMARY, 3, "low", "mid", "high");
			rpc.rpcFlagValues = new List<float> { 0f, 3f, 6f };
			rpc.rpcValue = 4f;
			// In mode 3 the value 4 lies between flags 3 and 6, so the second clip, "mid", is
			// chosen.
			Assert.Equal("mid", rpc.SelectCueClip().clip);
		}

		[Fact]
		public void TerminalMusicCrossfadesToTheNextTrack()
		{
			AudioSource a = Source("Music1"), b = Source("Music2");
			TerminalMusic tm = Off("Terminal").AddComponent<TerminalMusic>();
			tm.source1 = a;
			tm.source2 = b;
			tm.musicClipNames = new[] { "first", "second" };
			tm.autoAdvanceThroughTracks = true;
			tm.gameObject.SetActive(true);
			Loop.Run(2);
			Assert.True(a.isPlaying);
			Assert.Equal("first", a.clip.name);
			Loop.RunSeconds(1.5f);
			Assert.Equal("second", b.clip.name);
			Assert.True(b.isPlaying);
			// By about 1.5 seconds the second track has started on b while a is part-way faded.
			Assert.InRange(a.volume, 0.2f, 0.8f);
			Loop.RunSeconds(0.55f);
			Assert.InRange(b.volume, 0.9f, 1f);
			// After the crossfade, source a is expected to hold "second" as well.
			Assert.Equal("second", a.clip.name);
		}

		[Fact]
		public void HallwayDialogueFadesToMurmur_KeyTogglesBack()
		{
			AudioSource clear = Source("Clear", null, true), murmur = Source("Murmur", null, true);
			murmur.volume = 0.8f;
			HallwayDialogueController h = Off("Hallway").AddComponent<HallwayDialogueController>();
			h.intelligibleSource = clear;
			h.murmurSource = murmur;
			h.intelligibleClip = "talk";
			h.murmurClip = "murmur";
			h.gameObject.SetActive(true);
			Loop.RunSeconds(1.1f);
			// At start the clear voice is silent and not yet playing, and the murmur keeps its
			// preset 0.8 volume.
			Assert.Equal(0f, clear.volume);
			Assert.Equal(0.8f, murmur.volume, 3);
			Assert.False(clear.isPlaying);
			Loop.RunSeconds(1f);
			Assert.True(clear.isPlaying && murmur.isPlaying);
			// Key "1" switches to the intelligible state: the clear voice fades to 1 and the
			// murmur to 0.
			Key("1");
			Loop.RunSeconds(1.1f);
			Assert.Equal(1f, clear.volume, 3);
			Assert.Equal(0f, murmur.volume);
			Assert.Equal(HallwayDialogueController.DialogueStatus.INTELLIGIBLE, h.status);
		}

		[Fact]
		public void HallwayMusicFadesInItsSoundsOnTheFirstCallOnly()
		{
			Cam(Vector3.zero);
			GameObject hall = new GameObject("HallwayMusic");
			ManagedSound a = Sound("drone", hall.transform), b = Sound("choir", hall.transform);
			a.fadeVolumeFactor = b.fadeVolumeFactor = 0f;
			// The control sits on the parent of both managed sounds, whose fade factors start at
			// 0.
			TerminalHallwayMusicControl c = hall.AddComponent<TerminalHallwayMusicControl>();
			Loop.Run(1);
			c.PlayMusic(2);
			Loop.RunSeconds(1f);
			Assert.True(a.source.isPlaying && b.source.isPlaying);
			// One second into the 2‑second fade the factor is expected near 0.5^1.5 ≈ 0.354,
			// checked to one decimal.
			Assert.Equal(Mathf.Pow(0.5f, 1.5f), b.fadeVolumeFactor, 1);
			a.Stop();
			// A second PlayMusic call does not restart the sound stopped in between.
			c.PlayMusic(2);
			Loop.RunSeconds(0.5f);
			Assert.False(a.source.isPlaying);
		}
	}
}
