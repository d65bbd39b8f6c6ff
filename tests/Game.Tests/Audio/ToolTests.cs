/*
 * Tests the standalone audio tools: outer volume ducking and fade-out on PreMixerVolume,
 * compressor gain reduction, level-driven shader noise and an alarm colour, tag-message playback,
 * number-key clip selection, the unload watchdog, storm layers, guitar strum timing, click-driven
 * tempo, stutter copies, and Guitar2 pausing at a sync point. Each test builds objects with the
 * AudioScene helpers, sets fields before activation, steps the loop and asserts on the results. A
 * Tone component feeds a fixed signal level wherever a tool measures its source's level.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Audio
{
	public class ToolTests : AudioScene
	{
		[Fact]
		public void OuterDialogueDucks_FadeOutAndStopCallsBack()
		{
			AudioSource a = Source("outer", "talk");
			PreMixerVolume p = a.gameObject.AddComponent<PreMixerVolume>();
			a.Play();
			Loop.Run(2);
			// DuckOuterVolume is static, so the finally block clears the duck even if an assertion
			// fails, and later code in this test and in other tests starts undocked.
			try
			{
				PreMixerVolume.DuckOuterVolume(true);
				Loop.RunSeconds(0.3f);
				// Ducking ramps the volume rather than jumping: at 0.3 s it is between 0.55 and
				// 0.95, and by 0.6 s it settles at 0.5.
				Assert.InRange(a.volume, 0.55f, 0.95f);
				Loop.RunSeconds(0.3f);
				Assert.Equal(0.5f, a.volume, 3);
				PreMixerVolume.DuckOuterVolume(false);
				Loop.RunSeconds(0.6f);
				Assert.Equal(1f, a.volume, 3);
			}
			finally { PreMixerVolume.DuckOuterVolume(false); }
			bool done = false;
			// The fade takes about half a second: near 0.5 at 0.25 s, then done by 0.55 s. At that
			// point the callback has run, the source has stopped, and the volume is back at 1 for
			// the next play.
			p.FadeOutAndStop(() => done = true);
			Loop.RunSeconds(0.25f);
			Assert.InRange(a.volume, 0.4f, 0.6f);
			Loop.RunSeconds(0.3f);
			Assert.True(done);
			Assert.False(a.isPlaying);
			Assert.Equal(1f, a.volume);
			p.muted = true;
			Loop.Run(1);
			Assert.Equal(0f, a.volume);
		}

		[Fact]
		public void CompressorReducesAboveThreshold_BypassClears()
		{
			GameObject go = Off("bus");
			go.AddComponent<AudioSource>();
			go.AddComponent<Tone>().level = 0.5f;
			AudioCompressor c = go.AddComponent<AudioCompressor>();
			c.ratio = 4f;
			c.threshold = -20f;
			go.SetActive(true);
			Loop.Run(10);
			// a -6 dB signal, 14 dB over a -20 dB threshold at 4:1 → 10.5 dB of reduction
			Assert.InRange(c.peakGainReduction, -10.6f, -10.3f);
			// Bypass must clear the reported peak reduction to exactly 0 within one frame.
			c.bypass = true;
			Loop.Run(1);
			Assert.Equal(0f, c.peakGainReduction);
		}

		[Fact]
		public void NoiseAndAlarmFollowTheSourceLevel()
		{
			GameObject go = Off("Speaker");
			go.AddComponent<AudioSource>();
			Tone tone = go.AddComponent<Tone>();
			tone.level = 0.25f;
			SoundControlShaderNoise noise = go.AddComponent<SoundControlShaderNoise>();
			GameObject screen = new GameObject("Screen");
			Renderer r = screen.AddComponent<MeshRenderer>();
			r.sharedMaterial = new Material(Shader.Find("Screen"));
			noise.targetObjects = new[] { screen };
			go.SetActive(true);
			Loop.Run(3);
			// A tone level of 0.25 drives the noise target to 1 and writes the same value into the
			// material's _NoiseAmount.
			Assert.Equal(1f, noise.targetNoise, 3);
			Assert.Equal(1f, r.material.GetFloat("_NoiseAmount"), 3);

			GameObject pump = Off("Pump");
			AudioSource alarm = pump.AddComponent<AudioSource>();
			alarm.playOnAwake = false;
			alarm.clip = Resources.Load<AudioClip>("alarm");
			alarm.loop = true;
			pump.AddComponent<Tone>().level = 0.25f;
			PumpAlarm pa = pump.AddComponent<PumpAlarm>();
			pa.pumpRenderer = screen.GetComponent<Renderer>();
			pa.normalScreenColor = Color.black;
			pa.alarmScreenColor = Color.red;
			pump.SetActive(true);
			Loop.Run(2);
			// The looping alarm clip is assigned but not yet playing, so the screen stays at the
			// normal black.
			Assert.False(pa.isAlarmActive);
			Assert.Equal(Color.black, pa.currentScreenColor);
			alarm.Play();
			Loop.Run(2);
			Assert.True(pa.isAlarmActive);
			Assert.Equal(0.5f, pa.sourceLevel, 3);
			// (0.5, 0, 0, 1) lies halfway from black to red, matching the sourceLevel of 0.5.
			Assert.Equal(new Color(0.5f, 0f, 0f, 1f), pa.currentScreenColor);
		}

		[Fact]
		public void TagMessagesNumberKeysAndTheUnloadWatchdog()
		{
			AudioSource player = Source("Player");
			AudioTagMessage tag = new GameObject("Tags").AddComponent<AudioTagMessage>();
			tag.player = player;
			tag.clip = Resources.Load<AudioClip>("creak");
			tag.OnTagMessage("PlaySound");
			// PlaySound starts the player looping with the tag's clip straight away, without
			// waiting for a frame.
			Assert.True(player.isPlaying && player.loop);
			tag.OnTagMessage("StopSound");
			Assert.False(player.isPlaying);
			player.gameObject.SetActive(false);
			tag.OnTagMessage("PlaySound");
			// When the player's object is inactive, PlaySound logs the source's name instead of
			// playing.
			Assert.True(Logged("AudioSource not enabled: Player"));

			GameObject kb = Off("Keyboard");
			AudioSource ks = kb.AddComponent<AudioSource>();
			KeyboardAudioControl k = kb.AddComponent<KeyboardAudioControl>();
			k.clips = new AudioClip[10];
			for (int i = 0; i < 10; i++) k.clips[i] = Resources.Load<AudioClip>("clip" + i);
			kb.SetActive(true);
			Loop.Run(1);
			Assert.True(ks.isPlaying);
			// The number keys map as "1"→clips[0] up to "9"→clips[8], and "0"→clips[9].
			Key("3");
			Assert.Equal("clip2", ks.clip.name);
			Key("0");
			Assert.Equal("clip9", ks.clip.name);

			AudioSource vo = Source("VO", "line");
			ControlAudio ca = vo.gameObject.AddComponent<ControlAudio>();
			AudioWatchdog dog = vo.gameObject.AddComponent<AudioWatchdog>();
			Loop.Run(1);
			// The countdown runs for 0.5 s, is paused for 1 s, then resumes for 0.6 s, so 1.1 s of
			// unpaused time passes. The clip must survive the pause and be unloaded only after
			// resuming, and the watchdog then removes itself.
			dog.WaitAndUnload(1f);
			Loop.RunSeconds(0.5f);
			dog.Pause();
			Loop.RunSeconds(1f);
			Assert.NotNull(vo.clip);
			dog.Resume();
			Loop.RunSeconds(0.6f);
			Assert.Null(vo.clip);
			Assert.Null(vo.GetComponent<AudioWatchdog>());
		}

		/// <summary>
		/// With children = 0, the loop runs once and puts the source on the holder itself.
		/// Otherwise each child gets a source, in index order, which fixes the order
		/// GetComponentsInChildren returns them in. Sources loop, do not play on awake, and can get
		/// a low-pass filter.
		/// </summary>
		static GameObject Holder(string name, int children, bool lowpass)
		{
			GameObject h = new GameObject(name);
			for (int i = 0; i < Mathf.Max(children, 1); i++)
			{
				GameObject c = children == 0 ? h : new GameObject(name + i);
				if (children > 0) c.transform.SetParent(h.transform, false);
				AudioSource s = c.AddComponent<AudioSource>();
				s.playOnAwake = false;
				s.loop = true;
				if (lowpass) c.AddComponent<AudioLowPassFilter>();
			}
			return h;
		}

		[Fact]
		public void StormLayersFollowIntensities_CloseStrikeDucksRain()
		{
			GameObject rain = Holder("StormRain", 3, false), bolt = Holder("StormLightning", 2, true);
			GameObject wind = Holder("StormWind", 0, true), horn = Holder("StormFoghorn", 0, true);
			StormSoundController storm = Off("Storm").AddComponent<StormSoundController>();
			storm.rainClipNames = new[] { "rain1", "rain2", "rain3" };
			storm.lightningClipNames = new[] { "far" };
			storm.closeLightningClipNames = new[] { "near" };
			// A rain intensity of 0.45 is expected to leave the first two rain layers at 0.5 and
			// the third silent.
			storm.rainIntensity = 0.45f;
			storm.lightningIntensity = 1f;
			storm.windIntensity = 0.5f;
			storm.foghornCloseness = 0.5f;
			storm.enableTestKeys = true;
			storm.gameObject.SetActive(true);
			AudioSource[] r = rain.GetComponentsInChildren<AudioSource>(), l = bolt.GetComponentsInChildren<AudioSource>();
			// Lightning is set not to loop, so isPlaying later shows whether a single strike has
			// started.
			l[0].loop = l[1].loop = false;
			Assert.Equal("rain3", r[2].clip.name);
			Loop.Run(2);
			Assert.Equal(0.5f, r[0].volume, 3);
			Assert.Equal(0.5f, r[1].volume, 3);
			Assert.Equal(0f, r[2].volume);
			Assert.Equal(0.65f, l[0].volume, 3);
			// A wind intensity of 0.5 gives a cutoff of 0.5^3.5·16000 ≈ 1414.2 Hz.
			Assert.Equal(Mathf.Pow(0.5f, 3.5f) * 16000f, wind.GetComponent<AudioLowPassFilter>().cutoffFrequency, 1);
			Assert.Equal(90f, r[0].spread, 3);
			Assert.False(l[0].isPlaying);
			Loop.RunSeconds(3.1f);
			Assert.True(l[0].isPlaying);
			Assert.Equal("far", l[0].clip.name);

			// A close strike plays "near" on the second lightning source at full volume and ducks
			// the first rain layer to 0.2. The layer recovers to 0.5 within a second.
			storm.CloseLightning();
			Loop.RunSeconds(0.1f);
			Assert.Equal("near", l[1].clip.name);
			Assert.Equal(1f, l[1].volume);
			Assert.Equal(0.2f, r[0].volume, 3);
			Loop.RunSeconds(1f);
			Assert.Equal(0.5f, r[0].volume, 3);

			// enableTestKeys lets "f" start the foghorn; at a closeness of 0.5 its cutoff is 8100
			// Hz.
			Key("f");
			AudioSource f = horn.GetComponent<AudioSource>();
			Assert.True(f.isPlaying);
			Assert.Equal(8100f, horn.GetComponent<AudioLowPassFilter>().cutoffFrequency, 1);
			Loop.RunSeconds(3.3f);
			Assert.True(l[0].isPlaying);
		}

		[Fact]
		public void StrumSpeedPicksSustainedOrStrummedBars()
		{
			GameObject g = Off("Guitar");
			for (int i = 0; i < 2; i++) Source("Src" + i, null, false).transform.SetParent(g.transform, false);
			PlayGuitar guitar = g.AddComponent<PlayGuitar>();
			guitar.tune = new[] { "C", "G" };
			guitar.clips = new AudioClip[4];
			string[] names = { "Sustain_C", "Sustain_G", "Strumming_C", "Strumming_G" };
			// Each clip has 88200 samples at 44100 Hz, so every bar lasts 2 s.
			for (int i = 0; i < 4; i++) guitar.clips[i] = AudioClip.Create(names[i], 88200, 2, 44100, false);
			g.SetActive(true);
			AudioSource[] src = g.GetComponentsInChildren<AudioSource>();
			Loop.Run(2);
			Assert.False(src[0].isPlaying);
			Key("s");
			Assert.Equal("Sustain_C", src[0].clip.name);
			Assert.True(src[0].isPlaying);
			for (int i = 0; i < 4; i++)
			{
				Loop.RunSeconds(0.5f - 2f / 60f);
				Key("s");
				// the wait before the first strum weighs as one bar, so the third strum already halves the bar
				if (i == 1) Assert.Equal(1.0, guitar.currentEventTimeValue, 3);
			}
			// Four presses 0.5 s apart bring the event time value down to 0.5.
			Assert.Equal(0.5, guitar.currentEventTimeValue, 3);
			Loop.RunSeconds(2f);
			// The test reads the source that is not about to take the next bar, which is source 1
			// when nextBarNumber is 1 and source 0 otherwise.
			Assert.StartsWith("Strumming_", src[guitar.nextBarNumber == 1 ? 1 : 0].clip.name);
			Loop.RunSeconds(6f);
			// With no presses for several seconds, the clip pair must stay the same across another
			// 4 s while nextBarTime still moves forward by more than 3.9 s.
			string last = src[0].clip.name + src[1].clip.name;
			double bar = guitar.nextBarTime;
			Loop.RunSeconds(4f);
			Assert.Equal(last, src[0].clip.name + src[1].clip.name);
			Assert.True(guitar.nextBarTime > bar + 3.9);
		}

		[Fact]
		public void ClickRhythmSetsTheStrumMode()
		{
			// The tempo component is given a GameEngine-tagged object carrying AC.PlayerInput
			// before it is activated.
			GameObject engine = new GameObject("GameEngine");
			engine.tag = "GameEngine";
			engine.AddComponent<AC.PlayerInput>();
			PlayerDrivenTempoMusic tempo = Off("Tempo").AddComponent<PlayerDrivenTempoMusic>();
			tempo.musicHotspot = new GameObject("Guitar").AddComponent<AC.Hotspot>();
			tempo.gameObject.SetActive(true);
			Loop.Run(1);
			Assert.Equal(PlayerDrivenTempoMusic.StrumMode.NONE, tempo.strumMode);
			for (int i = 0; i < 4; i++)
			{
				Input.SetMouseButton(0, true);
				Loop.Run(1);
				Input.SetMouseButton(0, false);
				// Each click holds the button for one frame and then waits 0.5 s less one 60 fps
				// frame, which gives a 0.5 s click period.
				Loop.RunSeconds(0.5f - 1f / 60f);
			}
			Assert.Equal(0.5f, tempo.currentTempo, 2);
			Assert.Equal(PlayerDrivenTempoMusic.StrumMode.FULL, tempo.strumMode);
			// Without clicks the mode falls from FULL to MINIMAL after about 3 s, and to NONE
			// after about 3 s more.
			Loop.RunSeconds(3.1f);
			Assert.Equal(PlayerDrivenTempoMusic.StrumMode.MINIMAL, tempo.strumMode);
			Loop.RunSeconds(3f);
			Assert.Equal(PlayerDrivenTempoMusic.StrumMode.NONE, tempo.strumMode);
		}

		[Fact]
		public void StutterTestSpawnsCopiesThatStepThroughTheirClips()
		{
			Cam(Vector3.zero);
			ManagedSound prefab = Sound("beep");
			prefab.audioClipNames.Add("boop");
			AudioStutterTest st = Off("Stutter").AddComponent<AudioStutterTest>();
			st.sound = prefab;
			st.instances = new List<ManagedSound>();
			st.indices = new List<int>();
			st.gameObject.SetActive(true);
			// Left shift spawns a copy of the prefab rather than reusing it.
			Key("left shift");
			Assert.Single(st.instances);
			Assert.NotSame(prefab, st.instances[0]);
			Key("space");
			Loop.Run(2);
			Assert.Equal("beep", st.instances[0].source.clip.name);
			Key("space");
			Loop.Run(2);
			Assert.Equal("boop", st.instances[0].source.clip.name);
			// With two clip names, the stored index reads 0 after the second step.
			Assert.Equal(0, st.indices[0]);
		}

		[Fact]
		public void Guitar2PausesAtASyncPoint_StrummingResumes()
		{
			GameObject g = Off("Guitar2");
			AudioSource[] s = new AudioSource[6];
			for (int i = 0; i < 6; i++)
			{
				s[i] = Source("Src" + i, null, false);
				s[i].transform.SetParent(g.transform, false);
				// Only the three guitar sources get clips, each 60 s long (44100·60 samples at
				// 44100 Hz). The voice clips come from the chosen subject.
				if (i < 3) s[i].clip = AudioClip.Create("gtr" + i, 44100 * 60, 2, 44100, false);
			}
			PlayGuitar2 p = g.AddComponent<PlayGuitar2>();
			PlayerDrivenTempoMusic tempo = g.AddComponent<PlayerDrivenTempoMusic>();
			// The tempo component stays disabled so the test can set strumMode directly without
			// click input changing it.
			tempo.enabled = false;
			p.userInputControl = tempo;
			p.gtrMinimal = s[0]; p.gtrPartial = s[1]; p.gtrFull = s[2];
			p.voiceRyan = s[3]; p.voiceIsaac = s[4]; p.voiceCaleb = s[5];
			p.subjects = new[] { "Dog", "Sea", "Sky", "Sun", "Dad" };
			p.crossfadeTime = 0.5f;
			g.SetActive(true);
			Loop.Run(1);
			p.EnableSelectingSubject();
			p.NewSubject(1);
			// NewSubject(1) picks subjects[1], "Sea", and loads it on the Caleb voice source.
			Assert.Equal("Sea", s[5].clip.name);
			tempo.strumMode = PlayerDrivenTempoMusic.StrumMode.FULL;
			Loop.RunSeconds(0.6f);
			Assert.True(s[0].isPlaying && s[5].isPlaying);
			Assert.Equal(1f, s[2].volume);
			tempo.strumMode = PlayerDrivenTempoMusic.StrumMode.NONE;
			Loop.RunSeconds(6f);
			// After 6 s in NONE the song pauses at a sync point: the minimal track stops between
			// 6.217 s and 6.25 s and the voice is silenced.
			Assert.Equal(PlayGuitar2.SongStatus.IS_PAUSED, p.songStatus);
			Assert.False(s[0].isPlaying);
			Assert.InRange(s[0].time, 6.217f, 6.25f);
			Assert.Equal(0f, s[5].volume);
			// Any strumming mode resumes playback within a frame. After 0.6 s, longer than the 0.5
			// s crossfade, the partial track is at full volume.
			tempo.strumMode = PlayerDrivenTempoMusic.StrumMode.PARTIAL;
			Loop.Run(1);
			Assert.True(s[0].isPlaying);
			Loop.RunSeconds(0.6f);
			Assert.Equal(1f, s[1].volume);
		}
	}
}
