using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests.Area09
{
	// Area 09 base: builders for the arcade platformer's objects, as its scene joins them.
	public abstract class Area09Scene : Scene
	{
		protected readonly List<GameEvent> Raised = new List<GameEvent>();
		protected readonly List<string> Errors = new List<string>();

		protected Area09Scene() { Application.logMessageReceived += OnLog; }

		void OnLog(string text, string trace, LogType type) { if (type == LogType.Error || type == LogType.Exception) Errors.Add(text); }

		public override void Dispose() { Application.logMessageReceived -= OnLog; base.Dispose(); }

		protected void Listen<T>() where T : GameEvent { Events.instance.AddListener<T>(Record); }

		void Record<T>(T e) where T : GameEvent { Raised.Add(e); }

		protected List<T> Got<T>() where T : GameEvent { return Raised.FindAll(e => e is T).ConvertAll(e => (T)e); }

		protected static GameObject Off(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(false);
			return go;
		}

		protected static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		protected static ManagedSound Sound(string name, int clips = 3)
		{
			if (Camera.main == null) new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
			GameObject go = Off(name);
			go.AddComponent<AudioSource>();
			ManagedSound ms = go.AddComponent<ManagedSound>();
			ms.audioClipNames = new List<string>();
			for (int i = 0; i < clips; i++) ms.audioClipNames.Add(name + i);
			ms.movementClipNames = new List<string>();
			ms.watchList = new List<ManagedSound>();
			ms.collideTriggerObjects = new List<GameObject>();
			ms.moveToLocations = new Transform[0];
			ms.playOnAwake = false;
			go.SetActive(true);
			return ms;
		}

		protected static BoxCollider2D Box(string name, Vector2 center, Vector2 size, bool trigger = false)
		{
			GameObject go = new GameObject(name);
			go.transform.position = center;
			BoxCollider2D b = go.AddComponent<BoxCollider2D>();
			b.size = size;
			b.isTrigger = trigger;
			return b;
		}

		// The platform camera "ArcadeCamera": orthographic, half-height 360, following nothing yet.
		protected static CameraController2D ArcadeCamera(float x = 0f, float y = 360f)
		{
			GameObject go = Off("ArcadeCamera");
			go.transform.position = new Vector3(x, y, -10f);
			Camera c = go.AddComponent<Camera>();
			c.orthographic = true;
			c.orthographicSize = 360f;
			CameraController2D cc = go.AddComponent<CameraController2D>();
			cc.offsetPosition = new Vector3(0f, 260f, -10f);
			go.SetActive(true);
			return cc;
		}

		// The knight as the level holds it: view child with the two looks and the projectile points, a 100x200 collider.
		protected Knight MakeKnight(string name = "Hero", float x = 0f, float y = 100f)
		{
			if (AC.KickStarter.mainCamera == null) new GameObject("AC Camera").AddComponent<AC.MainCamera>();
			GameObject go = Off(name);
			go.transform.position = new Vector3(x, y, 0f);
			GameObject view = Child(go, "View");
			foreach (string n in new[] { "Naked View", "Armor View" })
			{
				GameObject v = Child(view, n);
				v.AddComponent<SpriteRenderer>();
				v.AddComponent<Animator>();
			}
			Child(view, "Standing Projectile Point", 60f, 40f);
			Child(view, "Crouching Projectile Point", 60f, -20f);
			Child(view, "Attack Animation").AddComponent<AttackListener>();
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(100f, 200f);
			CharacterController2D cc = go.AddComponent<CharacterController2D>();
			cc.platformMask = 1;
			go.AddComponent<KnightInput>();
			PlatformShooterController psc = go.AddComponent<PlatformShooterController>();
			psc.canCrouch = true;
			go.AddComponent<PlayerLadderController2D>();
			go.AddComponent<KnightViewController>();
			KnightAudioController audio = go.AddComponent<KnightAudioController>();
			audio.footstepSound = Sound("Footsteps", 4);
			audio.jumpSound = Sound("Jump", 2);
			audio.jumpFlyingSound = Sound("Flying", 1);
			audio.damageSound = Sound("Damage", 3);
			audio.throwSound = Sound("Throw", 1);
			Knight k = go.AddComponent<Knight>();
			k.startHitPoints = 3;
			go.SetActive(true);
			return k;
		}

		protected static BoxCollider2D Floor(float top = 0f, float width = 100000f)
		{
			return Box("Floor", new Vector2(0f, top - 50f), new Vector2(width, 100f));
		}

		protected static ArcadeCameraManager Arcade(CameraController2D cc, out Camera cabinet, out GameObject cabinetObj)
		{
			GameObject go = Off("ArcadeCameraManager");
			ArcadeCameraManager m = go.AddComponent<ArcadeCameraManager>();
			cabinet = new GameObject("CabinetCamera").AddComponent<Camera>();
			cabinetObj = new GameObject("Cabinet");
			m.cabinetCamera = cabinet;
			m.platformCamera = cc.GetComponent<Camera>();
			m.cabinetObjects = new[] { cabinetObj };
			go.SetActive(true);
			return m;
		}

		protected static LevelManager Level(Component hero, CameraController2D cc, GameObject tim = null, GameObject dragon = null)
		{
			GameObject go = Off("LevelManager");
			LevelManager lm = go.AddComponent<LevelManager>();
			lm.hero = hero.gameObject;
			lm.platformerCamera = cc.GetComponent<Camera>();
			lm.tim = tim ?? Off("Tim");
			lm.bossDragon = dragon ?? new GameObject("Dragon");
			lm.continueScreen = new GameObject("Continue");
			lm.soundManager = Sound("Music", 1);
			go.SetActive(true);
			return lm;
		}

		protected static Projectile Lance()
		{
			GameObject go = Off("Lance");
			go.AddComponent<BoxCollider2D>().size = new Vector2(40f, 10f);
			LanceProjectile l = go.AddComponent<LanceProjectile>();
			l.speed = 600f;
			l.timeToLive = 2f;
			l.collisionMask = 1;
			return l;
		}

		// An object whose first child is its animated sprite view, as enemies and projectiles are built.
		protected static GameObject Viewed(string name, float x = 0f, float y = 0f)
		{
			GameObject go = Off(name);
			go.transform.position = new Vector3(x, y, 0f);
			GameObject v = Child(go, "View");
			v.AddComponent<SpriteRenderer>();
			v.AddComponent<Animator>();
			return go;
		}

		protected static T Proj<T>(string name) where T : Projectile
		{
			GameObject go = Viewed(name);
			go.AddComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
			T p = go.AddComponent<T>();
			p.speed = 300f;
			p.timeToLive = 3f;
			p.collisionMask = ~0;
			return p;
		}

		protected static Enemy Foe(float x = 0f, float y = 50f)
		{
			GameObject go = Viewed("Enemy", x, y);
			go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 100f);
			Enemy e = go.AddComponent<Enemy>();
			go.SetActive(true);
			return e;
		}

		protected static Animator Anim(Knight k) { return k.viewController.animator; }

		protected static void Press(KeyCode key, int frames = 1)
		{
			Input.SetKey(key, true);
			Loop.Run(frames);
			Input.SetKey(key, false);
		}
	}
}
