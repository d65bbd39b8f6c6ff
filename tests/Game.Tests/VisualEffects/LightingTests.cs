/*
 * Checks how scene lighting states, lightmap blends and the fog components change render settings,
 * lights and materials over time. Each test builds components with Make, advances frames with
 * Loop.Run or game time with Loop.RunSeconds, and then reads RenderSettings, lights and material
 * properties. The shared base class fixes ambient and fog to known values before every test. It
 * also copies each Unity log message into a list, so tests can assert on what the components
 * logged.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using Xunit;

namespace Game.Tests.VisualEffects
{
	// The area's scene helpers: a log recorder, fog reset, materials, renderers and a main camera.
	public abstract class EffectScene : Scene
	{
		/// <summary>
		/// Holds only the message text of each log entry, in arrival order; tests search it with
		/// Assert.Contains.
		/// </summary>
		protected readonly List<string> logs = new List<string>();
		/// <summary>
		/// Kept in a field so Dispose removes the same delegate instance; unsubscribing a fresh
		/// lambda would leave this one attached.
		/// </summary>
		readonly Application.LogCallback hook;

		protected EffectScene()
		{
			hook = (m, s, t) => logs.Add(m);
			Application.logMessageReceived += hook;
			// These baseline values are what later assertions count on as start points, e.g. fog
			// end 100 and fog start 0 reappear as the restored or untouched values.
			RenderSettings.ambientLight = Color.black; RenderSettings.fogColor = Color.black;
			RenderSettings.fogDensity = 0.01f; RenderSettings.fogStartDistance = 0f; RenderSettings.fogEndDistance = 100f;
		}

		/// <summary>
		/// Unhooks before base disposal so log messages from later tests are not appended to this
		/// instance's list.
		/// </summary>
		public override void Dispose() { Application.logMessageReceived -= hook; base.Dispose(); }

		protected static Material Mat(string name) { return new Material(Shader.Find("Lit")) { name = name }; }
		/// <summary>
		/// Assigns the caller's Material instances as shared materials, so the test can read back
		/// exactly what a component writes to them.
		/// </summary>
		protected static T Rend<T>(string name, params Material[] mats) where T : Renderer { T r = Make<T>(name); r.sharedMaterials = mats; return r; }
		/// <summary>
		/// The "MainCamera" tag is what Unity's Camera.main looks up.
		/// </summary>
		protected static Camera MainCam()
		{
			Camera c = Make<Camera>("Main Camera");
			c.tag = "MainCamera";
			return c;
		}
		/// <summary>
		/// Inclusive range check, so b ± tol both pass; default tolerance 0.01.
		/// </summary>
		protected static void Near(float a, float b, float tol = 0.01f) { Assert.InRange(a, b - tol, b + tol); }
		/// <summary>
		/// Compares all four channels, alpha included, each with the same tolerance.
		/// </summary>
		protected static void Near(Color a, Color b, float tol = 0.01f) { Near(a.r, b.r, tol); Near(a.g, b.g, tol); Near(a.b, b.b, tol); Near(a.a, b.a, tol); }
	}

	// Scene lighting states, lightmap blends and the fog components.
	public class LightingTests : EffectScene
	{
		/// <summary>
		/// Every curve is the identity line from (0,0) to (1,1), so the blend follows elapsed time
		/// directly, e.g. half of a 1-second state gives a value halfway from start to target.
		/// </summary>
		static SceneLightingState State(Color target, float length)
		{
			AnimationCurve c = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			return new SceneLightingState { stateLength = length, ambientColorCurve = c, fogColorCurve = c, fogDensityCurve = c, fogLinearEndCurve = c, lightColorCurve = c, diffuseColorCurve = c,
				ambientColorTarget = target, fogColorTarget = target, fogDensityTarget = 0.05f, fogLinearEndTarget = 50f, lightColorTarget = target, diffuseColorTarget = target };
		}

		/// <summary>
		/// The two states are index 0 towards gray and index 1 towards red, each lasting 1 second.
		/// </summary>
		SceneLighting Lighting(Light sun, Renderer[] unique, params Renderer[] lerped)
		{
			SceneLighting s = Make<SceneLighting>();
			s.sceneLight = sun;
			s.uniqueSceneMaterials = unique;
			s.lightmapLerpRenderers = lerped;
			s.skinnedMeshes = new SkinnedMeshRenderer[0];
			s.sceneLightingStates = new[] { State(Color.gray, 1f), State(Color.red, 1f) };
			return s;
		}

		[Fact]
		public void AnimateToState_LightningPausesAndResumes_QuitRestoresStateZero()
		{
			Light sun = Make<Light>("Sun");
			SceneLighting s = Lighting(sun, new Renderer[0]);
			s.inverseStrength = true;
			HOTween.EnableOverwriteManager();
			// One frame lets the component initialise; with no unique materials shouldUseDiffuse
			// stays false, unlike the next test where one material makes it true.
			Loop.Run(1);
			Assert.False(s.shouldUseDiffuse);
			s.AnimateToState(1);
			Assert.Equal(1, s.currentStateID);
			Loop.RunSeconds(0.5f);
			// Ambient starts at baseline black, so half of the 1-second linear blend to red puts r
			// near 0.5.
			Near(RenderSettings.ambientLight.r, 0.5f, 0.03f);
			s.FlashLightning(0.2f);
			// The flash pauses the tween with id "SceneLighting" rather than running alongside it.
			Assert.False(HOTween.IsTweening("SceneLighting"));
			Loop.RunSeconds(0.1f);
			// Red's green channel is 0, so any green here comes from the flash alone.
			Assert.InRange(RenderSettings.ambientLight.g, 0.6f, 0.85f);
			Loop.RunSeconds(0.15f);
			Assert.True(HOTween.IsTweening("SceneLighting"));
			// r is still about 0.5 because the tween was paused during the flash; the remaining
			// 0.5 s finishes it below.
			Near(RenderSettings.ambientLight.r, 0.5f, 0.08f);
			Loop.RunSeconds(0.6f);
			Near(RenderSettings.ambientLight, Color.red);
			Near(RenderSettings.fogColor, Color.red);
			Near(RenderSettings.fogEndDistance, 50f);
			Near(RenderSettings.fogDensity, 0.05f, 0.001f);
			Near(sun.color, Color.red);
			s.LerpSceneLighting(0.25f);
			// The light colour blends from white, the default colour of a new Light, to red at
			// 0.25.
			Near(sun.color, Color.Lerp(Color.white, Color.red, 0.25f));
			sun.shadowStrength = 0.3f;
			// Quitting is expected to put state 0 (gray) back and reset shadow strength to 1,
			// overriding the 0.3 set just above.
			Application.Quit();
			Near(RenderSettings.ambientLight, Color.gray);
			Assert.Equal(1f, sun.shadowStrength);
		}

		[Fact]
		public void StartValuesAreTakenFromTheScene_LerpSafeSkipsInactive()
		{
			Light sun = Make<Light>("Sun");
			sun.color = Color.blue;
			Material m = Mat("Wall");
			m.color = Color.green;
			SceneLighting s = Lighting(sun, new Renderer[] { Rend<MeshRenderer>("Wall", m) });
			Loop.Run(1);
			Assert.True(s.shouldUseDiffuse);
			// With linear fog switched off for state 1, the blend must leave fog end at the
			// baseline 100.
			s.sceneLightingStates[1].fogLinearActive = false;
			// Captures the current scene values as state 1's start: blue from the light and green
			// from the material.
			s.SetSceneLightingStart(1);
			Assert.Equal(Color.blue, s.sceneLightingStates[1].lightColorStart);
			Assert.Equal(Color.green, s.sceneLightingStates[1].diffuseColorCurrent);
			s.LerpSceneLightingSafe(0.5f);
			Near(m.color, Color.Lerp(Color.green, Color.red, 0.5f));
			Near(sun.color, Color.Lerp(Color.blue, Color.red, 0.5f));
			Assert.Equal(100f, RenderSettings.fogEndDistance);
		}

		/// <summary>
		/// With inverseStrength set, shadow strength is expected to be 1 minus the lightmap blend,
		/// e.g. 0.25 gives 0.75 and 1 gives 0.
		/// </summary>
		[Fact]
		public void FadeInRaisesLightmapFromStartValueAndLights_ThenStopsWriting()
		{
			Light sun = Make<Light>("Sun"), inL = Make<Light>("In"), outL = Make<Light>("Out");
			Material m = Mat("Room");
			SceneLighting s = Lighting(sun, new Renderer[0], Rend<MeshRenderer>("Room", m));
			s.inverseStrength = true;
			s.fadeInLight = inL; s.fadeOutLight = outL; s.fadeInLightLevel = 2f;
			inL.intensity = 0f;
			Loop.Run(1);
			Assert.Equal(0.25f, m.GetFloat("_LightMapLerp"));
			Assert.Equal(0.75f, sun.shadowStrength);
			s.SendMessage("FadeIn", 1f);
			Loop.RunSeconds(0.5f);
			// Fading from 0.25 to 1 over 1 s, half time gives 0.25 + 0.75 × 0.5 = 0.625.
			Near(s.lightmapLerp, 0.25f + 0.75f * 0.5f, 0.03f);
			Near(m.GetFloat("_LightMapLerp"), s.lightmapLerp, 0.03f);
			Loop.RunSeconds(0.6f);
			Assert.Equal(1f, s.lightmapLerp);
			Assert.Equal(2f, inL.intensity);
			Assert.False(outL.enabled);
			Assert.Equal(1f, m.GetFloat("_LightMapLerp"));
			Assert.Equal(0f, sun.shadowStrength);
			Assert.Contains("Lerping Fade In: 1", logs);
			Loop.RunSeconds(2.1f);
			// After the fade has finished, an outside write must survive further frames, showing
			// the component no longer writes every frame.
			m.SetFloat("_LightMapLerp", 0.3f);
			Loop.Run(5);
			Assert.Equal(0.3f, m.GetFloat("_LightMapLerp"));
			// A fade-out interrupted after 0.3 s by a fade-in must still end fully faded in.
			s.SendMessage("FadeOut", 1f);
			Loop.RunSeconds(0.3f);
			s.SendMessage("FadeIn", 1f);
			Loop.RunSeconds(1.1f);
			Assert.True(inL.enabled);
			Assert.Equal(1f, s.lightmapLerp);
		}

		[Fact]
		public void FlickerSequence_BlendGoesToTheFarEnd_FadeOutBringsOutLight()
		{
			Material m = Mat("Room");
			SceneLighting s = Lighting(Make<Light>("Sun"), new Renderer[0], Rend<MeshRenderer>("Room", m));
			s.isGlobalDiffuseEnabled = true;
			s.fadeOutLight = Make<Light>("Out"); s.fadeOutLightLevel = 3f; s.fadeOutLight.enabled = false;
			Loop.Run(1);
			s.FlickerOn();
			List<float> seen = new List<float>();
			// Records a value only when it differs from the last recorded one, so a value held
			// over several frames counts once.
			for (int i = 0; i < 12; i++) { Loop.Run(1); if (seen.Count == 0 || seen[seen.Count - 1] != s.lightmapLerp) seen.Add(s.lightmapLerp); }
			Assert.Equal(new[] { 0.7f, 0.5f, 0.8f, 0.6f, 1f }, seen);
			Loop.Run(2);
			Near(m.color, Color.white);
			// Starting from the flicker's end value of 1, the blend is expected to run to the
			// other end, 0.
			s.SendMessage("BlendLightmaps", 1);
			Assert.Contains("Blendin the lightmaps", logs);
			Loop.RunSeconds(1.1f);
			Assert.Equal(0f, s.lightmapLerp);
			s.SendMessage("FadeOut", 1f);
			Loop.RunSeconds(0.4f);
			// 0.4 s into the fade-out the out light must not yet be both enabled and lit.
			Assert.False(s.fadeOutLight.enabled && s.fadeOutLight.intensity > 0f);
			Loop.RunSeconds(0.7f);
			Assert.True(s.fadeOutLight.enabled);
			Near(s.fadeOutLight.intensity, 3f, 0.5f);
			Near(s.lightmapLerp, 0f, 0.05f);
		}

		[Fact]
		public void FogControlMovesNearFarColourAndSky_ZeroTimeIsImmediate()
		{
			Camera cam = MainCam();
			FogControl f = Make<FogControl>();
			f.lerpNear = f.lerpFar = f.lerpColor = f.lerpSky = true;
			f.nearTo = 5f; f.farTo = 50f; f.farTime = 0f; f.colorTo = Color.red; f.skyTo = Color.blue;
			// farTime 0 makes the far distance jump to 50 inside TurnOn, before any frame runs.
			f.TurnOn();
			Assert.Equal(50f, RenderSettings.fogEndDistance);
			Loop.RunSeconds(0.5f);
			// Near starts at baseline 0; the expected 5 × 0.5^0.75 ≈ 2.97 means an eased curve,
			// not a linear one.
			Near(RenderSettings.fogStartDistance, 5f * Mathf.Pow(0.5f, 0.75f), 0.1f);
			Loop.RunSeconds(0.6f);
			Assert.Equal(5f, RenderSettings.fogStartDistance);
			Assert.Equal(Color.red, RenderSettings.fogColor);
			Assert.Equal(Color.blue, cam.backgroundColor);
		}

		[Fact]
		public void NewLerpRemembersNearFar_RestoreGoesBack_TurnOffStops()
		{
			FogControl f = Make<FogControl>();
			f.nearTo = 5f; f.farTo = 50f; f.nearTime = f.farTime = 0.5f;
			// Moves to near 5 and far 50 over 0.5 s while remembering the baseline 0 and 100 for
			// the restore.
			f.NewLerpNearFar();
			Loop.RunSeconds(0.6f);
			Assert.Equal(50f, RenderSettings.fogEndDistance);
			f.RestoreOldNearFar();
			Loop.RunSeconds(0.2f);
			// Stopping midway through the restore must freeze fog end between 50 and 100 instead
			// of letting it finish.
			f.TurnOff();
			float held = RenderSettings.fogEndDistance;
			Assert.InRange(held, 51f, 99f);
			Loop.RunSeconds(0.5f);
			Assert.Equal(held, RenderSettings.fogEndDistance);
			f.RestoreOldNearFar();
			Loop.RunSeconds(0.6f);
			Assert.Equal(100f, RenderSettings.fogEndDistance);
			Assert.Equal(0f, RenderSettings.fogStartDistance);
			f.NewLerpNearFar();
			Loop.RunSeconds(0.6f);
			Assert.Equal(50f, RenderSettings.fogEndDistance);
		}

		[Fact]
		public void AngleModeEasesFogEndToTheLookedAtEnd()
		{
			Camera cam = MainCam();
			FogLerpLook f = Make<FogLerpLook>();
			// From lies along +x and To along +z; a default camera faces +z, so it starts looking
			// at To.
			f.from = new GameObject("From").transform; f.from.position = new Vector3(10f, 0f, 0f);
			f.to = new GameObject("To").transform; f.to.position = new Vector3(0f, 0f, 10f);
			f.fromDistance = 100f; f.toDistance = 20f;
			f.TurnOn();
			Loop.Run(1);
			// In one frame fog end is expected to move 4/60 of the 80-unit gap from 100 toward 20,
			// about 94.67.
			Near(RenderSettings.fogEndDistance, 100f - 80f * 4f / 60f);
			Loop.RunSeconds(3f);
			Near(RenderSettings.fogEndDistance, 20f);
			// Turning 90° about y makes the camera face +x, toward From, so the target becomes
			// 100.
			cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			Loop.RunSeconds(3f);
			Near(RenderSettings.fogEndDistance, 100f);
			FogLerpLook d = Make<FogLerpLook>();
			d.lerpType = FogLerpLook.FogLerpType.DIRECTIONAL; d.onArriveDisable = true; d.tintSkinnedMeshRenderers = new SkinnedMeshRenderer[0];
			d.directional = Make<Light>("Sun"); d.toColor = Color.yellow;
			// This blend starts at the previous To point and ends at a gate near +x, which the
			// camera now faces.
			d.from = f.to; d.to = new GameObject("Gate").transform; d.to.position = new Vector3(10f, 0f, 1f);
			d.TurnOn();
			Loop.RunSeconds(1.2f);
			Assert.False(d.lerping);
			Near(d.directional.color, Color.yellow, 0.03f);
		}

		[Fact]
		public void DistanceModeLightmaps_DirectionalSetValuesTintsAndDisables()
		{
			FogLerpLook f = Make<FogLerpLook>();
			Material m = Mat("Lm"), skin = Mat("Skin");
			f.lerpMode = FogLerpLook.FogLerpMode.DISTANCE; f.lerpType = FogLerpLook.FogLerpType.LIGHTMAPS;
			f.lightMappedRenderers = new MeshRenderer[0]; f.lightMappedMaterials = new[] { m };
			f.from = new GameObject("From").transform;
			f.to = new GameObject("To").transform; f.to.position = new Vector3(8f, 0f, 0f);
			// The walker is 2 of the 8 units from From to To, so the expected lightmap blend is 2
			// / 8 = 0.25.
			f.distanceLerpTransform = new GameObject("Walker").transform; f.distanceLerpTransform.position = new Vector3(2f, 0f, 0f);
			f.TurnOn();
			Loop.RunSeconds(3f);
			Near(m.GetFloat("_LightMapLerp"), 0.25f);
			FogLerpLook d = Make<FogLerpLook>();
			d.lerpType = FogLerpLook.FogLerpType.DIRECTIONAL; d.onArriveDisable = true; d.tintRenderers = true;
			d.directional = Make<Light>("Sun"); d.fromColor = Color.black; d.toColor = Color.yellow; d.toTint = Color.cyan;
			d.tintSkinnedMeshRenderers = new[] { Rend<SkinnedMeshRenderer>("Body", skin) };
			d.lerping = true;
			// Setting the final value directly must apply colour and tint, and onArriveDisable
			// must clear lerping.
			d.SetValues(1f);
			Near(d.directional.color, Color.yellow);
			Assert.Equal(Color.cyan, skin.GetColor("_Color"));
			Assert.False(d.lerping);
			Assert.Contains(logs, l => l.StartsWith("UpdateLightmapTint: "));
		}

		[Fact]
		public void LightningStrikeFlashesFogAndSkyThenLerpingResumes()
		{
			Camera cam = MainCam();
			FogLerpLook f = Make<FogLerpLook>();
			f.lerpType = FogLerpLook.FogLerpType.COLORANDSKY;
			f.fogColorCurrent = f.fromColor = f.toColor = Color.black;
			f.from = f.to = cam.transform;
			f.lerping = true;
			f.FlashLightning(0.4f);
			// A strike suspends the fog lerp until the flash ends.
			Assert.False(f.lerping);
			Loop.RunSeconds(0.2f);
			Near(RenderSettings.fogColor, f.lightningColor, 0.02f);
			// The sky follows the fog colour exactly during the flash.
			Assert.Equal(RenderSettings.fogColor, cam.backgroundColor);
			Loop.RunSeconds(0.25f);
			Assert.True(f.lerping);
			Near(RenderSettings.fogColor, Color.black, 0.02f);
			Assert.Contains("Done with Lightning", logs);
			f.FlashLightning(0.4f);
			// Turning off during a strike must kill the "LightningStrike" tween.
			f.TurnOff();
			Assert.False(HOTween.IsTweening("LightningStrike"));
		}

		[Fact]
		public void FogEndFollowsTheTarget_ThenEasesToTheOffDistance()
		{
			SetFogToDistance s = Make<SetFogToDistance>();
			s.target = new GameObject("Boat").transform; s.target.position = new Vector3(0f, 0f, 30f);
			s.TurnOnDistance();
			Loop.Run(1);
			// The target sits 30 units from the origin, and fog end is checked to three decimal
			// places.
			Assert.Equal(30f, RenderSettings.fogEndDistance, 3);
			s.TurnOffDistance();
			Loop.RunSeconds(0.5f);
			// Halfway through the ease, 45 lies midway between the followed 30 and the final 60.
			Near(RenderSettings.fogEndDistance, 45f, 0.6f);
			Loop.RunSeconds(0.6f);
			Near(RenderSettings.fogEndDistance, 60f, 0.6f);
		}
	}
}
