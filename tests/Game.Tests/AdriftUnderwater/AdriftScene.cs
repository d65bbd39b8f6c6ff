/*
 * Collects the text of each log message raised during a test, without its type, and supplies
 * helpers for key presses, near-equality checks, managed sounds and test materials.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests.AdriftUnderwater
{
	// Base of the Adrift tests: the scene plus the log lines written during the test.
	public abstract class AdriftScene : Scene
	{
		protected readonly List<string> Logs = new List<string>();

		protected AdriftScene() { Application.logMessageReceived += OnLog; }

		void OnLog(string text, string trace, LogType type) { Logs.Add(text); }

		public override void Dispose() { Application.logMessageReceived -= OnLog; base.Dispose(); }

		/// <summary>
		/// The key is released without a further frame, so callers advance the loop themselves.
		/// </summary>
		protected static void Press(KeyCode k) { Input.SetKey(k, true); Loop.Run(1); Input.SetKey(k, false); }

		protected static void Near(Vector3 e, Vector3 a) { Xunit.Assert.True(Vector3.Distance(e, a) < 1e-3f, "expected " + e + " got " + a); }

		/// <summary>
		/// Colours compare only r, g and b, and alpha is ignored.
		/// </summary>
		protected static void Near(Color e, Color a) { Near(new Vector3(e.r, e.g, e.b), new Vector3(a.r, a.g, a.b)); }

		protected static ManagedSound Sound(string name, params string[] clips)
		{
			if (Camera.main == null) new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject go = new GameObject(name);
			// Inactive while components are added, so ManagedSound wakes with its clip names and
			// playOnAwake already set.
			go.SetActive(false);
			go.AddComponent<AudioSource>();
			ManagedSound ms = go.AddComponent<ManagedSound>();
			ms.audioClipNames = new List<string>(clips);
			ms.playOnAwake = false;
			go.SetActive(true);
			return ms;
		}

		protected static string Clip(ManagedSound s) { return s.source.clip == null ? null : s.source.clip.name; }

		protected static Material Mat(Renderer r) { r.sharedMaterial = new Material(Shader.Find("Test")); return r.sharedMaterial; }
	}
}
