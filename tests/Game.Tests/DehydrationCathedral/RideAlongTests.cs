/*
 * Tests the dehydration ride-along. GuideDehydration carries the player along a FlyOver track
 * under cursor control, and RyanDehydrationControl docks the camera on its tagged neck bone, sits
 * on its marker, walks alongside the player and blends its look layer. The Ryan helper builds that
 * body inactive so the control component finds the tagged bones and the sit marker when it wakes.
 * Near compares positions to within 0.01.
 */
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.DehydrationCathedral
{
	public class RideAlongTests : DehydrationScene
	{
		// Ryan's body: root > three bones > hips (tagged) > neck (tagged), an Animator and the chair's sit marker.
		RyanDehydrationControl Ryan(Vector3 at)
		{
			GameObject root = new GameObject("Ryan");
			root.SetActive(false);
			root.transform.position = at;
			Transform t = root.transform;
			// Each name becomes a child of the previous one, so after the loop t is the Neck and
			// t.parent is the Hips.
			foreach (string n in new[] { "Armature", "Root", "Pelvis", "Hips", "Neck" })
			{
				Transform c = new GameObject(n).transform;
				c.SetParent(t, false);
				t = c;
			}
			t.parent.gameObject.tag = "DehydrationHips";
			// The hips sit 0.5 above the root and the neck 0.6 above the hips, which puts the neck
			// 1.1 above the root.
			t.parent.localPosition = new Vector3(0, 0.5f, 0);
			t.gameObject.tag = "DehydrationNeck";
			t.localPosition = new Vector3(0, 0.6f, 0);
			root.AddComponent<Animator>();
			RyanDehydrationControl r = root.AddComponent<RyanDehydrationControl>();
			r.sitMarker = Make<Marker>("SitMarker");
			// The sit marker is one unit ahead along +z and turned 180°. For a body at (0, 0, 1)
			// it lies at (0, 0, 2), facing back toward −z.
			r.sitMarker.transform.position = at + new Vector3(0, 0, 1);
			r.sitMarker.transform.rotation = Quaternion.Euler(0, 180, 0);
			root.SetActive(true);
			return r;
		}

		static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }

		[Fact]
		public void FlyOverRidesTheTrackDrivenByTheCursor()
		{
			MakeRig(new Vector3(3, 0, 1));
			GuideDehydration g = player.GetComponent<GuideDehydration>();
			// Linear easing keeps the mid-flight position checks below predictable.
			g.easeType = Holoville.HOTween.EaseType.Linear;
			g.enabled = true;
			FlyOver fly = Make<FlyOver>("FlyOver");
			fly.path = Track(new Vector3(0, 0, 0), new Vector3(10, 0, 0));
			fly.TurnOn();
			// The player at x = 3 on a 10-unit track that starts at the origin gives a starting
			// time of 3 / 10 = 0.3.
			Assert.InRange(g.currentTime, 0.29f, 0.31f);
			Loop.RunSeconds(0.5f);
			Assert.False(g.isEnabled);
			// Half a second in, the player has left its start at z = 1 but has not yet reached the
			// track at z = 0. By 1.1 s it is expected on the track at (3, 0, 0), with isEnabled
			// back on.
			Assert.InRange(player.transform.position.z, 0.3f, 0.7f);
			Loop.RunSeconds(0.6f);
			Assert.True(g.isEnabled && Near(new Vector3(3, 0, 0), player.transform.position));

			// A leftward cursor drives the player toward the far end at x = 10. Three frames in,
			// it is between 3.5 and 9.9; half a second later it has arrived and the time is 1.
			Input.SetAxis("CursorHorizontal", -1f);
			Loop.Run(3);
			Assert.InRange(player.transform.position.x, 3.5f, 9.9f);
			Loop.RunSeconds(0.5f);
			Assert.Equal(1f, g.currentTime);
			Assert.True(Near(new Vector3(10, 0, 0), player.transform.position));
			// The mouse-look yaw is checked to one decimal place.
			Assert.Equal(90f, fps.mouseLookX.rotationX, 1);

			// A small push held for two seconds must not carry the time past 1.
			Input.SetAxis("CursorHorizontal", 0.05f);
			Loop.RunSeconds(2f);
			Assert.Equal(1f, g.currentTime);
			// After StopFollow the guide no longer moves the player, so a position set by hand
			// survives two frames.
			g.StopFollow();
			player.transform.position = Vector3.one;
			Loop.Run(2);
			Assert.Equal(Vector3.one, player.transform.position);
		}

		[Fact]
		public void RyanDocksTheCameraOnHisNeckAndCarriesItWhileSitting()
		{
			DehydrationSceneManager d = Director();
			RyanDehydrationControl ryan = Ryan(new Vector3(0, 0, 1));
			Transform neck = GameObject.FindWithTag("DehydrationNeck").transform;
			// The Director and the body alone start the ride: two frames later the guide is
			// enabled, the body is seated and the camera docking has been logged.
			Loop.Run(2);
			GuideDehydration g = player.GetComponent<GuideDehydration>();
			Assert.True(g.enabled && ryan.isSitting);
			Assert.Contains("Dock Camera", Logs);
			Assert.Contains(Logs, l => l.StartsWith("Distance: "));
			Assert.False(fps.fpCam.GetComponent<HeadBob>().enabled);
			Assert.True(player.GetComponent<Rigidbody>().isKinematic && KickStarter.playerInput.freeAimLock);
			// The near clip plane is 0.05 while the camera is docked and is expected back at 0.01
			// after UnDockCamera.
			Assert.Equal(0.05f, fps.fpCam.GetComponent<Camera>().nearClipPlane);
			Assert.Same(ryan.gameObject, g.rootRyan);

			// After 1.1 s the camera is mounted on the neck, the body is shrunk, look layer 1 is
			// at full weight and free aim is unlocked again.
			Loop.RunSeconds(1.1f);
			Assert.True(g.isMountedOnNeck && ryan.isShrunk);
			Assert.Contains("Camera Docked", Logs);
			Assert.False(KickStarter.playerInput.freeAimLock);
			Assert.Equal(1f, ryan.GetComponent<Animator>().GetLayerWeight(1));
			// Moving the body to (0, 0, 3) shows that the mount follows it: the camera tracks the
			// neck bone and the player tracks the hips.
			ryan.transform.position = new Vector3(0, 0, 3);
			Loop.Run(1);
			Assert.True(Near(neck.position, fps.fpCam.transform.position));
			Assert.True(Near(neck.parent.position, player.transform.position));
			Assert.False(fps.isZClampedToYRotation);
			// The z clamp is expected only once the Idlesit state is playing.
			ryan.GetComponent<Animator>().Play("Idlesit");
			Loop.Run(2);
			Assert.True(ryan.isSittingIdle && fps.isZClampedToYRotation);

			d.UnDockCamera();
			Assert.False(g.isMountedOnNeck || ryan.isShrunk);
			Assert.Equal(0.01f, fps.fpCam.GetComponent<Camera>().nearClipPlane);
		}

		[Fact]
		public void RyanSitsOnTheMarkerGetsUpWalksWithThePlayerAndLooksAround()
		{
			Director();
			RyanDehydrationControl ryan = Ryan(new Vector3(0, 0, 1));
			Animator anim = ryan.GetComponent<Animator>();
			Loop.RunSeconds(1.2f);
			ryan.triggerSit = true;
			Loop.RunSeconds(1.2f);
			Assert.True(ryan.isActivelySittingDown && KickStarter.playerInput.freeAimLock);
			// Moving from (0, 0, 1) toward the marker at (0, 0, 2), z is between 1.2 and 1.99
			// midway. After a further 2.4 s the body sits on the marker with Sit = 1 and input
			// unlocked.
			Assert.InRange(ryan.transform.position.z, 1.2f, 1.99f);
			Loop.RunSeconds(2.4f);
			Assert.True(Near(ryan.sitMarker.transform.position, ryan.transform.position));
			Assert.Equal(1, anim.GetInteger("Sit"));
			Assert.False(ryan.isActivelySittingDown || KickStarter.playerInput.freeAimLock);

			ryan.GetUp();
			Assert.False(ryan.isSitting);
			Assert.Equal(0, anim.GetInteger("Sit"));
			// After GetUp, the body follows the player's move to (4, 0, 0), matching the player's
			// x to three decimals with Walk = 1 at WalkSpeed 1, and it stops once the player
			// stops.
			player.MoveToPoint(new Vector3(4, 0, 0), false);
			Loop.RunSeconds(0.5f);
			Assert.True(ryan.isWalking);
			Assert.Equal(1, anim.GetInteger("Walk"));
			Assert.Equal(1f, anim.GetFloat("WalkSpeed"));
			Assert.Equal(player.transform.position.x, ryan.transform.position.x, 3);
			Loop.RunSeconds(3.5f);
			Assert.False(ryan.isWalking);
			Assert.Equal(0, anim.GetInteger("Walk"));

			ryan.LookRight();
			Loop.RunSeconds(1f);
			// LookRight is expected to blend layer 1 in, to between 0.3 and 0.7 after 1 s and to
			// full weight after 2.1 s.
			Assert.InRange(anim.GetLayerWeight(1), 0.3f, 0.7f);
			Loop.RunSeconds(1.1f);
			Assert.Equal(1f, ryan.weight);
			ryan.SitPrayer();
			// SitPrayer sets SitPose to 4 within the call.
			Assert.Equal(4f, anim.GetFloat("SitPose"));
			// ReturningFromOutside is expected to blend the look weight back to 0 within 3.2 s.
			ryan.ReturningFromOutside();
			Loop.RunSeconds(3.2f);
			Assert.Equal(0f, ryan.weight);
			ryan.SitNoCamera();
			Loop.RunSeconds(2.6f);
			Assert.False(KickStarter.playerInput.freeAimLock);
		}
	}
}
