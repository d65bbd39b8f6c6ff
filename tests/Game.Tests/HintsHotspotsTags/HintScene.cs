/*
 * Collects every log message into Logs through Application.logMessageReceived and resets static
 * input and hint flags and AC settings in the constructor. It also offers builders for cameras,
 * the engine object, colliders, textures and clips, plus comparers with tolerances. Build adds a
 * component to an inactive object, runs the setter and then activates the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests.HintsHotspotsTags
{
	// Base of the hint, hotspot and tag tests: the scene, its log lines, a main camera at the origin looking down +z and AC's engine object.
	public abstract class HintScene : Scene
	{
		/// <summary>
		/// OnLog fills this list, and tests search it with Contains.
		/// </summary>
		protected readonly List<string> Logs = new List<string>();

		protected HintScene()
		{
			// Dispose unsubscribes this handler so that a finished test's handler stops appending
			// to its list.
			Application.logMessageReceived += OnLog;
			AC.SettingsManager s = AC.KickStarter.settingsManager;
			s.forceAspectRatio = false;
			s.hotspotLayer = "Default";
			// A raycast length of 100 easily reaches the hotspots these tests place 5 units ahead.
			s.hotspotRaycastLength = 100f;
			GameInput.shouldUseMouseKeyboardInput = true;
			GameInput.shouldUseGamepadInput = false;
			// These static flags outlive a test instance, so they are reset here.
			Hints.isHinting = false;
		}

		void OnLog(string text, string trace, LogType type) { Logs.Add(text); }

		public override void Dispose() { Application.logMessageReceived -= OnLog; base.Dispose(); }

		protected static Camera Cam()
		{
			GameObject go = new GameObject("Main Camera") { tag = "MainCamera" };
			return go.AddComponent<Camera>();
		}

		protected static GameObject Engine()
		{
			GameObject go = new GameObject("GameEngine") { tag = "GameEngine" };
			go.AddComponent<AC.PlayerCursor>();
			go.AddComponent<AC.PlayerInput>();
			go.AddComponent<AC.PlayerInteraction>();
			return go;
		}

		// Adds T to an inactive object, lets the caller set its fields as a scene file would, then wakes it.
		protected static T Build<T>(string name, Action<T> set, Transform parent = null) where T : Component
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			// On an inactive object Unity holds back Awake and OnEnable of added components until
			// activation, which lets set run first.
			go.SetActive(false);
			T t = go.AddComponent<T>();
			set(t);
			go.SetActive(true);
			return t;
		}

		protected static GameObject Box(string name, Vector3 pos, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.position = pos;
			// The BoxCollider gives raycasts from the camera something to hit.
			go.AddComponent<BoxCollider>();
			return go;
		}

		protected static Texture2D Tex(string name) { return new Texture2D(4, 4) { name = name }; }

		/// <summary>
		/// The tolerance is the straight-line distance, 0.001 by default.
		/// </summary>
		protected static void Near(Vector3 e, Vector3 a, float tol = 1e-3f) { Xunit.Assert.True(Vector3.Distance(e, a) < tol, "expected " + e + " got " + a); }

		/// <summary>
		/// This sums the absolute differences of all four channels, so an error of 0.0005 in two
		/// channels already fails.
		/// </summary>
		protected static void Near(Color e, Color a) { Xunit.Assert.True(Mathf.Abs(e.r - a.r) + Mathf.Abs(e.g - a.g) + Mathf.Abs(e.b - a.b) + Mathf.Abs(e.a - a.a) < 1e-3f, "expected " + e + " got " + a); }

		protected static AnimationClip Clip(string name, float length)
		{
			AnimationClip c = new AnimationClip { name = name, legacy = true };
			// The clip's only curve moves localPosition.x from 0 to 1 over length seconds.
			c.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 0f, length, 1f));
			return c;
		}
	}
}
