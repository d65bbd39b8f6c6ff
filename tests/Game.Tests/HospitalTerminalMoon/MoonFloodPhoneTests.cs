/*
 * Drives four hospital-scene setups frame by frame and checks their timed results. A day–night
 * cycle lerps a lightmap blend, a soundscape value and a colour blend together. A phone screen and
 * lamp fade in and then glow. A flood fades a waterfall in before raising the water and its waves.
 * A moon grows, starts a balloon game and resets after game over. Each test wires its objects,
 * advances time with Loop.Run or Loop.RunSeconds and asserts on fields, material properties and
 * log lines, so every expected number follows from the durations the test itself sets.
 */
using System.Collections.Generic;
using AC;
using IxdaRen.DynamicWaterSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests.HospitalTerminalMoon
{
	public class MoonFloodPhoneTests : HospitalScene
	{
		[Fact]
		public void NightTransitionLerpsMaterialsSoundAndColourThenCycles()
		{
			Camera cam = Make<Camera>("Cam");
			cam.tag = "MainCamera";
			AmplifyColorEffect fx = cam.gameObject.AddComponent<AmplifyColorEffect>();
			Material m;
			Rend("Wall", out m);
			m.SetFloat("_LightMapLerp", 0f);
			// The host stays inactive until sounds and duration are assigned, so the cycle's
			// start-up code sees them; right after activation the soundscape must read full day,
			// 1.
			GameObject host = new GameObject("Cycle");
			host.SetActive(false);
			HospitalHallwayDayNightCycle c = host.AddComponent<HospitalHallwayDayNightCycle>();
			c.sounds = Make<DayNightSoundscapeSounds>("Sounds");
			c.sounds.enabled = false;
			c.dayToNightInSeconds = 2f;
			host.SetActive(true);
			Assert.Equal(1f, c.sounds.dayNightValue);
			c.Night();
			Loop.Run(1);
			Assert.Contains("Transition: False", Logs);
			Assert.Contains("Lerping to: 1", Logs);
			// With dayToNightInSeconds at 2, 1.5 s in gives time about 0.75; the lightmap lerp and
			// colour blend must equal it exactly, while the soundscape runs inverse, 1 − 0.75 =
			// 0.25.
			Loop.RunSeconds(1.5f);
			Assert.Equal(0.75f, c.time, 0.02f);
			Assert.Equal(c.time, m.GetFloat("_LightMapLerp"));
			Assert.Equal(1f - c.time, c.sounds.dayNightValue);
			Assert.Equal(c.time, fx.BlendAmount);
			Loop.RunSeconds(2f);
			Assert.False(c.dayTime);
			Assert.Equal(Color.black, cam.backgroundColor);
			// Cycle sends time back to about 0 and then up again; a second "Lerping to: 1" log
			// with time still below 1 shows the cycle repeating rather than stopping at night.
			c.Cycle();
			Loop.RunSeconds(3f);
			Assert.Equal(0f, c.time, 0.02f);
			Loop.RunSeconds(1f);
			Assert.True(c.dayTime);
			Assert.Equal(0.5f, c.time, 0.05f);
			Loop.RunSeconds(1.1f);
			Assert.False(c.dayTime);
			Assert.Equal(2, Logs.FindAll(l => l == "Lerping to: 1").Count);
			Assert.True(c.isCycling && c.time < 1f);
			// Destroying the host must put the soundscape back to its day value of 1.
			Object.Destroy(host);
			Loop.Run(1);
			Assert.Equal(1f, c.sounds.dayNightValue);
		}

		[Fact]
		public void PhoneScreenAndLampFadeInThenGlowUntilLampTurnsOff()
		{
			iPhoneManager p = Make<iPhoneManager>("Phone");
			MeshRenderer r = p.gameObject.AddComponent<MeshRenderer>();
			Material screen = new Material(Shader.Find("S"));
			// The screen is the second shared material, index 1, and the assertions read
			// _Light1Color from that one.
			r.sharedMaterials = new[] { new Material(Shader.Find("Body")), screen };
			Material lamp;
			p.lampRenderer = (MeshRenderer)Rend("Lamp", out lamp);
			Loop.Run(1);
			Assert.Equal(Color.black, screen.GetColor("_Light1Color"));
			p.TurnOn();
			// Red at 0.5 after 0.25 s means the screen fades from black to white over about half a
			// second.
			Loop.RunSeconds(0.25f);
			Assert.Equal(0.5f, screen.GetColor("_Light1Color").r, 0.05f);
			Loop.RunSeconds(1.3f);
			Assert.Equal(Color.white, screen.GetColor("_Light1Color"));
			// Once lit, a HOTween tween with id "IPhoneGlow" keeps running and holds the lamp's
			// red tint below full.
			Assert.True(Holoville.HOTween.HOTween.IsTweening("IPhoneGlow"));
			Assert.True(lamp.GetColor("_TintColor").r < 1f);
			// PlayMessage logs its sound at once; within 0.6 s the glow tween has stopped, the
			// lamp tint is clear and the lamp-off log is written.
			p.PlayMessage();
			Assert.Contains("PlayMessage Sound", Logs);
			Loop.RunSeconds(0.6f);
			Assert.False(Holoville.HOTween.HOTween.IsTweening("IPhoneGlow"));
			Assert.Equal(Color.clear, lamp.GetColor("_TintColor"));
			Assert.Contains("Turned off iPhone Lamp", Logs);
			// A plain TurnOff after a second TurnOn must end in the same state as the message
			// path.
			p.TurnOn();
			Loop.RunSeconds(0.6f);
			p.TurnOff();
			Loop.RunSeconds(0.6f);
			Assert.False(Holoville.HOTween.HOTween.IsTweening("IPhoneGlow"));
			Assert.Equal(Color.clear, lamp.GetColor("_TintColor"));
		}

		[Fact]
		public void FloodFadesWaterfallThenRaisesWaterAndWaves()
		{
			FloodWater f = Flood(1f, 1f, 2f);
			GameObject w = f.gameObject, fall = f.waterFall;
			SetShaderProperty ssp = fall.GetComponent<SetShaderProperty>();
			DynamicWaterSolverAdvancedAmbient amb = w.GetComponent<DynamicWaterSolverAdvancedAmbient>();
			amb.Waves = new[] { new Wave { Amplitude = 2f }, new Wave { Amplitude = 4f } };
			// The water is activated only after its wave list is set, and its first frame puts it
			// at the starting height of -0.05.
			w.SetActive(true);
			Loop.Run(1);
			Assert.Equal(-0.05f, w.transform.position.y, 4);
			f.RaiseWater();
			Assert.True(fall.activeSelf);
			// After 1.05 s the waterfall shader value is expected at 0.6, before the water itself
			// starts to matter.
			Loop.RunSeconds(1.05f);
			Assert.Equal(0.6f, ssp.floatValue, 0.01f);
			Loop.RunSeconds(2f);
			// Two seconds later the level is halfway from -0.05 to 0.89, about 0.42, the transform
			// follows it, and wave 1 scales its original 4 by floodLerp.
			Assert.Equal(Mathf.Lerp(-0.05f, 0.89f, 0.5f), f.currentLevel, 0.02f);
			Assert.Equal(f.currentLevel, w.transform.position.y, 0.02f);
			Assert.Equal(4f * f.floodLerp, amb.Waves[1].Amplitude, 3);
			Loop.RunSeconds(1.1f);
			// When the flood finishes, wave 0 is back at its full original amplitude of 2.
			Assert.Equal(2f, amb.Waves[0].Amplitude, 3);
		}

		[Fact]
		public void MoonGrowsZoomsInAndTheBalloonGameRunsToGameOverAndReset()
		{
			TDCFPS fps = Rig();
			// The variable is registered before Grow runs, so Grow logs that it found it; after
			// zoom-in the first global variable reads 1.
			Var("HospitalTime_PlayedMoon", 7);
			Loop.Run(1);
			// Back-look is switched on first so the test can see Grow turn it off and the reset
			// turn it back on.
			fps.OnBackOn();
			GameObject jal = new GameObject("Jalmera");
			jal.AddComponent<Rigidbody>().useGravity = false;
			jal.transform.position = new Vector3(0f, 0f, 10f);
			jal.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			GameObject moon = new GameObject("Moon");
			// The moon stays inactive while MoonGame and MoonGrow are added and wired, so both
			// start with their references in place.
			moon.SetActive(false);
			MoonGame g = moon.AddComponent<MoonGame>();
			g.jalmeraMoonAnimator = jal.AddComponent<Animator>();
			g.tumorPrefab = Make<TumorAsteroid>("Tumor").gameObject;
			g.tumorSpawnPoint = new GameObject("Spawn").transform;
			// Gaps of 0.5–1 s between tumors mean more than two have spawned by the second hit.
			g.minGapBetweenTumors = 0.5f; g.maxGapBetweenTumors = 1f;
			g.tvHeavyStatic = Snd("Heavy"); g.tvStatic = Snd("Static");
			g.reverbZone = Make<ReverbZoneController>("Reverb");
			g.cutsceneGameOver = Cut("over"); g.cutsceneMoveRight = Cut("right"); g.cutsceneMoveLeft = Cut("left");
			GameObject b1 = Make<MeshRenderer>("B1").gameObject, b2 = Make<MeshRenderer>("B2").gameObject;
			g.balloons = new List<GameObject> { b1, b2 };
			MoonGrow m = moon.AddComponent<MoonGrow>();
			m.growTimeInSeconds = 2f;
			m.jalmeraPushIntoFrameForce = 30f;
			m.skyStars = new GameObject("Stars").transform; m.skyForeground = new GameObject("Fore").transform;
			m.reverbZone = g.reverbZone;
			m.cutsceneWhenZoomedIn = Cut("zoom");
			m.tvSound = Snd("TV"); m.tvStaticSound = g.tvStatic; m.moogBass = Snd("Bass"); m.moogMelody = Snd("Melody");
			moon.SetActive(true);
			TransformLerp screenLerp = Make<TransformLerp>("Screen");
			screenLerp.move.to = Vector3.up;
			screenLerp.gameObject.AddComponent<MoonScreen>().moon = m;
			Material cm;
			SkyCloudLerp cloud = Rend("Cloud", out cm).gameObject.AddComponent<SkyCloudLerp>();
			cloud.moon = m;
			Loop.Run(1);
			m.Grow();
			Assert.Contains("FOUND: HospitalTime_PlayedMoon", Logs);
			Assert.False(fps.isOnBackLookEnabled);
			// Halfway through the 2 s growth the scale is about 2.5 and the reverb wet mix about
			// 0.75, while the screen lerp has already reached Vector3.up.
			Loop.RunSeconds(1f);
			Assert.Equal(2.5f, moon.transform.localScale.x, 0.05f);
			Assert.Equal(0.75f, g.reverbZone.wetMix, 0.03f);
			Near(Vector3.up, screenLerp.transform.localPosition, 0.05f);
			// After growth the zoom cutscene has run once, the game is playing, the cloud shows
			// with tint alpha equal to its value, and the moon has turned about 170 degrees from
			// identity.
			Loop.RunSeconds(2f);
			Assert.Equal(1, ((CountCut)m.cutsceneWhenZoomedIn).runs);
			Assert.True(jal.activeSelf && g.isPlaying);
			Assert.True(cloud.GetComponent<Renderer>().enabled && cloud.value > 0.4f);
			Assert.Equal(cloud.value, cm.GetColor("_TintColor").a);
			Assert.Equal(1, KickStarter.runtimeVariables.globalVars[0].val);
			Assert.Equal(170f, Quaternion.Angle(Quaternion.identity, moon.transform.rotation), 1f);
			// Holding Mouse X at 1 for 0.5 s sets Direction to 4 and runs the move-right cutscene
			// once.
			Input.SetAxis("Mouse X", 1f);
			Loop.RunSeconds(0.5f);
			Assert.Equal(4f, g.jalmeraMoonAnimator.GetFloat("Direction"), 3);
			Assert.Equal(1, ((CountCut)g.cutsceneMoveRight).runs);
			Input.SetAxis("Mouse X", 0f);
			// The first hit only hides the struck balloon and marks the tumor dying; with one
			// balloon left the game keeps playing.
			g.tumors[0].SendMessage("OnTriggerEnter", b1.AddComponent<BoxCollider>());
			Assert.False(b1.GetComponent<Renderer>().enabled);
			Assert.True(g.isPlaying && g.tumors[0].dying);
			Loop.RunSeconds(2.1f);
			Assert.Equal(0.25f, g.tvHeavyStatic.externalVolumeFactor, 0.01f);
			Assert.True(g.tumors.Count > 2);
			TumorAsteroid t2 = g.tumors[g.tumors.Count - 1];
			// Hitting the last balloon ends the game: tumors are cleared, the game-over cutscene
			// runs once and jal's rigidbody gets gravity.
			t2.SendMessage("OnTriggerEnter", b2.AddComponent<BoxCollider>());
			Assert.False(g.isPlaying);
			Assert.True(t2.dying && g.tumors.Count == 0);
			Assert.Equal(1, ((CountCut)g.cutsceneGameOver).runs);
			Assert.True(jal.GetComponent<Rigidbody>().useGravity);
			// One second after game over the moon is back to scale 1, back-look is on again and
			// the cloud is hidden.
			Loop.RunSeconds(1f);
			Assert.Equal(1f, moon.transform.localScale.x, 3);
			Assert.True(fps.isOnBackLookEnabled);
			Assert.False(cloud.GetComponent<Renderer>().enabled);
		}
	}
}
