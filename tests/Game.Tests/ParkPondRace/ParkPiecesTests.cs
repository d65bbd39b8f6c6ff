/*
 * Exercises smaller park components, one group per test. These are carrying and filling a
 * container, spilling and breaking it, the race HUD's timed sequence, GUI scaling by resolution,
 * the witness bloom, Ryan's controller switch, the pinwheel, the ball tractor and Jalmera's
 * pointing. Each test builds its objects with the ParkScene helpers and drives simulated input and
 * the loop. It then asserts on component fields, transforms, enabled flags and logged lines.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.ParkPondRace
{
	public class ParkPiecesTests : ParkScene
	{
		/// <summary>
		/// Builds a gravity-free rigidbody with a 0.5 box collider and a FillableContainer, and
		/// returns both.
		/// </summary>
		Rigidbody Jug(Vector3 pos, out FillableContainer jug)
		{
			Rigidbody rb = Add<Rigidbody>("Jug");
			rb.useGravity = false;
			rb.transform.position = pos;
			BoxCollider box = rb.gameObject.AddComponent<BoxCollider>();
			box.size = Vector3.one * 0.5f;
			jug = rb.gameObject.AddComponent<FillableContainer>();
			return rb;
		}

		[Fact]
		public void Fire1OnABodyCarriesItAndFillsWhileInTheTap()
		{
			MainCamera(Vector3.zero);
			FillableContainer jug;
			Rigidbody rb = Jug(new Vector3(0, 0, 1.5f), out jug);
			GameObject qm = Off("QuestManager");
			qm.SetActive(true);
			PickUpObject hands = Add<PickUpObject>("Player");
			hands.tagFilter = "Container";
			// The pointer is placed on the jug, which lies 1.5 ahead of the camera at the origin.
			Input.SetMousePosition(new Vector3(640, 360, 0));
			Input.SetButton("Fire1", true);
			// With the tag filter set to Container, the untagged jug is not picked up. The filter
			// is then cleared and the button released and pressed again to start a fresh grab.
			Loop.Run(1);
			Assert.False(hands.hasBody);
			hands.tagFilter = string.Empty;
			Input.SetButton("Fire1", false);
			Loop.Run(1);
			Input.SetButton("Fire1", true);
			Loop.Run(30);
			// After 30 frames the jug is held kinematic at one unit ahead of the camera.
			Assert.True(hands.hasBody && rb.isKinematic && jug.isHeld);
			Assert.Equal(Vector3.forward, rb.transform.position);
			BoxCollider tap = Add<BoxCollider>("Tap");
			jug.triggerToFill = tap;
			for (int i = 0; i < 10; i++) jug.SendMessage("OnTriggerStay", tap);
			// Ten trigger stays in the tap raise fillLevel to 0.1, so each adds 0.01.
			Assert.Equal(0.1f, jug.fillLevel, 4);
			Input.SetButton("Fire1", false);
			Loop.Run(1);
			// Releasing drops the jug and gives it back to physics. The absent "Couldn't find
			// QuestManager" log shows the active QuestManager object was found.
			Assert.False(hands.hasBody || rb.isKinematic || jug.isHeld || Logged("Couldn't find QuestManager"));
		}

		[Fact]
		public void TiltedContainerSpillsAndBreaksOnGroundAfterStumble()
		{
			FillableContainer jug;
			Rigidbody rb = Jug(Vector3.zero, out jug);
			jug.fillLevel = 1f;
			jug.shardPrefab = Add<Transform>("Shard").gameObject;
			rb.transform.rotation = Quaternion.Euler(90, 0, 0);
			Loop.Run(2);
			Assert.True(jug.isSpilling);
			// The full jug tipped onto its side spills 0.06 over two frames, leaving 0.94.
			Assert.Equal(0.94f, jug.fillLevel, 4);
			BoxCollider ground = Add<BoxCollider>("Ground");
			ground.tag = "Ground";
			Collision hit = new Collision(ground, new[] { new ContactPoint(Vector3.zero, Vector3.up, rb.GetComponent<Collider>(), ground) });
			// A ground hit on its own leaves the jug intact. After ShouldBreak, the next hit
			// destroys it and leaves 20 shard clones.
			jug.OnCollisionEnter(hit);
			Loop.Run(1);
			Assert.True(jug != null);
			jug.SendMessage("ShouldBreak");
			jug.OnCollisionEnter(hit);
			Loop.Run(2);
			Assert.True(jug == null);
			Assert.Equal(20, System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Shard(Clone)").Length);
		}

		[Fact]
		public void HudHidesSlidesInTimesAndShowsResultsInOrder()
		{
			RaceTrackGUI gui = Hud();
			RaceTrackResultsColumn col = gui.resultColumns[0];
			RaceTrackSideEffectsColumn fx = gui.sideEffectsColumns[0];
			// Hud enables every texture, and the HUD is expected to hide them all on start.
			Assert.False(gui.lap1.enabled || gui.label1st.enabled || gui.wrongWay.enabled || gui.star.flag.enabled || fx.textures[0].enabled || col.textures[0].enabled);
			Vector3 home = gui.label1st.transform.localPosition;
			gui.TurnOn();
			Assert.True(gui.lap1.enabled && gui.label1st.enabled);
			// TurnOn places label1st 0.5 to the left of home. It slides back within a second while
			// the timer shows 0:01.00.
			Assert.Equal(-0.5f, gui.label1st.transform.localPosition.x, 3);
			Loop.RunSeconds(1f);
			Assert.Equal(home, gui.label1st.transform.localPosition);
			Assert.Equal("0:01.00", gui.raceTrackTimer.GetComponent<GUIText>().text);
			gui.Lap2();
			Assert.True(gui.lap2.enabled && !gui.lap1.enabled);
			gui.TurnOnRaceResults();
			Assert.True(gui.star.flag.enabled);
			// Results appear in stages: the column after 0.55 s, the star result after 3.5 s more
			// with the column text and effect hidden, and the side effect after 2 s more.
			Loop.RunSeconds(0.55f);
			Assert.True(col.textures[0].enabled && col.texts[0].enabled);
			Assert.False(gui.star.results[0].enabled);
			Loop.RunSeconds(3.5f);
			Assert.True(gui.star.results[0].enabled && !col.texts[0].enabled && !fx.textures[0].enabled);
			Loop.RunSeconds(2f);
			Assert.True(fx.textures[0].enabled);
			gui.TurnOffRaceResults();
			Loop.RunSeconds(0.6f);
			Assert.False(gui.label1st.enabled || gui.lap2.enabled || gui.star.flag.enabled || fx.textures[0].enabled || col.textures[0].enabled);
			// After turning off, label1st is left 0.5 to the left of its home position.
			Assert.Equal(home, gui.label1st.transform.localPosition + Vector3.right * 0.5f);
		}

		[Fact]
		public void GuiTextureScalesInsetAndFontByScreenHeight()
		{
			Screen.SetResolution(1920, 1080, true);
			GameObject go = Off("Label");
			GUITexture tex = go.AddComponent<GUITexture>();
			GUIText text = go.AddComponent<GUIText>();
			text.pixelOffset = new Vector2(10, 20);
			RaceTrackGUITexture scale = go.AddComponent<RaceTrackGUITexture>();
			scale.x = 10; scale.y = 20;
			go.SetActive(true);
			Loop.Run(1);
			// Values are checked only after the switch to 1280x720. The offsets 15 and 30 are 1.5
			// times the set x and y of 10 and 20.
			Screen.SetResolution(1280, 720, false);
			Assert.Equal(new Rect(15, 30, 384, 384), tex.pixelInset);
			Assert.Equal(45, text.fontSize);
			Assert.Equal(new Vector2(15, 30), text.pixelOffset);
		}

		[Fact]
		public void BloomLerpsToWitnessAndBackAndRyanSwitchesControllerWithMeshHidden()
		{
			FastBloom bloom = Add<FastBloom>("Cam");
			bloom.intensity = 0.5f; bloom.threshhold = 0.5f;
			ParkWitnessBloom wb = bloom.gameObject.AddComponent<ParkWitnessBloom>();
			wb.bloom = bloom;
			Loop.Run(1);
			wb.WitnessBloom(2);
			Loop.RunSeconds(2.1f);
			// WitnessBloom(2) takes intensity from 0.5 to 2.5 and threshold from 0.5 to 0.3 within
			// about two seconds. WitnessBloomUndo(1) brings intensity back in about one.
			Assert.Equal(2.5f, bloom.intensity, 1);
			Assert.Equal(0.3f, bloom.threshhold, 1);
			wb.WitnessBloomUndo(1);
			Loop.RunSeconds(1.1f);
			Assert.Equal(0.5f, bloom.intensity, 1);

			GameObject ryan = Off("Ryan");
			Animator anim = ryan.AddComponent<Animator>();
			SkinnedMeshRenderer mesh = Add<SkinnedMeshRenderer>("Mesh", ryan.transform);
			RyanParkAnimSwitch sw = ryan.AddComponent<RyanParkAnimSwitch>();
			RuntimeAnimatorController park = new RuntimeAnimatorController { name = "Park" };
			sw.ryanAnimControllers = new[] { new RuntimeAnimatorController(), park };
			ryan.SetActive(true);
			sw.SwitchAnimController(1);
			// The mesh is hidden at the switch. The new controller is set one frame later and the
			// mesh is shown the frame after.
			Assert.False(mesh.enabled);
			Loop.Run(1);
			Assert.Same(park, anim.runtimeAnimatorController);
			Loop.Run(1);
			Assert.True(mesh.enabled);

			PinWheelSpinner pin = Add<PinWheelSpinner>("Pinwheel");
			Loop.RunSeconds(1f);
			// One second turns the pinwheel one degree about z.
			Assert.Equal(1f, pin.transform.localEulerAngles.z, 2);
		}

		[Fact]
		public void BallTractorPullsAFreeBallInThenSnapsAndStops()
		{
			BallTractor tractor = Add<BallTractor>("Dog");
			Rigidbody ball = Add<Rigidbody>("Ball");
			ball.useGravity = false;
			ball.transform.position = new Vector3(3, 0, 0);
			tractor.tennisBall = ball.transform;
			tractor.TurnOn();
			Loop.Run(2);
			// From x 3 the ball is pulled toward the dog. At 0.5 the move-distance path is logged,
			// and at 0.01 the ball snaps to the dog and the tractor stops.
			Assert.True(ball.velocity.x < 0);
			ball.velocity = Vector3.zero;
			ball.transform.position = new Vector3(0.5f, 0, 0);
			Loop.Run(2);
			Assert.True(Logged("via move distance"));
			ball.transform.position = new Vector3(0.01f, 0, 0);
			Loop.Run(1);
			Assert.Equal(Vector3.zero, ball.transform.position);
			Assert.False(tractor.isActive);
		}

		[Fact]
		public void JalmeraPointsAtTheDuckByAngleAndThrowsOnceThePoseSettles()
		{
			Animator anim = Add<Animator>("Jalmera");
			JalmeraPondBehavior j = anim.gameObject.AddComponent<JalmeraPondBehavior>();
			j.duck = new GameObject("Duck").transform;
			j.duck.position = new Vector3(1, 0, 1);
			Loop.Run(2);
			j.PointAtDuck();
			Loop.RunSeconds(1f);
			// The duck at (1,0,1) lies 45 degrees off the forward axis, so calcAngle is 45 and
			// pointLeftRight falls below -0.5.
			Assert.Equal(45f, j.calcAngle, 3);
			Assert.True(anim.GetFloat("pointLeftRight") < -0.5f);
			j.Throw();
			Loop.RunSeconds(0.5f);
			// Throw is still false after 0.5 s and set by 1.1 s, together with waitingForThrow.
			Assert.False(anim.GetBool("Throw"));
			Loop.RunSeconds(0.6f);
			Assert.True(anim.GetBool("Throw") && j.waitingForThrow);
		}
	}
}
