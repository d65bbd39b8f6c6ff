/*
 * Checks that turning the duck camera on and off moves the player between first-person walking and
 * orbiting the duck. The player, guide, moveable, camera, head bob and duck are built inactive,
 * with guide, moveable and head bob disabled, and then activated. The test asserts each setting
 * that TurnOn changes and the orbit that follows. It turns the duck with mouse input and checks
 * that TurnOff restores the walking settings.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.ParkPondRace
{
	public class DuckCameraTests : ParkScene
	{
		[Fact]
		public void DuckCameraTurnsOnOrbitsTheDuckAndPushingPastTheEdgeTurnsIt()
		{
			Add<AC.PlayerInput>("GameEngine");
			GameObject p = Off("Player");
			AC.Player player = p.AddComponent<AC.Player>();
			player.lookAtTargetOnMove = true;
			GuideDuck guide = p.AddComponent<GuideDuck>();
			// Starts disabled so the test can see TurnOn enable it and TurnOff disable it again.
			guide.enabled = false;
			SYSAZAMoveable mv = p.AddComponent<SYSAZAMoveable>();
			mv.enabled = false;
			DuckCameraControl control = p.AddComponent<DuckCameraControl>();
			GameObject cam = Off("FPCam", p.transform);
			cam.tag = "FirstPersonCamera";
			cam.transform.localPosition = new Vector3(0, 1.6f, 0);
			AC.FirstPersonCamera fp = cam.AddComponent<AC.FirstPersonCamera>();
			fp.height = 1.6f;
			HeadBob bob = cam.AddComponent<HeadBob>();
			bob.enabled = false;
			GameObject d = Off("Duck");
			d.tag = "Duck";
			d.transform.position = new Vector3(0, 0, 5);
			d.AddComponent<Rigidbody>().isKinematic = true;
			Animator anim = Add<Animator>("Model", d.transform);
			Transform camTarget = Add<Transform>("CamTarget", d.transform);
			DuckBehaviour duck = d.AddComponent<DuckBehaviour>();
			duck.duckTarget = new GameObject("DuckTarget").transform;
			duck.jalmeraTransform = new GameObject("Jalmera").transform;
			duck.jalmeraTransform.position = new Vector3(2, 0, 0);
			d.SetActive(true);
			cam.SetActive(true);
			p.SetActive(true);
			Loop.Run(1);
			control.TurnOn();
			// TurnOn is expected to zero the camera's local offset and height, stop head bob,
			// enable the guide and lock the moveable's roll and Y.
			Assert.True(cam.transform.localPosition == Vector3.zero && fp.height == 0f && !bob.enabled && guide.enabled && !mv.allowRoll && mv.freezeY);
			Assert.Equal(-12f, fp.minY);
			guide.EnableFollow();
			Assert.False(player.lookAtTargetOnMove);
			Loop.RunSeconds(3f);
			// After three seconds of following, the orbit angle camX is expected between 17 and
			// 25, with the target position within 0.05 of the player.
			Assert.InRange(guide.camX, 17f, 25f);
			Assert.True(Vector3.Distance(guide.targetPos, p.transform.position) < 0.05f);
			float yaw = d.transform.eulerAngles.y;
			// A Mouse X axis of 1 held for a second must set isRotating, turn the duck's yaw by
			// more than 5 degrees and pass 1 to lookLeftRight.
			Input.SetAxis("Mouse X", 1f);
			Loop.RunSeconds(1f);
			Assert.True(guide.isRotating && d.transform.eulerAngles.y > yaw + 5f);
			Assert.Equal(1f, duck.lookLeftRight);
			Input.SetAxis("Mouse X", 0f);
			guide.ZoomOn();
			// ZoomOn points the duck target at Jalmera's position (2,0,0).
			Assert.Equal(new Vector3(2, 0, 0), duck.duckTarget.position);
			// The before-load-level event is expected to restore lookAtTargetOnMove. The flag is
			// cleared again so that TurnOff's own restore can be seen.
			Events.instance.Raise(new SYSAZA.Menu.BeforeLoadLevelEvent());
			Assert.True(player.lookAtTargetOnMove);
			player.lookAtTargetOnMove = false;
			control.TurnOff();
			Assert.True(!guide.enabled && player.lookAtTargetOnMove && bob.enabled && mv.allowRoll && !mv.freezeY);
			Assert.Equal(89f, fp.maxY);
		}
	}
}
