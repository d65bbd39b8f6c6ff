using System.Linq;
using AC;
using SYSAZA.Menu;
using UnityEngine;
using Xunit;

namespace Game.Tests.Area07
{
	public class StormStethoscopeTests : HospitalScene
	{
		static GameObject Holder(string name, int children)
		{
			GameObject h = new GameObject(name);
			for (int i = 0; i < children; i++)
			{
				GameObject c = new GameObject(name + i);
				c.transform.SetParent(h.transform, false);
				c.AddComponent<AudioSource>().playOnAwake = false;
				c.AddComponent<AudioLowPassFilter>();
			}
			return h;
		}

		// A storm's sound controller with its four source holders, as the terminal scene has it.
		internal static StormSoundController StormSound()
		{
			Holder("StormRain", 3); Holder("StormLightning", 2); Holder("StormWind", 1); Holder("StormFoghorn", 1);
			GameObject g = new GameObject("StormSound");
			g.SetActive(false);
			StormSoundController s = g.AddComponent<StormSoundController>();
			s.rainClipNames = new[] { "r1", "r2", "r3" };
			s.lightningClipNames = new[] { "far" };
			s.closeLightningClipNames = new[] { "near" };
			s.windClipName = "wind"; s.foghornClipName = "horn";
			g.SetActive(true);
			return s;
		}

		internal static SceneLighting Lighting()
		{
			SceneLighting l = Make<SceneLighting>("SceneLighting");
			l.sceneLight = Make<Light>("Sun");
			l.initOnStart = false;
			AnimationCurve c = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			l.sceneLightingStates = Enumerable.Range(0, 6).Select(i => new SceneLightingState { stateLength = 1f, ambientColorCurve = c, fogColorCurve = c, fogDensityCurve = c,
				fogLinearEndCurve = c, lightColorCurve = c, diffuseColorCurve = c, ambientColorTarget = Color.gray, fogColorTarget = Color.gray, lightColorTarget = Color.gray,
				diffuseColorTarget = Color.gray, fogLinearEndTarget = 50f }).ToArray();
			return l;
		}

		internal static StormManager Storm()
		{
			StormManager m = Make<StormManager>("Storm");
			m.stormSound = StormSound();
			m.sceneLighting = Lighting();
			m.stormWindSoundCurve = m.stormRainSoundCurve = m.stormLightningSoundCurve = m.lightningFoghornCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			m.rainCone = new GameObject("RainCone");
			m.rainCone.SetActive(false);
			Material mat;
			m.rainConeRends = new[] { Rend("Cone", out mat) };
			return m;
		}

		[Fact]
		public void J5_StormRisesWithRainConeThenCloseLightningAndFoghornClosesFog()
		{
			Make<Camera>("Camera").tag = "MainCamera";
			RenderSettings.fog = false;
			StormManager m = Storm();
			m.stormSoundTimeLength = 2f;
			Loop.Run(1);
			Assert.True(RenderSettings.fog);
			m.StartStorm();
			Loop.RunSeconds(1f);
			StormSoundController s = m.stormSound;
			Assert.Equal(0.5f, s.windIntensity, 0.02f);
			Assert.Equal(0.5f, s.lightningIntensity, 0.02f);
			Assert.True(m.rainCone.activeSelf);
			Assert.Equal(s.rainIntensity, m.rainConeRends[0].sharedMaterial.GetColor("_RainAlpha").a, 3);
			Loop.RunSeconds(1.1f);
			Assert.Equal(1f, s.rainIntensity, 3);
			m.StartCloseLightning();
			Assert.True(s.closeLightning);
			Loop.RunSeconds(3.3f);
			Assert.Contains(GameObject.Find("StormLightning").GetComponentsInChildren<AudioSource>(), a => a.clip != null && a.clip.name == "near");
			m.CloseLightning();
			Loop.RunSeconds(0.1f);
			Assert.True(RenderSettings.ambientLight.r > 0.3f, "a close strike flashes the scene lighting");
			m.foghornDriverValue = 1f;
			RenderSettings.fogEndDistance = 0.13f;
			Loop.RunSeconds(7.5f);
			Assert.Equal(0.065f, RenderSettings.fogEndDistance, 0.01f);
			Assert.Equal(0.5f, s.foghornCloseness, 0.02f);
			Assert.False(m.hasFinishedFoghornTransition);
			Loop.RunSeconds(7.6f);
			Assert.True(m.hasFinishedFoghornTransition);
			Assert.Equal(0f, RenderSettings.fogEndDistance);
			Assert.Equal(0f, s.windIntensity);
		}

		ManagedSound Snd(string name)
		{
			ManagedSound s = Make<ManagedSound>(name);
			s.playOnAwake = false;
			s.audioClipNames.Add(name);
			return s;
		}

