/*
 * Builds a Dehydration level for the tests from plain components: the camera rig and player, one
 * Hotspot with a DehydrationHotspot config for each name in SpotNames, the director's sounds and
 * poem cutscenes, and a log list fed from Application.logMessageReceived. Director wires these
 * together and returns the started director. Spot and Config give tests a hotspot or its config by
 * name, and OnSpots reports which hotspots are on, in SpotNames order. Most objects are made
 * through Inactive so their fields are set before each component starts.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

namespace Game.Tests.DehydrationCathedral
{
	// A Dehydration level as the scene holds it: camera rig, player, hotspots, poem cutscenes and the director; logs are kept.
	public abstract class DehydrationScene : Scene
	{
		/// <summary>
		/// OnSpots lists hotspots in this order, and the tests compare against arrays written in
		/// it.
		/// </summary>
		public static readonly string[] SpotNames = { "HotspotChairInteract", "HotspotColorsThatHealViz", "HotspotOceanViz", "HotspotOceanVizAway",
			"HotspotWindow", "HotspotWindowInteract", "HotspotPhone", "HotspotPhoneViz", "HotspotPhoneInteract", "HotspotInFrontOfChair",
			"HotspotTray", "HotspotJuice1", "HotspotJuice2", "HotspotCrib", "HotspotOutsideDoor", "HotspotMonitor", "HotspotBathroomDoor" };
		/// <summary>
		/// Every logged message, kept for tests that check the director's logs.
		/// </summary>
		protected readonly List<string> Logs = new List<string>();
		protected readonly Dictionary<string, Hotspot> Spot = new Dictionary<string, Hotspot>();
		protected readonly Dictionary<string, DehydrationHotspot> Config = new Dictionary<string, DehydrationHotspot>();
		protected Player player;
		protected TDCFPS fps;
		protected Camera mainCam;

		/// <summary>
		/// Subscribed per test instance and removed in Dispose, so messages from later tests do not
		/// land in this list.
		/// </summary>
		protected DehydrationScene() { Application.logMessageReceived += OnLog; }
		public override void Dispose() { Application.logMessageReceived -= OnLog; base.Dispose(); }
		void OnLog(string m, string s, LogType t) { Logs.Add(m); }

		/// <summary>
		/// The object is inactive while the component is added and set, so set runs before the
		/// component's Awake and OnEnable, and activation then starts it with those values. A
		/// parent is attached with the child's local values kept.
		/// </summary>
		protected static T Inactive<T>(string name, System.Action<T> set, Transform parent = null) where T : Component
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			set(c);
			go.SetActive(true);
			return c;
		}

		// Main camera, input, the first-person rig (TDCFPS + MouseLook, camera tagged FirstPersonCamera) and the player.
		protected void MakeRig(Vector3 at)
		{
			mainCam = Make<Camera>("MainCamera");
			mainCam.tag = "MainCamera";
			mainCam.gameObject.AddComponent<MainCamera>();
			Make<PlayerInput>("Input").gameObject.AddComponent<PlayerInteraction>();
			GameObject p = new GameObject("Player");
			p.tag = "Player";
			p.transform.position = at;
			p.AddComponent<Rigidbody>().useGravity = false;
			p.AddComponent<CapsuleCollider>();
			player = p.AddComponent<Player>();
			GameObject rig = new GameObject("FPS");
			// The rig stays inactive until its camera child and TDCFPS are in place, so they all
			// start together.
			rig.SetActive(false);
			rig.transform.position = at;
			rig.AddComponent<MouseLook>();
			GameObject cam = new GameObject("FPCam");
			cam.tag = "FirstPersonCamera";
			cam.transform.SetParent(rig.transform, false);
			cam.transform.localPosition = new Vector3(0, 0.625f, 0);
			cam.AddComponent<Camera>();
			cam.AddComponent<FirstPersonCamera>();
			cam.AddComponent<MouseLook>();
			cam.AddComponent<HeadBob>();
			fps = rig.AddComponent<TDCFPS>();
			rig.SetActive(true);
			// The main camera sits at the first-person camera's position, 0.625 above the start
			// point.
			mainCam.transform.position = cam.transform.position;
			GuideDehydration g = p.AddComponent<GuideDehydration>();
			// GuideDehydration starts disabled; the GotoOutside action turns it on.
			g.enabled = false;
		}

		/// <summary>
		/// Each sound's clips are named after it plus an index, so RyanVO with 11 clips gives
		/// RyanVO0 to RyanVO10, the names the tests check.
		/// </summary>
		protected static ManagedSound Sound(string name, int clips)
		{
			return Inactive<ManagedSound>(name, s =>
			{
				s.gameObject.AddComponent<AudioSource>();
				s.playOnAwake = false;
				s.audioClipNames = new List<string>();
				for (int i = 0; i < clips; i++) s.audioClipNames.Add(name + i);
			});
		}

		/// <summary>
		/// Builds one director action; by default it reads Hungry, has no hotspot, does not wait
		/// and fades over 1 s.
		/// </summary>
		protected static SYSAZADehydrationSceneManager Act(SYSAZADehydrationSceneManager.MessageToSend m, Poems poem = Poems.Hungry, Hotspot h = null, bool wait = false)
		{
			SYSAZADehydrationSceneManager a = ScriptableObject.CreateInstance<SYSAZADehydrationSceneManager>();
			a.messageToSend = m;
			a.poemToRead = poem;
			a.hotspot = h;
			a.waitForPoem = wait;
			a.fadeTime = 1f;
			return a;
		}

		/// <summary>
		/// A cutscene that runs the given actions in order.
		/// </summary>
		protected static Cutscene List(string name, params AC.Action[] actions)
		{
			Cutscene c = Make<Cutscene>(name);
			c.actions = new List<AC.Action>(actions);
			return c;
		}

		// A poem cutscene: reads its poem and waits for it, as the level's poem cutscenes do.
		protected static Cutscene PoemScene(Poems p)
		{
			return List(p + "Cutscene", Act(SYSAZADehydrationSceneManager.MessageToSend.ReadPoem, p, null, true));
		}

		/// <summary>
		/// Sets the hotspots that a config turns on when entered, looked up by name.
		/// </summary>
		protected static void Turn(string[] names, Dictionary<string, Hotspot> spot, DehydrationHotspot d)
		{
			d.activeHotspotsOnEnter = System.Array.ConvertAll(names, n => spot[n]);
		}

		// The director with every hotspot; the chair shows the colours, window, phone spots; the rest return to the chair.
		protected DehydrationSceneManager Director(System.Action<DehydrationSceneManager> set = null)
		{
			// The rig is made only if missing, so a test that called MakeRig first keeps its own.
			if (player == null) MakeRig(Vector3.zero);
			foreach (string n in SpotNames)
			{
				Hotspot h = Make<Hotspot>(n);
				Spot[n] = h;
				Config[n] = new DehydrationHotspot { hotspot = h };
			}
			// The chair turns on the colours viz, the window and the phone spots; every other
			// hotspot turns the chair back on.
			foreach (string n in SpotNames)
				Turn(n == "HotspotChairInteract" ? new[] { "HotspotColorsThatHealViz", "HotspotWindow", "HotspotWindowInteract", "HotspotPhoneViz", "HotspotPhoneInteract" }
					: new[] { "HotspotChairInteract" }, Spot, Config[n]);
			return Inactive<DehydrationSceneManager>("Director", d =>
			{
				d.hotspots = new List<Hotspot>(Spot.Values);
				d.hotspotConfig = new List<DehydrationHotspot>(Config.Values).ToArray();
				d.ryanVO = Sound("RyanVO", 11);
				d.jalmeraCry = Sound("JalmeraCry", 4);
				d.jalmeraBreath = Sound("JalmeraBreath", 1);
				d.jalmeraLaugh = Sound("JalmeraLaugh", 1);
				d.outsideRainSound = Sound("Rain", 1);
				d.colorsThatHealCutscene = PoemScene(Poems.ColorsThatHeal);
				d.oceanCutscene = PoemScene(Poems.TheOceanMaybe);
				d.wontStopCutscene = PoemScene(Poems.WontStop);
				d.hungryCutscene = PoemScene(Poems.Hungry);
				d.iKnowYoureThirstyCutscene = PoemScene(Poems.Shh);
				d.endSceneCutscene = PoemScene(Poems.BoxDropIDontCatchIt);
				// set runs last, so a test can replace any of the defaults above before the
				// director starts.
				if (set != null) set(d);
			});
		}

		// A straight track through the given points (the path's children are its control points).
		protected static BezierPath Track(params Vector3[] points)
		{
			BezierPath b = Make<BezierPath>("Track");
			// The children are made first and placed afterwards, the i-th child taking the i-th
			// point.
			foreach (Vector3 p in points) new GameObject("P").transform.SetParent(b.transform, false);
			for (int i = 0; i < points.Length; i++) b.transform.GetChild(i).position = points[i];
			return b;
		}

		/// <summary>
		/// Whether each named hotspot is on, in the order given.
		/// </summary>
		protected bool[] On(params string[] names) { return System.Array.ConvertAll(names, n => Spot[n].IsOn()); }

		protected string[] OnSpots()
		{
			List<string> r = new List<string>();
			foreach (string n in SpotNames) if (Spot[n].IsOn()) r.Add(n);
			return r.ToArray();
		}
	}
}
