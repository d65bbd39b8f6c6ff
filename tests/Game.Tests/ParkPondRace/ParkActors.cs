using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests.ParkPondRace
{
	// A cutscene step that logs "ran <list>" when the list runs, so a test sees which cutscenes a scene started.
	public class Mark : AC.Action
	{
		public string list;
		public override float Run() { Debug.Log("ran " + list); return 0f; }
	}

	public static class ParkActors
	{
		public static AC.Cutscene Cut(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			AC.Cutscene c = go.AddComponent<AC.Cutscene>();
			Mark m = ScriptableObject.CreateInstance<Mark>();
			m.list = name;
			c.actions.Add(m);
			return c;
		}

		// The player rig as the park scenes have it: the AC engine object, the player with its first-person rig, the camera.
		public static TDCFPS Rig(Vector3 at)
		{
			GameObject engine = new GameObject("GameEngine") { tag = "GameEngine" };
			engine.AddComponent<AC.PlayerInput>();
			engine.AddComponent<AC.PlayerInteraction>();
			GameObject p = new GameObject("Player") { tag = "Player" };
			p.transform.position = at;
			p.AddComponent<Rigidbody>().isKinematic = true;
			p.AddComponent<AC.Player>();
			GameObject rig = new GameObject("FPSRig");
			rig.SetActive(false);
			rig.AddComponent<MouseLook>();
			TDCFPS fps = rig.AddComponent<TDCFPS>();
			GameObject cam = new GameObject("FPCam") { tag = "FirstPersonCamera" };
			cam.transform.SetParent(rig.transform, false);
			cam.transform.localPosition = new Vector3(0, 0.6f, 0);
			GameObject main = new GameObject("MainCamera") { tag = "MainCamera" };
			main.transform.SetParent(cam.transform, false);
			main.AddComponent<Camera>();
			main.AddComponent<AC.MainCamera>();
			cam.AddComponent<AC.FirstPersonCamera>();
			cam.AddComponent<MouseLook>();
			cam.AddComponent<HeadBob>();
			rig.SetActive(true);
			return fps;
		}

		// A ManagedSound as a scene sets one up: its AudioSource and clip names, not playing on awake (needs a main camera).
		public static ManagedSound Sound(string name, params string[] clips)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.AddComponent<AudioSource>();
			ManagedSound s = go.AddComponent<ManagedSound>();
			s.audioClipNames = new List<string>(clips.Length > 0 ? clips : new[] { name });
			s.movementClipNames = new List<string>();
			s.playOnAwake = false;
			go.SetActive(true);
			return s;
		}
	}
}
