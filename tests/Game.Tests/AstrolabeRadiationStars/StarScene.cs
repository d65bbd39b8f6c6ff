/*
 * Shared base for the astrolabe, radiation and star tests. It holds a log capture and static
 * builders for the objects the tests need. The constructor subscribes to Unity's log event and
 * Dispose unsubscribes before the scene itself is disposed, so each test sees only its own
 * messages in Logs. The builders create objects inactive and fill in fields before activating
 * them, so components wake with their references already set.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

namespace Game.Tests.AstrolabeRadiationStars
{
	// Base of the astrolabe, radiation and star tests: the scene, its log lines and builders for the objects the scenes join.
	public abstract class StarScene : Scene
	{
		protected readonly List<string> Logs = new List<string>();

		protected StarScene() { Application.logMessageReceived += OnLog; }

		/// <summary>
		/// Only the message text is kept; tests search it with Contains or StartsWith.
		/// </summary>
		void OnLog(string text, string trace, LogType type) { Logs.Add(text); }

		public override void Dispose() { Application.logMessageReceived -= OnLog; base.Dispose(); }

		// An inactive object: its components wake on activation, after their fields are set.
		protected static GameObject Off(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		protected static Camera MainCamera() { return new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>(); }

		/// <summary>
		/// The shader is found by the same name, so tests can recognise a material by its shader's
		/// name.
		/// </summary>
		protected static Material Mat(string name = "m") { return new Material(Shader.Find(name)); }

		protected static Transform Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat();
			return go.transform;
		}

		/// <summary>
		/// E is held for exactly one frame, so the code under test sees one key press.
		/// </summary>
		protected static void Press()
		{
			Input.SetKey(KeyCode.E, true);
			Loop.Run(1);
			Input.SetKey(KeyCode.E, false);
		}

		// A looping managed sound with one clip.
		protected static ManagedSound Sound(string name, GameObject go = null)
		{
			// A main camera is created first if none exists.
			if (Camera.main == null) MainCamera();
			if (go == null) go = Off(name);
			// The object is deactivated even when the caller passes one in, so ManagedSound wakes
			// only after its clip list is set.
			go.SetActive(false);
			go.AddComponent<AudioSource>().loop = true;
			ManagedSound s = go.AddComponent<ManagedSound>();
			s.playOnAwake = false;
			s.looped = true;
			s.audioClipNames = new List<string> { name };
			s.movementClipNames = new List<string>();
			go.SetActive(true);
			return s;
		}

		// The first-person rig (TDCFPS, yaw MouseLook; tagged camera with FirstPersonCamera, pitch MouseLook, SmoothFollow).
		protected static TDCFPS Rig(bool active = false)
		{
			// A PlayerInput and a tagged Player are created only if missing, so Rig can follow
			// Build or MainCamera without creating a second one.
			if (Object.FindObjectOfType<PlayerInput>() == null) Make<PlayerInput>("GameEngine");
			if (Object.FindObjectOfType<Player>() == null) new GameObject("Player") { tag = "Player" }.AddComponent<Player>();
			GameObject rig = Off("FPS");
			TDCFPS fps = rig.AddComponent<TDCFPS>();
			fps.mouseLookX = rig.AddComponent<MouseLook>();
			GameObject fp = new GameObject("FPCam") { tag = "FirstPersonCamera" };
			fp.transform.SetParent(rig.transform, false);
			fp.AddComponent<Camera>();
			fps.fpCam = fp.AddComponent<FirstPersonCamera>();
			fps.mouseLookY = fp.AddComponent<MouseLook>();
			fp.AddComponent<SmoothFollow>();
			KickStarter.sysazaFPS = fps;
			// The AC MainCamera component is added only when KickStarter has none yet and a tagged
			// main camera already exists.
			if (KickStarter.mainCamera == null && Camera.main != null) Camera.main.gameObject.AddComponent<MainCamera>();
			if (active) rig.SetActive(true);
			return fps;
		}

		protected static JalmeraOnRadiationBed Bed()
		{
			GameObject go = Off("JalmeraOnBed");
			go.AddComponent<Animator>();
			JalmeraOnRadiationBed j = go.AddComponent<JalmeraOnRadiationBed>();
			j.jalmera = Make<SkinnedMeshRenderer>("Skin", go.transform);
			j.jalmeraWhite = Make<SkinnedMeshRenderer>("White", go.transform);
			go.SetActive(true);
			return j;
		}
	}
}
