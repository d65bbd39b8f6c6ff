/*
 * Tests that derive from this class share its builders. Most builders create an object inactive
 * with Off, attach and configure its components, and only then activate it, so component start-up
 * code sees the configured fields. Knight, LevelManager and camera builders call Sound and Viewed
 * to assemble their parts. Listen registers Record for an event type, Raised keeps every recorded
 * event in arrival order, and Got filters it by type. Say raises events through the same
 * Events.instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests.ArcadePlatformer
{
	// Base of the arcade platformer tests: builders for the arcade platformer's objects as its scene joins them, and a record of raised events.
	public abstract class ArcadeScene : Scene
	{
		/// <summary>
		/// Holds events of every type registered with Listen, in the order they were raised;
		/// nothing here clears it.
		/// </summary>
		protected readonly List<GameEvent> Raised = new List<GameEvent>();

		protected void Listen<T>() where T : GameEvent { Events.instance.AddListener<T>(Record); }

		void Record<T>(T e) where T : GameEvent { Raised.Add(e); }

		/// <summary>
		/// Keeps Raised's order, so Got&lt;T&gt;()[0] is the first T raised after Listen&lt;T&gt;
		/// was called.
		/// </summary>
		protected List<T> Got<T>() where T : GameEvent { return Raised.FindAll(e => e is T).ConvertAll(e => (T)e); }

		protected static void Say(GameEvent e) { Events.instance.Raise(e); }

		/// <summary>
		/// Narrative events are always raised at the origin.
		/// </summary>
		protected static void Say(NarrativeEvents n) { Events.instance.Raise(new NarrativeEvent(n, Vector3.zero)); }

		/// <summary>
		/// Components added to the returned object don't wake until the caller activates it.
		/// </summary>
		protected static GameObject Off(string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		/// <summary>
		/// Positions are local to the parent with z fixed at 0; worldPositionStays is false, so the
		/// parent's transform applies.
		/// </summary>
		protected static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		protected static ManagedSound Sound(string name, int clips = 3)
		{
			// Creates a camera tagged "MainCamera" only when none exists, since Camera.main finds
			// the camera by that tag.
			if (Camera.main == null) new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject go = Off(name);
			go.AddComponent<AudioSource>();
			ManagedSound ms = go.AddComponent<ManagedSound>();
			ms.audioClipNames = new List<string>();
			// Clip names are the object name plus an index: Sound("Footsteps", 4) gives Footsteps0
			// to Footsteps3, which is why tests can expect "Footsteps2" or "Jump0".
			for (int i = 0; i < clips; i++) ms.audioClipNames.Add(name + i);
			ms.movementClipNames = new List<string>();
			// The lists are set to empty ones before activation, so the component never starts
			// with them null.
			ms.watchList = new List<ManagedSound>();
			ms.collideTriggerObjects = new List<GameObject>();
			ms.moveToLocations = new Transform[0];
			ms.playOnAwake = false;
			go.SetActive(true);
			return ms;
		}

		protected static BoxCollider2D Box(string name, float x, float y, float w, float h, bool trigger = false)
		{
			GameObject go = new GameObject(name);
			go.transform.position = new Vector3(x, y, 0f);
			BoxCollider2D b = go.AddComponent<BoxCollider2D>();
			b.size = new Vector2(w, h);
			b.isTrigger = trigger;
			return b;
		}

		/// <summary>
		/// Centred at y -50 with height 100, so the top surface is y 0; width 6000 spans x -3000 to
		/// 3000.
		/// </summary>
		protected static BoxCollider2D Floor(float width = 6000f) { return Box("Floor", 0f, -50f, width, 100f); }

		// The platform camera "ArcadeCamera": orthographic, centred at (0, 360), so the view spans x ±640, y 0..720.
		protected static CameraController2D ArcadeCamera()
		{
			GameObject go = Off("ArcadeCamera");
			go.transform.position = new Vector3(0f, 360f, -10f);
			Camera c = go.AddComponent<Camera>();
			c.orthographic = true;
			c.orthographicSize = 360f;
			CameraController2D cc = go.AddComponent<CameraController2D>();
			cc.offsetPosition = new Vector3(0f, 260f, -10f);
			go.SetActive(true);
			return cc;
		}

		protected static ArcadeCameraManager Arcade(CameraController2D cc)
		{
			GameObject go = Off("ArcadeCameraManager");
			ArcadeCameraManager m = go.AddComponent<ArcadeCameraManager>();
			// The cabinet camera and cabinet object are bare objects with no further setup.
			m.cabinetCamera = new GameObject("CabinetCamera").AddComponent<Camera>();
			m.cabinetObjects = new[] { new GameObject("Cabinet") };
			m.platformCamera = cc.GetComponent<Camera>();
			go.SetActive(true);
			return m;
		}

		// The knight as the level holds it: view child with the two looks and the projectile points, a 100x200 collider.
		protected static Knight MakeKnight(string name = "Hero", float x = 0f, float y = 100f)
		{
			// Adds an AC MainCamera only when KickStarter has none, so repeated knights share one.
			if (AC.KickStarter.mainCamera == null) new GameObject("AC Camera").AddComponent<AC.MainCamera>();
			GameObject go = Viewed(name, x, y);
			// Index 0 is the "View" child that Viewed creates.
			GameObject view = go.transform.GetChild(0).gameObject;
			foreach (string n in new[] { "Naked View", "Armor View" })
			{
				GameObject v = Child(view, n);
				v.AddComponent<SpriteRenderer>();
				v.AddComponent<Animator>();
			}
			// Projectile points sit 60 ahead of the view, at y 40 standing and y -20 crouching.
			Child(view, "Standing Projectile Point", 60f, 40f);
			Child(view, "Crouching Projectile Point", 60f, -20f);
			Child(view, "Attack Animation").AddComponent<AttackListener>();
			go.AddComponent<BoxCollider2D>().size = new Vector2(100f, 200f);
			// Mask 1 selects only layer 0, where Box and Floor objects stay by default, so they
			// count as platforms.
			go.AddComponent<CharacterController2D>().platformMask = 1;
			go.AddComponent<KnightInput>();
			go.AddComponent<PlatformShooterController>().canCrouch = true;
			go.AddComponent<PlayerLadderController2D>();
			go.AddComponent<KnightViewController>();
			KnightAudioController a = go.AddComponent<KnightAudioController>();
			a.footstepSound = Sound("Footsteps", 4);
			a.jumpSound = Sound("Jump");
			a.jumpFlyingSound = Sound("Flying");
			a.damageSound = Sound("Damage");
			a.throwSound = Sound("Throw");
			Knight k = go.AddComponent<Knight>();
			// Three hit points; several tests expect 2 after one unarmoured hit.
			k.startHitPoints = 3;
			go.SetActive(true);
			return k;
		}

		protected static LevelManager Level(Component hero, CameraController2D cc, GameObject tim = null, GameObject dragon = null)
		{
			GameObject go = Off("LevelManager");
			LevelManager lm = go.AddComponent<LevelManager>();
			lm.hero = hero.gameObject;
			lm.platformerCamera = cc.GetComponent<Camera>();
			// Without arguments, Tim is an inactive empty object and the dragon is an active one.
			lm.tim = tim ?? Off("Tim");
			lm.bossDragon = dragon ?? new GameObject("Dragon");
			lm.continueScreen = new GameObject("Continue");
			lm.soundManager = Sound("Music", 1);
			go.SetActive(true);
			return lm;
		}

		// An object whose first child is its animated sprite view, as enemies and projectiles are built (left inactive).
		protected static GameObject Viewed(string name, float x = 0f, float y = 0f)
		{
			GameObject go = Off(name);
			go.transform.position = new Vector3(x, y, 0f);
			GameObject v = Child(go, "View");
			v.AddComponent<SpriteRenderer>();
			v.AddComponent<Animator>();
			return go;
		}

		/// <summary>
		/// Built inactive through Viewed, so it serves as a prefab for Spawn or is activated by the
		/// test; mask ~0 lets it collide with every layer.
		/// </summary>
		protected static T Proj<T>(string name, float speed = 300f) where T : Projectile
		{
			GameObject go = Viewed(name);
			go.AddComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
			T p = go.AddComponent<T>();
			p.speed = speed;
			p.timeToLive = 2f;
			p.collisionMask = ~0;
			return p;
		}

		protected static T Foe<T>(string name, float x = 0f, float y = 50f) where T : Enemy
		{
			GameObject go = Viewed(name, x, y);
			go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 100f);
			// Returns the enemy while its object is still inactive; callers set fields and then
			// call SetActive(true).
			return go.AddComponent<T>();
		}

		protected static Animator Anim(Knight k) { return k.viewController.animator; }

		/// <summary>
		/// The key is down for exactly one loop step; the release is only seen by the next
		/// Loop.Run.
		/// </summary>
		protected static void Press(KeyCode key)
		{
			Input.SetKey(key, true);
			Loop.Run(1);
			Input.SetKey(key, false);
		}
	}
}
