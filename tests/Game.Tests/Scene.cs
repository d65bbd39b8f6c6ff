using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Base of the tests: a fresh world and a fresh PlayerPrefs folder for each test.
	public abstract class Scene : IDisposable
	{
		protected Scene()
		{
			Loop.Reset();
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		}

		public virtual void Dispose() { Loop.Reset(); }

		// The first-person rig as a scene holds it: TDCFPS and the yaw MouseLook on "FPS", the tagged camera child with
		// FirstPersonCamera, the pitch MouseLook and HeadBob.
		protected static TDCFPS FirstPersonRig()
		{
			GameObject rig = new GameObject("FPS");
			rig.AddComponent<MouseLook>();
			GameObject cam = new GameObject("FPCam") { tag = "FirstPersonCamera" };
			cam.transform.SetParent(rig.transform, false);
			cam.AddComponent<Camera>();
			cam.AddComponent<AC.FirstPersonCamera>();
			cam.AddComponent<MouseLook>();
			cam.AddComponent<HeadBob>();
			return rig.AddComponent<TDCFPS>();
		}

		protected static T Make<T>(string name = null, Transform parent = null) where T : Component
		{
			GameObject go = new GameObject(name ?? typeof(T).Name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}
	}
}
