using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests.ParkPondRace
{
	// Base of the park, pond and race tests: the scene, the log lines written during the test, and helpers to build objects as a scene would.
	public abstract class ParkScene : Scene
	{
		protected readonly List<string> Logs = new List<string>();

		protected ParkScene() { Application.logMessageReceived += OnLog; }

		void OnLog(string text, string trace, LogType type) { Logs.Add(type + ": " + text); }

		public override void Dispose() { Application.logMessageReceived -= OnLog; base.Dispose(); }

		protected bool Logged(string part) { return Logs.Exists(l => l.Contains(part)); }

		// An inactive object: its components' fields can be set before Awake, which runs on Activate.
		protected static GameObject Off(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		protected static T Add<T>(string name, Transform parent = null) where T : Component { return Make<T>(name, parent); }

		// The race HUD with every texture, the timer, two result columns, a side-effects column and the star.
		protected static RaceTrackGUI Hud()
		{
			GameObject hud = Off("HUD");
			RaceTrackGUI gui = hud.AddComponent<RaceTrackGUI>();
			GUITexture Tex(string n, Transform p) { GUITexture t = Add<GUITexture>(n, p); t.enabled = true; return t; }
			gui.lap1 = Tex("Lap1", hud.transform); gui.lap2 = Tex("Lap2", hud.transform); gui.lap3 = Tex("Lap3", hud.transform);
			gui.labelLap = Tex("LabelLap", hud.transform); gui.label1st = Tex("Label1st", hud.transform); gui.labelTime = Tex("LabelTime", hud.transform);
			gui.wrongWay = Tex("WrongWay", hud.transform);
			gui.wrongWay.gameObject.AddComponent<RaceTrackGUITexture>();
			gui.raceTrackTimer = Add<GUIText>("Timer", hud.transform).gameObject.AddComponent<RaceTrackTimer>();
			gui.resultColumns = new RaceTrackResultsColumn[2];
			for (int i = 0; i < 2; i++)
			{
				RaceTrackResultsColumn col = gui.resultColumns[i] = Add<RaceTrackResultsColumn>("Col" + i, hud.transform);
				col.textures = new[] { Tex("Place" + i, col.transform) };
				col.texts = new[] { Add<GUIText>("PlaceText" + i, col.transform) };
			}
			RaceTrackSideEffectsColumn fx = Add<RaceTrackSideEffectsColumn>("Fx", hud.transform);
			fx.textures = new[] { Tex("Effect", fx.transform) };
			gui.sideEffectsColumns = new[] { fx };
			gui.star = Add<RaceTrackStar>("Star", hud.transform);
			gui.star.flag = Tex("Flag", gui.star.transform);
			gui.star.results = new[] { Tex("StarResult", gui.star.transform) };
			hud.SetActive(true);
			return gui;
		}

		protected static Camera MainCamera(Vector3 pos)
		{
			Camera cam = Make<Camera>("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = pos;
			return cam;
		}
	}
}
