/*
 * Shared test base for the Adrift story. The constructor adds a main camera and records each
 * AdriftPoemFinishedEvent into Finished, and Dispose removes that listener before the base
 * cleanup. Spot caches hotspots by name, so each name gives one object. Director builds the scene
 * manager around those hotspots, with every Cutscene field replaced by a one-step Mark list. Step,
 * List and Run build and play director actions. Director must run before a test reads Mgr or
 * counts cutscene runs.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

namespace Game.Tests.AdriftUnderwater
{
	// A cutscene step that only counts its runs, so a test can see which cutscene the director started.
	public class Mark : Action
	{
		public int runs;
		public override float Run() { runs++; return 0f; }
	}

	// The Adrift stage: main camera, hotspots, VOs, cutscenes and the director, wired as the scene would.
	public abstract class StoryScene : RigScene
	{
		protected AdriftSceneManager Mgr;
		/// <summary>
		/// Cache behind Spot. Director copies its values into the manager's hotspot list, so
		/// hotspots made after Director are not in that list.
		/// </summary>
		protected readonly Dictionary<string, Hotspot> Spots = new Dictionary<string, Hotspot>();
		protected readonly List<AdriftPoems> Finished = new List<AdriftPoems>();

		protected StoryScene()
		{
			GameObject cam = new GameObject("MainCamera") { tag = "MainCamera" };
			cam.AddComponent<Camera>();
			cam.AddComponent<MainCamera>();
			Events.instance.AddListener<AdriftPoemFinishedEvent>(OnFinished);
		}

		void OnFinished(AdriftPoemFinishedEvent e) { Finished.Add(e.poem); }

		/// <summary>
		/// The listener lives on the shared Events instance, so it is removed before the test
		/// object goes away.
		/// </summary>
		public override void Dispose() { Events.instance.RemoveListener<AdriftPoemFinishedEvent>(OnFinished); base.Dispose(); }

		protected Hotspot Spot(string name)
		{
			Hotspot h;
			// The first call for a name creates the hotspot. Later calls, including Director's
			// field filling, return the same one.
			if (!Spots.TryGetValue(name, out h)) Spots[name] = h = Make<Hotspot>(name);
			return h;
		}

		protected bool On(string name) { return Spot(name).IsOn(); }

		/// <summary>
		/// Only valid for cutscenes built by Director, whose first action is a Mark. For any other
		/// cutscene the cast throws.
		/// </summary>
		protected static int Runs(Cutscene c) { return ((Mark)c.actions[0]).runs; }

		protected static AdriftHotspot Cfg(Hotspot h, params Hotspot[] on) { return new AdriftHotspot { hotspot = h, activeHotspotsOnEnter = on }; }

		// The director with its VOs and every cutscene; config lists what each hotspot switches on.
		protected AdriftSceneManager Director(params AdriftHotspot[] config)
		{
			GameObject go = new GameObject("AdriftSceneManager");
			// The manager stays inactive while its fields are filled, so it starts up with its
			// VOs, cutscenes and hotspots already in place.
			go.SetActive(false);
			AdriftSceneManager m = go.AddComponent<AdriftSceneManager>();
			m.ryanVO = Sound("Ryan", "ryan0");
			m.argumentVO = Sound("Fight", "fight0");
			m.jesusPart1VO = Sound("Jesus1", "j1_0", "j1_1", "j1_2", "j1_3", "j1_4", "j1_5", "j1_6");
			m.jesusPart2VO = Sound("Jesus2", "j2_0", "j2_1", "j2_2", "j2_3", "j2_4");
			// Reflection over public fields: each Cutscene field gets its own Mark cutscene, and
			// each Hotspot field gets the hotspot named after it. For example, a field
			// hotspotUnderwater maps to Spot("hotspotUnderwater").
			foreach (System.Reflection.FieldInfo f in typeof(AdriftSceneManager).GetFields())
			{
				if (f.FieldType == typeof(Cutscene)) f.SetValue(m, List(ScriptableObject.CreateInstance<Mark>()));
				else if (f.FieldType == typeof(Hotspot)) f.SetValue(m, Spot(f.Name));
			}
			m.boysRoomHotspots = new Hotspot[0];
			m.hotspotConfig = config;
			m.hotspots = new List<Hotspot>(Spots.Values);
			m.bottleGroups = new BottleGroup[0];
			go.SetActive(true);
			// Fog is turned off after activation so a test can see EnterHotspot switch it on.
			RenderSettings.fog = false;
			Mgr = m;
			return m;
		}

		protected SYSAZAAdriftSceneManager Step(SYSAZAAdriftSceneManager.MessageToSend msg, Hotspot h = null, AdriftPoems poem = AdriftPoems.None, bool wait = false)
		{
			SYSAZAAdriftSceneManager a = ScriptableObject.CreateInstance<SYSAZAAdriftSceneManager>();
			a.messageToSend = msg;
			a.hotspot = h;
			a.poemToRead = poem;
			a.waitForPoem = wait;
			return a;
		}

		protected static Cutscene List(params Action[] steps)
		{
			Cutscene c = Make<Cutscene>();
			c.actions.AddRange(steps);
			return c;
		}

		protected static void Run(params Action[] steps)
		{
			List(steps).Interact();
			// Two frames let the cutscene run its actions before the caller checks results.
			Loop.Run(2);
		}
	}
}