		static string Pose(Animator a, params string[] p) { return string.Join(" ", p.Select(n => a.GetInteger(n))); }

		[Fact]
		public void J8_StethoscopeIdlesThenSweepsMemoriesAndExitsOnSecondPress()
		{
			PlayerInput input = Engine();
			Make<GameSettings>();
			StethoscopeGameController s = Make<StethoscopeGameController>();
			s.jalmeraAnim = Make<Animator>("Man"); s.dogAnim = Make<Animator>("Dog"); s.stethoscopeAnim = Make<Animator>("Scope");
			s.hotspotEnterStethoscope = Hot("Enter"); s.hotspotExitStethoscope = Hot("Exit"); s.hotspotExitStethoscopeMobile = Hot("ExitM");
			s.hotspotExitStethoscope.TurnOff(); s.hotspotExitStethoscopeMobile.TurnOff();
			s.dogPanting = Snd("pant"); s.dogLicking = Snd("lick"); s.dogSnuggle = Snd("snug"); s.jalmeraBreath = Snd("breath"); s.jalmeraLaugh = Snd("laugh");
			s.lullabyMemoryMusic = Snd("lullaby"); s.radioMusic = Snd("radio"); s.stethoscopeMoveSound = Snd("move"); s.dogBodySound = Snd("body");
			s.memorySounds = Enumerable.Range(0, 5).Select(i => Snd("memory" + i)).ToArray();
			s.stethoscopeBottomTransform = s.stethoscopeAnim.transform;
			Material shared;
			s.stethoscopeObject = Rend("ScopeMesh", out shared).gameObject;
			s.bloom = Make<FastBloom>();
			s.bloom.intensity = 0.5f; s.bloom.threshhold = 0.8f;
			Loop.Run(1);
			s.SetupInteraction();
			string first = Pose(s.jalmeraAnim, "Laying", "Pet", "Licking");
			Assert.Contains(first, new[] { "1 0 0", "0 1 0", "0 0 1" });
			Assert.Equal(first, Pose(s.dogAnim, "Laying", "Leaning", "Licking"));
			Loop.RunSeconds(9f);
			Assert.NotEqual(first, Pose(s.jalmeraAnim, "Laying", "Pet", "Licking"));

			s.EnterStethoscope();
			Assert.True(input.isIconVisibilityLocked);
			Assert.False(s.hotspotEnterStethoscope.IsOn());
			Assert.Equal("0 0 0", Pose(s.dogAnim, "Laying", "Leaning", "Licking"));
			Loop.RunSeconds(2.6f);
			Assert.Equal(1f, s.lullabyMemoryMusic.externalVolumeFactor);
			Assert.Equal(0.5f, s.radioMusic.externalVolumeFactor);
			Assert.Equal(0.5f, s.stethoscopeAnim.GetFloat("NeckLeg"));
			Assert.Equal(1f, s.memorySounds[2].externalVolumeFactor, 3);
			Assert.Equal(0f, s.memorySounds[1].externalVolumeFactor, 3);
			Material m = s.stethoscopeObject.GetComponent<Renderer>().material;
			Assert.Equal(2f, m.GetFloat("_Exposure"), 3);
			Assert.Equal(2.5f, s.bloom.intensity, 3);
			Assert.False(s.hotspotExitStethoscope.IsOn());

			Input.SetAxis("CursorHorizontal", 1f);
			Loop.RunSeconds(1f);
			Input.SetAxis("CursorHorizontal", 0f);
			Loop.Run(2);
			Assert.Equal(5f / 6f + 0.02f, s.stethoscopeAnim.GetFloat("NeckLeg"), 4);
			Assert.Equal(Mathf.Pow(1f - 0.02f * 6f, 1.5f), s.memorySounds[4].externalVolumeFactor, 3);
			Assert.True(s.hotspotExitStethoscope.IsOn());
			Assert.False(s.hotspotExitStethoscopeMobile.IsOn());
			Input.SetKey(KeyCode.E, true);
			Loop.Run(1);
			Input.SetKey(KeyCode.E, false);
			Assert.False(s.hotspotExitStethoscope.IsOn());
			Assert.True(s.hotspotEnterStethoscope.IsOn());
			Assert.False(input.isIconVisibilityLocked);
			Loop.RunSeconds(2.1f);
			Assert.Equal(0.5f, s.bloom.intensity, 3);
			Assert.Equal(1f, m.GetFloat("_Exposure"), 3);
			Assert.Equal(0.4f, s.lullabyMemoryMusic.externalVolumeFactor, 3);
			Assert.Equal(1f, s.radioMusic.externalVolumeFactor, 3);
			Assert.False(s.memorySounds[4].source.isPlaying);
		}
	}
}
