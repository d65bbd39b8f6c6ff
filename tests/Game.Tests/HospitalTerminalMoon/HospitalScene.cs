using System.Collections.Generic;
using AC;
using UnityEngine;

namespace Game.Tests.HospitalTerminalMoon
{
	// A cutscene that counts how often it was started.
	public class CountCut : Cutscene
	{
		public int runs;
		public override void Interact() { runs++; base.Interact(); }
	}

	// Base of the hospital, terminal and moon tests: log capture, the AC engine object and small builders.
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

		// The AC engine, the player, the main camera with AC's MainCamera and the first-person rig that Launch turns.
		protected TDCFPS Rig()
		{
			PlayerInput input = Engine();
			input.gameObject.AddComponent<PlayerCursor>();
			Camera.main.gameObject.AddComponent<MainCamera>();
			Make<Player>("Player").tag = "Player";
			return FirstPersonRig();
		}

		// The flood water (inactive) with its ambient waves, its volume below the surface and its waterfall, as the
		// terminal room has them.
		protected static FloodWater Flood(float fadeTime, float delay, float raiseTime)
		{
			GameObject fall = new GameObject("Waterfall"), w = new GameObject("Flood");
			fall.SetActive(false);
			w.SetActive(false);
			BoxCollider volume = w.AddComponent<BoxCollider>();
			volume.isTrigger = true;
			volume.center = new Vector3(0f, -1f, 0f);
			volume.size = new Vector3(20f, 2f, 20f);
			w.AddComponent<IxdaRen.DynamicWaterSystem.FluidVolume>();
			fall.AddComponent<SetShaderProperty>().propertyName = "_Alpha";
			fall.AddComponent<WaterfallFadeIn>().waterfallFadeTime = fadeTime;
			w.AddComponent<IxdaRen.DynamicWaterSystem.DynamicWaterSolverAdvancedAmbient>();
			FloodWater f = w.AddComponent<FloodWater>();
			f.waterFall = fall;
			f.raiseDelayTime = delay;
			f.waterRaiseTime = raiseTime;
			f.waterRaiseCurve = AnimationCurve.Linear(0, 0, 1, 1);
			return f;
		}

		protected static TransformLerp Lerp(string name, bool move, bool rotate, bool scale)
		{
			TransformLerp l = Make<TransformLerp>(name);
			if (move) l.move.to = new Vector3(1f, 1f, 0f);
			if (rotate) l.rotate.to = new Vector3(90f, 0f, 0f);
			if (scale) l.scale.to = new Vector3(0f, 1f, 1f);
			return l;
		}

		// A ManagedSound with one clip, as authored in a scene (not playing on awake).
		protected static ManagedSound Snd(string name)
		{
			GameObject g = new GameObject(name);
			g.SetActive(false);
			ManagedSound s = g.AddComponent<ManagedSound>();
			s.playOnAwake = false;
			s.audioClipNames.Add(name);
			g.SetActive(true);
			return s;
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
