using System.Collections.Generic;
using AC;
using IxdaRen.DynamicWaterSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests.Area07
{
	public class PendingTests : HospitalScene
	{
		[Fact]
		public void J13_NightTransitionLerpsMaterialsSoundAndColourThenCycles()
		{
			Camera cam = Make<Camera>("Cam");
			cam.tag = "MainCamera";
			AmplifyColorEffect fx = cam.gameObject.AddComponent<AmplifyColorEffect>();
			Material m;
			Rend("Wall", out m);
			m.SetFloat("_LightMapLerp", 0f);
			GameObject host = new GameObject("Cycle");
			host.SetActive(false);
			HospitalHallwayDayNightCycle c = host.AddComponent<HospitalHallwayDayNightCycle>();
			c.sounds = Make<DayNightSoundscapeSounds>("Sounds");
			c.sounds.enabled = false;
			host.SetActive(true);
			Assert.Equal(1f, c.sounds.dayNightValue);
			c.Night();
			Loop.Run(1);
			Assert.Contains("Transition: False", Logs);
			Assert.Contains("Lerping to: 1", Logs);
			Loop.RunSeconds(1.5f);
			Assert.Equal(0.5f, c.time, 0.02f);
			Assert.Equal(c.time, m.GetFloat("_LightMapLerp"));
			Assert.Equal(1f - c.time, c.sounds.dayNightValue);
			Assert.Equal(c.time, fx.BlendAmount);
			Loop.RunSeconds(2f);
			Assert.False(c.dayTime);
			Assert.Equal(Color.black, cam.backgroundColor);
			c.Cycle();
			Loop.RunSeconds(3.5f);
			Assert.Equal(0f, c.time);
			Loop.RunSeconds(4.5f);
			Assert.Equal(2, Logs.FindAll(l => l == "Lerping to: 1").Count);
			Assert.True(c.isCycling && c.time > 0.2f);
		}

		[Fact]
		public void J15_PhoneScreenAndLampFadeInThenGlowUntilLampTurnsOff()
		{
			iPhoneManager p = Make<iPhoneManager>("Phone");
			MeshRenderer r = p.gameObject.AddComponent<MeshRenderer>();
			Material screen = new Material(Shader.Find("S"));
			r.sharedMaterials = new[] { new Material(Shader.Find("Body")), screen };
			Material lamp;
			p.lampRenderer = (MeshRenderer)Rend("Lamp", out lamp);
			Loop.Run(1);
			Assert.Equal(Color.black, screen.GetColor("_Light1Color"));
			p.TurnOn();
			Loop.RunSeconds(0.25f);
			Assert.Equal(0.5f, screen.GetColor("_Light1Color").r, 0.05f);
			Loop.RunSeconds(1.3f);
			Assert.Equal(Color.white, screen.GetColor("_Light1Color"));
			Assert.True(Holoville.HOTween.HOTween.IsTweening("IPhoneGlow"));
			Assert.True(lamp.GetColor("_TintColor").r < 1f);
			p.PlayMessage();
			Assert.Contains("PlayMessage Sound", Logs);
			Loop.RunSeconds(0.6f);
			Assert.False(Holoville.HOTween.HOTween.IsTweening("IPhoneGlow"));
			Assert.Equal(Color.clear, lamp.GetColor("_TintColor"));
			Assert.Contains("Turned off iPhone Lamp", Logs);
		}

		[Fact]
		public void J6_FloodFadesWaterfallThenRaisesWaterAndWaves()
		{
			GameObject fall = new GameObject("Waterfall");
			fall.SetActive(false);
			SetShaderProperty ssp = fall.AddComponent<SetShaderProperty>();
			ssp.propertyName = "_Alpha";
			fall.AddComponent<WaterfallFadeIn>().waterfallFadeTime = 1f;
			GameObject w = new GameObject("Flood");
			w.SetActive(false);
			DynamicWaterSolverAdvancedAmbient amb = w.AddComponent<DynamicWaterSolverAdvancedAmbient>();
			amb.Waves = new[] { new Wave { Amplitude = 2f }, new Wave { Amplitude = 4f } };
			FloodWater f = w.AddComponent<FloodWater>();
			f.waterFall = fall;
			f.raiseDelayTime = 1f;
			f.waterRaiseTime = 2f;
			f.waterRaiseCurve = AnimationCurve.Linear(0, 0, 1, 1);
			w.SetActive(true);
			Loop.Run(1);
			Assert.Equal(-0.05f, w.transform.position.y, 4);
			f.RaiseWater();
			Assert.True(fall.activeSelf);
			Loop.RunSeconds(1.05f);
			Assert.Equal(0.6f, ssp.floatValue, 0.01f);
			Loop.RunSeconds(2f);
			Assert.Equal(Mathf.Lerp(-0.05f, 0.89f, 0.5f), f.currentLevel, 0.02f);
			Assert.Equal(f.currentLevel, w.transform.position.y, 0.02f);
			Assert.Equal(4f * f.floodLerp, amb.Waves[1].Amplitude, 3);
			Loop.RunSeconds(1.1f);
			Assert.Equal(2f, amb.Waves[0].Amplitude, 3);
		}

		[Fact]
		public void J7_TumorPopsBalloonAndLastBalloonEndsGame()
		{
			Engine();
			GameObject jal = new GameObject("Jalmera");
			jal.AddComponent<Rigidbody>().useGravity = false;
			MoonGame g = Make<MoonGame>("Moon");
			g.jalmeraMoonAnimator = jal.AddComponent<Animator>();
			g.tvHeavyStatic = Make<ManagedSound>("Heavy");
			g.tvStatic = Make<ManagedSound>("Static");
			g.reverbZone = Make<ReverbZoneController>("Reverb");
			g.cutsceneGameOver = Cut("over");
			GameObject b1 = Make<MeshRenderer>("B1").gameObject, b2 = Make<MeshRenderer>("B2").gameObject;
			g.balloons = new List<GameObject> { b1, b2 };
			g.isPlaying = true;
			TumorAsteroid t = Make<TumorAsteroid>("Tumor");
			t.moonGame = g; t.growRate = 1f; t.shrinkRate = -2f; t.force = 1f; t.jalmeraMoonAnimator = g.jalmeraMoonAnimator;
			t.transform.position = new Vector3(0f, 0f, 10f);
			Loop.Run(30);
			Assert.True(t.transform.localScale.x > 1.4f);
			Assert.True(t.GetComponent<Rigidbody>().velocity.z < 0f);
			t.SendMessage("OnTriggerEnter", b1.AddComponent<BoxCollider>());
			Assert.False(b1.GetComponent<Renderer>().enabled);
			Assert.True(g.isPlaying);
			Loop.RunSeconds(1f);
			Assert.True(t == null);
			TumorAsteroid t2 = Make<TumorAsteroid>("Tumor2");
			t2.moonGame = g;
			t2.SendMessage("OnTriggerEnter", b2.AddComponent<BoxCollider>());
			Assert.False(g.isPlaying);
			Assert.Equal(1, ((CountCut)g.cutsceneGameOver).runs);
			Assert.True(jal.GetComponent<Rigidbody>().useGravity);
		}
	}
}
