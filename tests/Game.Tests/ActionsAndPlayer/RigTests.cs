/*
 * Drives the first-person rig, and the movers and followers around it, through whole frames. Each
 * test builds its scene with Rig or Engine and fakes input by setting axes, keys or PlayerPrefs.
 * It then advances Loop by frames or seconds and reads positions, angles and component fields.
 * Local Euler angles come back in the 0 to 360 range, so pitch and roll go through
 * Mathf.DeltaAngle, which reads 350 as -10.
 */
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.ActionsAndPlayer
{
	public class RigTests : RigScene
	{
		[Fact]
		public void RigFollowsPlayerLetterboxesAndTurnsWithScaledLook ()
		{
			// This is set before Rig because sensitivityX is already 10 right after Rig returns,
			// so the rig reads it during setup.
			PlayerPrefs.SetFloat ("Look Sensitivity", 2f);
			Screen.SetResolution (1280, 720, false);
			Rig ();
			Assert.Same (fps, KickStarter.sysazaFPS);
			Assert.Equal (10f, lookX.sensitivityX);
			player.transform.position = new Vector3 (3f, 0f, 4f);
			// Narrowing the screen to 960x720 after setup must letterbox the main camera. 960/1280
			// gives the 0.75 rect height, and half of the remaining 0.25 is the 0.125 border.
			Screen.SetResolution (960, 720, false);
			Input.SetAxis ("Mouse X", 1f);
			Loop.Run (3);
			// The expected 30 degrees of yaw equals three frames times axis 1 times sensitivity
			// 10. The axis is zeroed before the checks.
			Input.SetAxis ("Mouse X", 0f);
			Near (new Vector3 (3f, 0f, 4f), fps.transform.position);
			Near (0.125f, KickStarter.mainCamera.borderWidth);
			Near (0.75f, mainCam.rect.height);
			Near (30f, fps.transform.eulerAngles.y);
			Assert.Same (fps.transform, cam.transform.parent);
			// Restores the resolution so later tests start from 1280x720.
			Screen.SetResolution (1280, 720, false);
		}

		[Fact]
		public void PitchFollowsInvertYAxisOption ()
		{
			PlayerPrefs.SetInt ("Invert Y-Axis", 1);
			Rig ();
			Input.SetAxis ("Mouse Y", 1f);
			Loop.Run (2);
			// With inversion on, a positive Mouse Y drives the local x angle to +10, which in
			// Unity tilts the camera down.
			Near (10f, Mathf.DeltaAngle (0f, cam.transform.localEulerAngles.x));
			// Mouse Y stays at 1, so turning inversion off must reverse the drift and bring the
			// pitch below 5 within four frames.
			PlayerPrefs.SetInt ("Invert Y-Axis", 0);
			Loop.Run (4);
			Assert.True (Mathf.DeltaAngle (0f, cam.transform.localEulerAngles.x) < 5f);
		}

		[Fact]
		public void WalkingTurnsTheViewToTheHotspotLookPoint ()
		{
			Rig ();
			Hotspot h = Make<Hotspot> ("Door");
			h.transform.position = new Vector3 (0f, 0f, 5f);
			h.gameObject.AddComponent<BoxCollider> ();
			HotspotLock hl = h.gameObject.AddComponent<HotspotLock> ();
			// The look point is level with the 0.625 camera height and lies along (10, 10) from
			// the origin. Facing it therefore needs a yaw of atan2(10, 10) = 45 degrees and no
			// pitch.
			hl.lookAtWhileWalking = new GameObject ("LookPoint").transform;
			hl.lookAtWhileWalking.position = new Vector3 (10f, 0.625f, 10f);
			// One frame lets the interaction pick up the Door, which lies ahead on +z, before the
			// walk starts.
			Loop.Run (1);
			Assert.Same (h, interaction.hotspot);
			player.MoveToPoint (new Vector3 (0f, 0f, 1f), false);
			Loop.Run (1);
			Assert.Equal (hl.lookAtWhileWalking.position, fps.lookAtPoint);
			Near (45f, fps.transform.eulerAngles.y, 1f);
		}

		[Fact]
		public void ClampsFreeAimLockAndFollowPlayer ()
		{
			Rig ();
			// Five frames of Mouse X at 5 push against the clamp, and a yaw of exactly 10 shows
			// that the upper bound holds.
			fps.ClampX (-10f, 10f);
			Input.SetAxis ("Mouse X", 5f);
			Loop.Run (5);
			Near (10f, fps.transform.eulerAngles.y);
			// UnClamp frees the yaw, so the still-held axis carries rotationX past 10. It also
			// sets the pitch limit maximumY to 85.
			fps.UnClamp ();
			Loop.Run (2);
			Assert.True (lookX.rotationX > 10f);
			Assert.Equal (85f, lookY.maximumY);
			// Lock 1 freezes yaw even though Mouse X is still 5. The value 2 is rejected with a
			// logged error, and 0 unlocks.
			fps.SetFreeAimLock (1);
			float yaw = lookX.rotationX;
			Loop.Run (2);
			Assert.Equal (yaw, lookX.rotationX);
			fps.SetFreeAimLock (2);
			Assert.True (Logged ("Error: Sent wrong int to SetFreeAimLock"));
			fps.SetFreeAimLock (0);
			Input.SetAxis ("Mouse X", 0f);
			Loop.Run (4);
			// Under FollowPlayerOn the yaw MouseLook is disabled, and the rig takes the player's
			// 90-degree heading instead.
			player.transform.rotation = Quaternion.Euler (0f, 90f, 0f);
			fps.FollowPlayerOn ();
			Loop.Run (1);
			Assert.False (lookX.enabled);
			Near (90f, fps.transform.eulerAngles.y, 0.5f);
			// The roll to 20 degrees plays out over time: after a second isRolling is false and
			// the z angle is near 20. ClampZ then pulls it to the 5-degree bound within one frame.
			fps.SetCameraRotationZ (Quaternion.Euler (0f, 0f, 20f));
			Loop.RunSeconds (1f);
			Assert.False (fps.isRolling);
			Near (20f, cam.transform.localEulerAngles.z, 2f);
			fps.ClampZ (-5f, 5f);
			Loop.Run (1);
			Near (5f, cam.transform.localEulerAngles.z);
		}

		[Fact]
		public void CameraHeightTweensHeadBobMidpoint ()
		{
			Rig ();
			HeadBob hb = cam.GetComponent<HeadBob> ();
			// HeadBob starts disabled to show that SetCameraHeight turns it on and zeroes
			// bobbingAmount during the move. About a second later it is off again, at the new
			// midpoint of 0.2.
			hb.enabled = false;
			fps.SetCameraHeight (0.2f);
			Assert.True (hb.enabled);
			Assert.Equal (0f, hb.bobbingAmount);
			Loop.RunSeconds (1.1f);
			Near (0.2f, hb.midpoint);
			Near (0.2f, cam.transform.localPosition.y);
			Assert.False (hb.enabled);
			fps.RestoreCameraHeight ();
			Loop.RunSeconds (1.1f);
			Near (0.625f, hb.midpoint);
			Assert.Equal (0.05f, hb.bobbingAmount);
			// Zero, set and restore run with no frame between them, and restoring still puts
			// bobbingAmount back to 0.05 at once.
			fps.ZeroCameraHeight ();
			fps.SetCameraHeight (0.3f);
			fps.RestoreCameraHeight ();
			Assert.Equal (0.05f, hb.bobbingAmount);
			// With HeadBob removed, ZeroCameraHeight must log a warning; throwing would fail the
			// test.
			Object.DestroyImmediate (hb);
			fps.ZeroCameraHeight ();
			Assert.True (Logged ("Warning: HeadBob is null"));
		}

		[Fact]
		public void LevelChangeHandsCameraToPlayerThenBack ()
		{
			Rig ();
			// Free aim is locked first so the test can see ReleaseCameraForLevelChange clear it.
			// The camera moves to the player at once and returns under the rig one frame later.
			input.SetFreeAimLock (true);
			fps.ReleaseCameraForLevelChange ();
			Assert.Same (player.transform, cam.transform.parent);
			Assert.False (input.freeAimLock);
			Assert.True (player.GetComponent<Rigidbody> ().isKinematic);
			Loop.Run (1);
			Assert.Same (fps.transform, cam.transform.parent);
		}

		[Fact]
		public void OnBackUsesARollerUntilUnClamp ()
		{
			Rig ();
			MouseLook standing = fps.mouseLookX;
			// OnBack gives the camera a separate parent named "OnBack", which Mouse X turns by 30
			// degrees over two frames. RolledOff restores the standing MouseLook and parent, but
			// the roller is still found until UnClamp and one more frame.
			player.OnBack ();
			GameObject roller = GameObject.Find ("OnBack");
			Assert.NotNull (roller);
			Assert.Same (roller.transform, cam.transform.parent);
			Input.SetAxis ("Mouse X", 3f);
			Loop.Run (2);
			Near (30f, Quaternion.Angle (Quaternion.identity, roller.transform.rotation), 0.1f);
			player.RolledOff ();
			Assert.Same (standing, fps.mouseLookX);
			Assert.Same (fps.transform, cam.transform.parent);
			fps.UnClamp ();
			Loop.Run (1);
			Assert.Null (GameObject.Find ("OnBack"));
		}

		[Fact]
		public void MoverBlendsPositionAndEndsAtTarget ()
		{
			Rig ();
			SYSAZAMoveable m = Make<SYSAZAMoveable> ("Crate");
			Loop.Run (1);
			// The move is linear over one second. Halfway through, x is near 5, with 0.2 of slack
			// for frame steps. After 1.1 seconds x is exactly 10 and isMoving is cleared.
			m.Move (new Vector3 (10f, 0f, 0f), MoveMethod.Linear, 1f, TransformType.Position);
			Loop.RunSeconds (0.5f);
			Near (5f, m.transform.position.x, 0.2f);
			Loop.RunSeconds (0.6f);
			Near (10f, m.transform.position.x, 0.01f);
			Assert.False (m.isMoving);
			m.Move (new Vector3 (2f, 2f, 2f), MoveMethod.Smooth, 1f, TransformType.Scale);
			Loop.RunSeconds (1.1f);
			Near (new Vector3 (2f, 2f, 2f), m.transform.localScale);
			m.Move (new Vector3 (0f, 90f, 0f), MoveMethod.Smooth, 1f, TransformType.Rotate);
			Loop.RunSeconds (1.1f);
			Near (90f, m.transform.eulerAngles.y);
		}

		[Fact]
		public void PathAndNodeRouteMovesAndPlayerPitchGoesToCamera ()
		{
			Rig ();
			BezierPath path = Make<BezierPath> ("Path");
			// The three child points make a path from the origin through (0, 0, 5) up to (0, 5,
			// 10), so the route climbs.
			for (int i = 0; i < 3; i++) new GameObject ("P" + i).transform.SetParent (path.transform, false);
			path.transform.GetChild (1).localPosition = new Vector3 (0f, 0f, 5f);
			path.transform.GetChild (2).localPosition = new Vector3 (0f, 5f, 10f);
			SYSAZAMoveable m = player.gameObject.AddComponent<SYSAZAMoveable> ();
			Loop.Run (1);
			m.Move (path, 2f, BezierPath.EaseType.EaseInOutSine);
			Loop.RunSeconds (1.5f);
			// Mid-route, the climb shows as a negative camera pitch (looking up), while the
			// player's own x angle stays level.
			Near (0f, Mathf.DeltaAngle (0f, player.transform.eulerAngles.x));
			Assert.True (Mathf.DeltaAngle (0f, cam.transform.localEulerAngles.x) < -5f);
			Loop.RunSeconds (0.6f);
			Near (new Vector3 (0f, 5f, 10f), player.transform.position);
			Assert.False (m.isMoving);
			GameObjectPaths route = Make<GameObjectPaths> ("Route");
			foreach (Vector3 p in new[] { new Vector3 (3f, 0f, 0f), new Vector3 (3f, 0f, 1f) })
			{
				Transform n = new GameObject ("Node").transform;
				n.position = p;
				route.nodes.Add (n);
			}
			// From the origin it is 3 to the first node and 1 more to the second, so node 0 sits
			// at 3 / 4 = 0.75 of the route.
			Near (0.75f, route.GetNodeDistanceNormalized (0, Vector3.zero));
			SYSAZAMoveable box = Make<SYSAZAMoveable> ("Box");
			Loop.Run (1);
			box.Move (route, MoveMethod.Linear, 1f, TransformType.Position);
			Loop.RunSeconds (1.3f);
			Assert.False (box.isMoving);
			Near (new Vector3 (3f, 0f, 1f), box.transform.position, 0.15f);
			Assert.True (Logged ("Segment Length"));
		}

		[Fact]
		public void LookAtTargetTurnsAnOrdinaryObject ()
		{
			Rig ();
			SYSAZAMoveable m = Make<SYSAZAMoveable> ("Lamp");
			BezierPath path = Make<BezierPath> ("Track");
			// The track's first point is the lamp's own transform.
			path.points.Add (m.transform);
			path.points.Add (new GameObject ("End").transform);
			path.points[1].position = new Vector3 (0f, 0f, 5f);
			m.lookAtTarget = new GameObject ("Target").transform;
			m.lookAtTarget.position = new Vector3 (10f, 0f, 0f);
			Loop.Run (1);
			m.Move (path, 3f);
			Loop.RunSeconds (2f);
			// The track runs along +z (yaw 0) and the target lies on +x (yaw 90), so a yaw above
			// 45 shows the lamp turned toward the target.
			Assert.True (m.transform.eulerAngles.y > 45f);
		}

		[Fact]
		public void FollowersTrackTheirTargets ()
		{
			Engine ();
			Transform target = new GameObject ("Target").transform;
			target.position = new Vector3 (0f, 0f, 20f);
			SmoothFollow sf = Make<SmoothFollow> ("Chase");
			sf.target = target;
			FollowCamera fc = Make<FollowCamera> ("Sky");
			fc.shouldFollowY = false;
			fc.transform.position = new Vector3 (0f, 7f, 0f);
			mainCam.transform.position = new Vector3 (1f, 2f, 3f);
			PositionAtTarget pat = Make<PositionAtTarget> ("Tag");
			pat.target = target;
			pat.worldOffset = new Vector3 (0f, 1f, 0f);
			pat.copyRotation = false;
			GameObject fpc = new GameObject ("FPC");
			fpc.tag = "FirstPersonCamera";
			fpc.AddComponent<FirstPersonCamera> ();
			Loop.RunSeconds (8f);
			// After eight seconds the chaser rests 10 back from the target on z and 5 up, facing
			// it within 3 degrees.
			Near (new Vector3 (0f, 5f, 10f), sf.transform.position, 0.05f);
			Assert.True (Vector3.Angle (sf.transform.forward, target.position - sf.transform.position) < 3f);
			// shouldFollowY is off, so the follower takes the main camera's x and z but keeps its
			// own height of 7.
			Near (new Vector3 (1f, 7f, 3f), fc.transform.position);
			Near (new Vector3 (0f, 1f, 20f), pat.transform.position);
			GameObject kart = new GameObject ("Kart");
			// The kart is built inactive so every component is attached, and the target set,
			// before Unity runs their Awake on activation.
			kart.SetActive (false);
			Player driver = kart.AddComponent<Player> ();
			GameObject c = new GameObject ("Camera");
			c.transform.SetParent (kart.transform, false);
			FirstPersonCamera kartCam = c.AddComponent<FirstPersonCamera> ();
			kart.AddComponent<ACPlayerSmoothFollow> ().target = target;
			kart.SetActive (true);
			Loop.RunSeconds (5f);
			Near (new Vector3 (0f, 5f, 10f), kart.transform.position, 0.1f);
			// From the kart at (0, 5, 10) to the target at (0, 0, 20) is a drop of 5 over 10. That
			// makes rotationY atan2(5, 10), about 26.6 degrees, while the kart body keeps yaw 0.
			Near (Mathf.Atan2 (5f, 10f) * Mathf.Rad2Deg, kartCam.rotationY, 1f);
			Near (0f, Mathf.DeltaAngle (0f, kart.transform.eulerAngles.y), 1f);
		}

		[Fact]
		public void PositionAtTargetFollowsWithoutAFirstPersonCamera ()
		{
			Transform target = new GameObject ("Target").transform;
			target.position = new Vector3 (2f, 0f, 5f);
			PositionAtTarget pat = Make<PositionAtTarget> ("Tag");
			pat.target = target;
			Loop.Run (1);
			// No offset is set, so the object lands on the target itself after one frame, with no
			// engine or rig in the scene.
			Near (target.position, pat.transform.position);
		}

		[Fact]
		public void LookAtTargetEasesTheCameraOntoIt ()
		{
			Rig ();
			SYSAZAPlayerLookAtTarget l = Make<SYSAZAPlayerLookAtTarget> ("Look");
			l.targetObject = new GameObject ("Star");
			// Seen from the camera at height 0.625, the star is 10 along -x and 10 up. The eased
			// result is therefore yaw 270 and pitch -45, where a negative x angle means looking
			// up.
			l.targetObject.transform.position = new Vector3 (-10f, 10.625f, 0f);
			l.LookAtTarget (1);
			Loop.RunSeconds (1.2f);
			Near (270f, fps.transform.eulerAngles.y, 1f);
			Near (-45f, Mathf.DeltaAngle (0f, cam.transform.localEulerAngles.x), 1f);
		}

		[Fact]
		public void HeadBobBobsWhileWalkingAndSettles ()
		{
			Rig ();
			player.MoveToPoint (new Vector3 (0f, 0f, 50f), false);
			// The extremes start inverted so the first sample sets both. Over 60 walking frames
			// the camera swings 0.05 either side of its 0.625 rest height, then settles back there
			// after the halt.
			float lo = 1f, hi = 0f;
			for (int i = 0; i < 60; i++)
			{
				Loop.Run (1);
				lo = Mathf.Min (lo, cam.transform.localPosition.y);
				hi = Mathf.Max (hi, cam.transform.localPosition.y);
			}
			Near (0.575f, lo, 0.005f);
			Near (0.675f, hi, 0.005f);
			player.Halt ();
			Loop.RunSeconds (2f);
			Near (0.625f, cam.transform.localPosition.y, 0.001f);
		}

		[Fact]
		public void FollowTrackAlignsThenScrubsAlongThePath ()
		{
			Rig ();
			BezierPath path = Make<BezierPath> ("Track");
			for (int i = 0; i < 2; i++) new GameObject ("P" + i).transform.SetParent (path.transform, false);
			path.transform.GetChild (0).localPosition = new Vector3 (0f, 0f, 2f);
			// The track runs along +z from 2 to 12, away from the boat at the origin, so the first
			// second is spent aligning to its start point.
			path.transform.GetChild (1).localPosition = new Vector3 (0f, 0f, 12f);
			FollowTrack ft = Make<FollowTrack> ("Boat");
			ft.easeType = Holoville.HOTween.EaseType.Linear;
			ft.Follow (path);
			Loop.RunSeconds (1.1f);
			Assert.True (ft.isEnabled);
			Near (new Vector3 (0f, 0f, 2f), ft.transform.position);
			// Holding CursorHorizontal at -1 for half a second moves currentTime forward. The boat
			// must then sit at LerpPosition of that time, while the rig's yaw stays at 0.
			Input.SetAxis ("CursorHorizontal", -1f);
			Loop.RunSeconds (0.5f);
			Input.SetAxis ("CursorHorizontal", 0f);
			Loop.RunSeconds (2f);
			Assert.True (ft.currentTime > 0.05f);
			Near (path.LerpPosition (ft.currentTime), ft.transform.position);
			Near (0f, fps.transform.eulerAngles.y, 0.5f);
		}
	}
}
