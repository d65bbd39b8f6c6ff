/*
 * Builds the terminal room's storm rig and checks two timed sequences. In the storm, wind,
 * lightning and rain rise along linear curves and a rain cone appears. A close strike then flashes
 * the lighting, and the fog closes as the foghorn comes in. In the stethoscope game the characters
 * idle through random poses, and memory sounds are weighted by how far the neck–leg value sits
 * from each sound's slot. On exit, bloom, exposure and music return to their earlier levels. Storm
 * is shared with the terminal scene tests, so its values fix what those tests expect too.
 */
using System.Linq;
using AC;
using SYSAZA.Menu;
using UnityEngine;
using Xunit;

namespace Game.Tests.HospitalTerminalMoon
{
	public class StormStethoscopeTests : HospitalScene
	{
		// The storm's sound controller with its four source holders, the scene lighting and the storm manager of the terminal room.
		internal static StormManager Storm()
		{
			// Three rain, two lightning, one wind and one foghorn holder are made, each with its
			// own AudioSource and low-pass filter; GameObject.Find returns the parent made on the
			// first pass, so holders of one kind share a parent.
			foreach (string n in new[] { "StormRain", "StormLightning", "StormWind", "StormFoghorn" })
				for (int i = 0, c = n == "StormRain" ? 3 : n == "StormLightning" ? 2 : 1; i < c; i++)
				{
					GameObject h = new GameObject(n + i);
					h.transform.SetParent((GameObject.Find(n) ?? new GameObject(n)).transform, false);
					h.AddComponent<AudioSource>().playOnAwake = false;
					h.AddComponent<AudioLowPassFilter>();
				}
			// The controller is added to an inactive object so its clip name lists are set before
			// Unity runs its Awake.
			GameObject g = new GameObject("StormSound");
			g.SetActive(false);
			StormSoundController s = g.AddComponent<StormSoundController>();
			s.rainClipNames = new[] { "r1", "r2", "r3" }; s.lightningClipNames = new[] { "far" }; s.closeLightningClipNames = new[] { "near" };
			g.SetActive(true);
			SceneLighting l = Make<SceneLighting>("SceneLighting");
			l.sceneLight = Make<Light>("Sun");
			l.initOnStart = false;
			// One linear 0-to-1 curve drives every lighting and sound channel, so each value
			// equals its transition progress, e.g. 0.5 halfway through.
			AnimationCurve c1 = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			// Six one-second states; the terminal tests reach state ID 5, so at least six are
			// needed.
			l.sceneLightingStates = Enumerable.Range(0, 6).Select(i => new SceneLightingState { stateLength = 1f, ambientColorCurve = c1, fogColorCurve = c1, fogDensityCurve = c1,
				fogLinearEndCurve = c1, lightColorCurve = c1, diffuseColorCurve = c1, ambientColorTarget = Color.gray, fogColorTarget = Color.gray, fogLinearEndTarget = 50f }).ToArray();
			StormManager m = Make<StormManager>("Storm");
			m.stormSound = s;
			m.sceneLighting = l;
			m.stormWindSoundCurve = m.stormRainSoundCurve = m.stormLightningSoundCurve = m.lightningFoghornCurve = c1;
			m.rainCone = new GameObject("RainCone");
			m.rainCone.SetActive(false);
			Material mat;
			m.rainConeRends = new[] { Rend("Cone", out mat) };
			return m;
		}

		[Fact]
		public void StormRisesWithRainConeThenCloseLightningAndFoghornClosesFog()
		{
			Make<Camera>("Camera").tag = "MainCamera";
			RenderSettings.fog = false;
			StormManager m = Storm();
			// With a 2 s sound length, 1 s in puts wind and lightning at 0.5, and the cone's
			// _RainAlpha must follow rain intensity.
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
			// StartCloseLightning sets its flag at once; within 3.3 s a lightning holder must
			// carry the clip named "near".
			m.StartCloseLightning();
			Assert.True(s.closeLightning);
			Loop.RunSeconds(3.3f);
			Assert.Contains(GameObject.Find("StormLightning").GetComponentsInChildren<AudioSource>(), a => a.clip != null && a.clip.name == "near");
			m.CloseLightning();
			Loop.RunSeconds(0.1f);
			Assert.True(RenderSettings.ambientLight.r > 0.3f, "a close strike flashes the scene lighting");
			// With the driver at 1 and the fog end at 0.13, 7.5 s in the distance has halved to
			// 0.065 and foghorn closeness is 0.5, so the transition lasts about 15 s; after 15.1 s
			// it is finished, with fog end and wind both at 0.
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

		/// <summary>
		/// Joins the animator's integer values for the named parameters with spaces, e.g. Laying 1,
		/// Pet 0, Licking 0 gives "1 0 0".
		/// </summary>
		static string Pose(Animator a, params string[] p) { return string.Join(" ", p.Select(n => a.GetInteger(n))); }

		[Fact]
		public void StethoscopeIdlesThenSweepsMemoriesAndExitsOnSecondPress()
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
			// Setup must pick exactly one idle pose, mirror it on the dog, and move to a different
			// pose within 9 s.
			s.SetupInteraction();
			string first = Pose(s.jalmeraAnim, "Laying", "Pet", "Licking");
			Assert.Contains(first, new[] { "1 0 0", "0 1 0", "0 0 1" });
			Assert.Equal(first, Pose(s.dogAnim, "Laying", "Leaning", "Licking"));
			Loop.RunSeconds(9f);
			Assert.NotEqual(first, Pose(s.jalmeraAnim, "Laying", "Pet", "Licking"));

			// Entering locks icon visibility, hides the enter hotspot and clears the dog's pose.
			s.EnterStethoscope();
			Assert.True(input.isIconVisibilityLocked);
			Assert.False(s.hotspotEnterStethoscope.IsOn());
			Assert.Equal("0 0 0", Pose(s.dogAnim, "Laying", "Leaning", "Licking"));
			// After 2.6 s NeckLeg rests at 0.5, the slot of memory sound 2 of five (slots 1/6 to
			// 5/6), so sound 2 is at full volume and sound 1, one slot away, is silent; the exit
			// hotspot is still off here and comes on after the cursor moves.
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

			// Holding CursorHorizontal for 1 s drives NeckLeg to 5/6 + 0.02; sound 4 is 0.02 from
			// its slot, so its volume is (1 − 0.02·6)^1.5 = 0.88^1.5 ≈ 0.83.
			Input.SetAxis("CursorHorizontal", 1f);
			Loop.RunSeconds(1f);
			Input.SetAxis("CursorHorizontal", 0f);
			Loop.Run(2);
			Assert.Equal(5f / 6f + 0.02f, s.stethoscopeAnim.GetFloat("NeckLeg"), 4);
			Assert.Equal(Mathf.Pow(1f - 0.02f * 6f, 1.5f), s.memorySounds[4].externalVolumeFactor, 3);
			Assert.True(s.hotspotExitStethoscope.IsOn());
			Assert.False(s.hotspotExitStethoscopeMobile.IsOn());
			// Pressing E exits: the hotspots swap back and icons unlock, and 2.1 s later bloom,
			// exposure and music are back to their levels before entry, with memory sound 4
			// stopped.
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
			// Idling resumes after exit, so a non-zero pose appears again.
			Loop.RunSeconds(3f);
			Assert.NotEqual("0 0 0", Pose(s.jalmeraAnim, "Laying", "Pet", "Licking"));
		}
	}
}
