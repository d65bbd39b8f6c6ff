/*
 * Builds a first-person test scene and records every log line raised while a test runs. Engine
 * makes the engine object, a tagged main camera and a kinematic player. Rig calls Engine if there
 * is no player yet, nests the pitch camera under the yaw rig, and runs one frame before the test
 * acts. Dispose unhooks the log handler and resets the input axes.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;

namespace Game.Tests.ActionsAndPlayer
{
	// A first-person scene as the game sets it up: AC engine objects, a player, the main camera and the TDCFPS rig
	// (yaw MouseLook on the rig, pitch MouseLook + HeadBob on the "FirstPersonCamera").
	public abstract class RigScene : Scene
	{
		/// <summary>
		/// Entries read as the log type, a colon and the message, so Logged can match on both
		/// together, as in "Error: ...".
		/// </summary>
		protected readonly List<string> logs = new List<string> ();
		protected PlayerInput input;
		protected PlayerInteraction interaction;
		protected Player player;
		protected Camera mainCam;
		protected TDCFPS fps;
		protected FirstPersonCamera cam;
		protected MouseLook lookX, lookY;

		protected RigScene () { Application.logMessageReceived += OnLog; }
		void OnLog (string m, string s, LogType t) { logs.Add (t + ": " + m); }
		public override void Dispose () { Application.logMessageReceived -= OnLog; Input.ResetInputAxes (); base.Dispose (); }
		protected bool Logged (string part) { return logs.Exists (l => l.Contains (part)); }

		protected void Engine ()
		{
			GameObject e = new GameObject ("GameEngine");
			input = e.AddComponent<PlayerInput> ();
			interaction = e.AddComponent<PlayerInteraction> ();
			mainCam = Make<Camera> ("MainCamera");
			mainCam.tag = "MainCamera";
			mainCam.gameObject.AddComponent<MainCamera> ();
			player = Make<Player> ("Player");
			player.tag = "Player";
			Rigidbody body = player.gameObject.AddComponent<Rigidbody> ();
			// Kinematic with gravity off, so physics never moves the player and only scripted
			// movement does.
			body.useGravity = false;
			body.isKinematic = true;
			player.gameObject.AddComponent<CapsuleCollider> ();
		}

		protected void Rig (bool headBob = true)
		{
			if (player == null) Engine ();
			GameObject rig = new GameObject ("FPS");
			lookX = rig.AddComponent<MouseLook> ();
			lookX.axes = MouseLook.RotationAxes.MouseX;
			GameObject c = new GameObject ("FirstPersonCamera");
			c.tag = "FirstPersonCamera";
			c.transform.SetParent (rig.transform, false);
			// The camera sits 0.625 above the rig, and the head-bob and camera-height tests expect
			// it back at this height.
			c.transform.localPosition = new Vector3 (0f, 0.625f, 0f);
			c.AddComponent<Camera> ();
			cam = c.AddComponent<FirstPersonCamera> ();
			lookY = c.AddComponent<MouseLook> ();
			lookY.axes = MouseLook.RotationAxes.MouseY;
			if (headBob) c.AddComponent<HeadBob> ();
			lookX.frameCounter = lookY.frameCounter = 1;
			fps = rig.AddComponent<TDCFPS> ();
			Loop.Run (1);
		}

		/// <summary>
		/// The constraint means Action derives from ScriptableObject, so actions are created with
		/// CreateInstance rather than new.
		/// </summary>
		protected static T Act<T> () where T : Action { return ScriptableObject.CreateInstance<T> (); }

		protected static Cutscene List (params Action[] acts)
		{
			Cutscene c = Make<Cutscene> ("Cutscene");
			c.actions.AddRange (acts);
			return c;
		}

		/// <summary>
		/// Does the same as List, but also starts the cutscene and runs one frame before returning
		/// it.
		/// </summary>
		protected static Cutscene RunList (params Action[] acts)
		{
			Cutscene c = List (acts);
			c.Interact ();
			Loop.Run (1);
			return c;
		}

		/// <summary>
		/// InRange is inclusive, so a difference of exactly tol still passes.
		/// </summary>
		protected static void Near (float want, float got, float tol = 0.01f) { Xunit.Assert.InRange (got, want - tol, want + tol); }
		protected static void Near (Vector3 want, Vector3 got, float tol = 0.01f) { Xunit.Assert.True (Vector3.Distance (want, got) <= tol, "want " + want + " got " + got); }
	}
}
