/*
 * RigScene.Rig builds the first-person rig: an engine object with input, cursor and interaction, a
 * tagged player, a main camera and the TDCFPS from FirstPersonRig. It then runs one frame. Any
 * test that uses player, fps, input or main must call Rig first. UnderwaterTests uses it to check
 * camera following, the uke message sent to a disabled guide, and the guide's orbit around the
 * arcade. It also checks the dance ring's tracker layout and camera orbit.
 */
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.AdriftUnderwater
{
	// The first-person rig as the scenes have it: AC engine object, player, TDCFPS with its two looks and the FP camera.
	public abstract class RigScene : AdriftScene
	{
		protected Player player;
		protected TDCFPS fps;
		protected PlayerInput input;
		protected Camera main;

		protected void Rig()
		{
			GameObject engine = new GameObject("GameEngine") { tag = "GameEngine" };
			input = engine.AddComponent<PlayerInput>();
			engine.AddComponent<PlayerCursor>();
			engine.AddComponent<PlayerInteraction>();
			player = Make<Player>("Player");
			player.tag = "Player";
			main = new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
			main.gameObject.AddComponent<MainCamera>();
			fps = FirstPersonRig();
			Loop.Run(1);
		}
	}

	public class UnderwaterTests : RigScene
	{
		[Fact]
		public void CameraFollowAttachesToFirstPersonCamera()
		{
			Rig();
			GameObject go = new GameObject("Bubbles");
			go.AddComponent<PositionAtTarget>();
			go.transform.position = Vector3.one;
			ControlCameraFollowForUnderwater c = go.AddComponent<ControlCameraFollowForUnderwater>();
			c.AttachToCamera();
			// AttachToCamera points PositionAtTarget at the FP camera. Release clears the target
			// and returns the object to the origin.
			Assert.Same(fps.fpCam.transform, go.GetComponent<PositionAtTarget>().target);
			c.Release();
			Assert.Null(go.GetComponent<PositionAtTarget>().target);
			Assert.Equal(Vector3.zero, go.transform.position);
		}

		[Fact]
		public void UkeMessageReachesTheDisabledGuide()
		{
			Rig();
			// The guide is disabled, yet the UkeAngles message still sets fpCam maxY to 85 and
			// mouseLookY maximumY to 60.
			player.gameObject.AddComponent<GuideUnderwater>().enabled = false;
			ActionSendMessagePlayer msg = ScriptableObject.CreateInstance<ActionSendMessagePlayer>();
			msg.messageToSend = ActionSendMessagePlayer.MessageToSend.Custom;
			msg.customMessage = "UkeAngles";
			msg.Run();
			Assert.Equal(85f, fps.fpCam.maxY);
			Assert.Equal(60f, fps.mouseLookY.maximumY);
		}

		[Fact]
		public void GuideOrbitsPlayerAroundArcadeThenFacesForward()
		{
			Rig();
			// Arcade at (0,0,5), cabinet at (0,1,4), player at (0,0,3), two units in front of the
			// arcade.
			new GameObject("Arcade") { tag = "Arcade" }.transform.position = new Vector3(0f, 0f, 5f);
			Transform cabinet = new GameObject("Cabinet") { tag = "Cabinet" }.transform;
			cabinet.position = new Vector3(0f, 1f, 4f);
			player.transform.position = new Vector3(0f, 0f, 3f);
			GuideUnderwater gu = player.gameObject.AddComponent<GuideUnderwater>();
			Loop.Run(1);
			gu.EnableFollow();
			Assert.Contains("Set fpcam miny: -80 max: 80", Logs);
			Assert.Equal(85f, fps.fpCam.maxY);
			Assert.NotNull(player.transform.parent);
			input.freeAimLock = true;
			Loop.RunSeconds(gu.enableFollowSeconds + 0.1f);
			// After enableFollowSeconds, the player sits 0.7 from its new parent. Cursor input
			// raises xRot and moves the player around that circle at the same 0.7.
			Assert.Equal(0.7f, player.transform.localPosition.magnitude, 3);
			Vector3 before = player.transform.localPosition;
			Input.SetAxis("CursorHorizontal", 1f);
			Loop.RunSeconds(0.5f);
			Input.SetAxis("CursorHorizontal", 0f);
			Assert.True(gu.xRot > 0f);
			Assert.Equal(0.7f, player.transform.localPosition.magnitude, 3);
			Assert.True(Vector3.Distance(before, player.transform.localPosition) > 0.01f);
			gu.InspectCabinet();
			// InspectCabinet brings the player to the cabinet within 3.1 s, and ExitCabinet
			// releases the follow lock in the same time.
			Loop.RunSeconds(3.1f);
			Near(cabinet.position, player.transform.position);
			gu.ExitCabinet();
			Loop.RunSeconds(3.1f);
			Assert.False(gu.followLocked);
			// A 30 degree yaw set before DisableFollow shows up in mouseLookX.rotationX as the
			// delta from its original yaw.
			player.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
			gu.DisableFollow();
			Assert.Null(player.transform.parent);
			Assert.Equal(Mathf.DeltaAngle(fps.mouseLookX.originalRotation.eulerAngles.y, 30f), fps.mouseLookX.rotationX, 2);
		}

		[Fact]
		public void DanceRingBuildsTrackerAndOrbitsCamera()
		{
			new GameObject("GameEngine", typeof(PlayerInput)) { tag = "GameEngine" };
			DanceRing ring = Make<DanceRing>("Ring");
			// Four beats by three rows gives 12 notes, named by index, with note 5 at (2,0,0).
			ring.trackerBeats = 4;
			ring.trackerRows = 3;
			ring.notePrefab = new GameObject("NotePrefab").transform;
			ring.camParent = new GameObject("CamParent").transform;
			ring.camParent.SetParent(ring.transform, false);
			ring.camParent.localPosition = new Vector3(0f, 0f, -2f);
			Loop.Run(1);
			Assert.Equal(12, ring.notes.Length);
			Assert.Equal("Note 5", ring.notes[5].name);
			Near(new Vector3(2f, 0f, 0f), ring.notes[5].position);
			Input.SetAxis("CursorHorizontal", 1f);
			Input.SetAxis("CursorVertical", 1f);
			Loop.Run(1);
			Input.SetAxis("CursorHorizontal", 0f);
			Input.SetAxis("CursorVertical", 0f);
			// One frame of full cursor input on both axes sets angleVel to 0.93 and moves
			// camParent y to -1.0253.
			Assert.Equal(0.93f, ring.angleVel, 4);
			Assert.Equal(-0.4f - 0.6253f, ring.camParent.localPosition.y, 4);
		}
	}
}
