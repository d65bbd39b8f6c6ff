using System.Collections.Generic;
using AC;
using UnityEngine;

namespace Game.Tests.Area07
{
	// A cutscene that counts how often it was started.
	public class CountCut : Cutscene
	{
		public int runs;
		public override void Interact() { runs++; base.Interact(); }
	}

	// Area 07 base: log capture, the AC engine object and small builders.
	public abstract class HospitalScene : Scene
	{
		protected readonly List<string> Logs = new List<string>();

		protected HospitalScene() { Application.logMessageReceived += OnLog; }

		void OnLog(string text, string trace, LogType type) { Logs.Add(text); }

		public override void Dispose() { Application.logMessageReceived -= OnLog; base.Dispose(); }

		protected PlayerInteraction Interaction;

		protected PlayerInput Engine()
		{
			GameObject go = new GameObject("GameEngine") { tag = "GameEngine" };
			Interaction = go.AddComponent<PlayerInteraction>();
			Make<Camera>("Camera").tag = "MainCamera";
			return go.AddComponent<PlayerInput>();
		}

		static int hotCount;

		// A hotspot with a collider in front of the camera, on its own spot.
		protected static Hotspot Hot(string name)
		{
			Hotspot h = Make<Hotspot>(name);
			h.gameObject.AddComponent<BoxCollider>();
			h.transform.position = new Vector3(2f * (hotCount++ % 5) - 4f, 0f, 10f);
			return h;
		}

		// Points the mouse at a hotspot, as the player would.
		protected static void Aim(Hotspot h) { Input.SetMousePosition(Camera.main.WorldToScreenPoint(h.transform.position)); }

		protected static CountCut Cut(string name = "cut") { return Make<CountCut>(name); }

		protected static GVar Var(string label, int id)
		{
			GVar v = new GVar { id = id, label = label };
			KickStarter.runtimeVariables.globalVars.Add(v);
			return v;
		}

		protected static Renderer Rend(string name, out Material m)
		{
			MeshRenderer r = Make<MeshRenderer>(name);
			m = new Material(Shader.Find("Test"));
			r.sharedMaterial = m;
			return r;
		}

		protected static void Near(Vector3 e, Vector3 a, float eps = 1e-3f) { Xunit.Assert.True(Vector3.Distance(e, a) < eps, "expected " + e + " got " + a); }
	}
}
