/*
 * Tests the pond: bread dropping from a bag and floating, the duck swimming to and eating bread,
 * Jalmera's thrown copies, a throw that startles the duck, idle actions and sinking bread. Pond
 * builds a 40 by 40 water volume with its top at y 0, a guide camera, the duck with its model and
 * camera target, and a bag with the given number of pieces. Piece builds a floating bread with its
 * swim and eat hotspots and eat trigger. Tests advance the loop and check positions, animator
 * parameters and the duck's mode enums.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.ParkPondRace
{
	public class PondTests : ParkScene
	{
		/// <summary>
		/// Set by Pond so that the tests can read them.
		/// </summary>
		GuideDuck guide;
		DuckBehaviour duck;
		Animator anim;
		BreadDrop drop;

		// The pond as the scene joins it: the water with its volume (surface at y 0), an orbit camera, the duck with its
		// animated model, one bread bag of floating pieces.
		void Pond(int pieces)
		{
			BoxCollider water = Add<BoxCollider>("Water");
			water.isTrigger = true;
			// A centre y of -1 and a height of 2 put the water's top face at y 0.
			water.center = new Vector3(0, -1, 0);
			water.size = new Vector3(40, 2, 40);
			water.gameObject.AddComponent<IxdaRen.DynamicWaterSystem.FluidVolume>();
			GameObject fp = new GameObject("FPCam") { tag = "FirstPersonCamera" };
			fp.AddComponent<AC.FirstPersonCamera>();
			guide = Add<GuideDuck>("GuideDuck");
			GameObject d = Off("Duck");
			d.tag = "Duck";
			Rigidbody rb = d.AddComponent<Rigidbody>();
			rb.useGravity = false;
			rb.drag = 2f;
			anim = Add<Animator>("Model", d.transform);
			Add<Transform>("CamTarget", d.transform);
			duck = d.AddComponent<DuckBehaviour>();
			duck.duckTarget = new GameObject("DuckTarget").transform;
			duck.duckCamera = guide;
			GameObject bag = Off("BreadDrop");
			drop = bag.AddComponent<BreadDrop>();
			// The bag drops its first piece after half a second, so the tests wait 0.6.
			drop.waitToDrop = 0.5f;
			drop.dropSpot = new GameObject("DropSpot").transform;
			drop.dropSpot.position = new Vector3(0, 0.5f, 2);
			// pieces may be 0, which leaves an empty bag for tests that bring their own bread.
			drop.breadPieces = new DuckBreadEat[pieces];
			for (int i = 0; i < pieces; i++) drop.breadPieces[i] = Piece("Bread" + i);
			d.SetActive(true);
			bag.SetActive(true);
		}

		DuckBreadEat Piece(string name)
		{
			GameObject p = new GameObject(name) { tag = "Bread" };
			Rigidbody rb = p.AddComponent<Rigidbody>();
			// Starts kinematic and without gravity. The bread test expects it to be falling once
			// dropped.
			rb.isKinematic = true;
			rb.useGravity = false;
			p.AddComponent<SphereCollider>().radius = 0.05f;
			p.AddComponent<IxdaRen.DynamicWaterSystem.BuoyancyForce>();
			p.AddComponent<MeshRenderer>();
			DuckBreadEat bread = p.AddComponent<DuckBreadEat>();
			bread.swimToHotspot = Add<AC.Hotspot>(name + "Swim", p.transform);
			bread.eatHotspot = Add<AC.Hotspot>(name + "Eat", p.transform);
			bread.eatTrigger = Add<SphereCollider>(name + "Trigger", p.transform).gameObject.AddComponent<AC.AC_Trigger>();
			return bread;
		}

		[Fact]
		public void DroppedBreadFallsOntoThePondAndFloatsAtTheSurface()
		{
			Pond(1);
			Rigidbody bread = drop.breadPieces[0].GetComponent<Rigidbody>();
			Loop.RunSeconds(0.6f);
			Assert.True(bread.gameObject.activeSelf && bread.velocity.y < 0f);
			Loop.RunSeconds(10f);
			// After ten seconds the piece rests just below the surface, at about -0.02, and is
			// nearly still.
			Assert.InRange(bread.position.y, -0.021f, -0.019f);
			Assert.InRange(bread.velocity.magnitude, 0f, 0.01f);
		}

		[Fact]
		public void DuckSwimsToDroppedBreadEatsItAndGoesIdle()
		{
			Pond(2);
			DuckBreadEat bread = drop.breadPieces[0];
			// Pieces stay hidden until dropped. After the first drop, the next index is 1.
			Assert.False(bread.gameObject.activeSelf);
			Loop.RunSeconds(0.6f);
			Assert.True(bread.gameObject.activeSelf && drop.currentDropBreadIndex == 1);
			bread.SwimToBread();
			// SwimToBread targets a point 0.4 short of the bread in z. TargetThisBread later
			// targets the bread itself.
			Assert.True(bread.transform.position + new Vector3(0, 0, -0.4f) == duck.duckTarget.position);
			Loop.RunSeconds(0.5f);
			Assert.True(duck.isSwimming && anim.GetFloat("speed") > 0f);
			Loop.RunSeconds(8f);
			// After 8 s of swimming, the duck's z is between 0.8 and 1.6, short of the bread at z
			// 2.
			Assert.InRange(duck.transform.position.z, 0.8f, 1.6f);
			bread.eatHotspot.TurnOff();
			bread.TargetThisBread();
			Assert.True(bread.transform.position == duck.duckTarget.position);
			duck.EnterEatMode();
			// Up to 600 frames are allowed to reach EAT. Eating ends after about two seconds, then
			// EXIT_EAT, then IDLE with the eat hotspot back on.
			for (int i = 0; i < 600 && duck.duckMode != DuckBehaviour.DuckMode.EAT; i++) Loop.Run(1);
			Assert.Equal(DuckBehaviour.DuckMode.EAT, duck.duckMode);
			Assert.True(anim.GetInteger("eating") == 1 && anim.GetBool("Eat"));
			Loop.RunSeconds(2.05f);
			Assert.Equal(0, anim.GetInteger("eating"));
			Loop.RunSeconds(1f);
			Assert.Equal(DuckBehaviour.DuckMode.EXIT_EAT, duck.duckMode);
			for (int i = 0; i < 600 && duck.duckMode != DuckBehaviour.DuckMode.IDLE; i++) Loop.Run(1);
			Assert.Equal(DuckBehaviour.DuckMode.IDLE, duck.duckMode);
			Assert.True(bread.eatHotspot.IsOn());
		}

		[Fact]
		public void JalmeraThrowsACopyAlongTheViewAndTheSecondThrowIsEaten()
		{
			Pond(1);
			Camera cam = MainCamera(new Vector3(0, 1, -1));
			DuckBreadEat held = Piece("Held");
			held.breadDrop = drop;
			PositionAtTarget hand = held.gameObject.AddComponent<PositionAtTarget>();
			// The hotspots and the trigger get PositionAtTarget too, like the held bread.
			foreach (Component h in new Component[] { held.swimToHotspot, held.eatHotspot, held.eatTrigger }) h.gameObject.AddComponent<PositionAtTarget>();
			JalmeraPondBehavior jalmera = Add<Animator>("Jalmera").gameObject.AddComponent<JalmeraPondBehavior>();
			jalmera.breadJalmeraThrows = held.gameObject;
			held.jalmera = jalmera;
			DuckEatsJalmeraBread auto = duck.gameObject.AddComponent<DuckEatsJalmeraBread>();
			auto.duck = duck;
			auto.breadDrop = drop;
			// Equal minimum and maximum force give a single throw strength.
			held.maxThrowForce = held.minThrowForce = 5f;
			Loop.RunSeconds(0.6f);
			// Set directly, as if Throw had run.
			jalmera.waitingForThrow = true;
			jalmera.DuplicateAndThrow();
			Loop.Run(2);
			// The throw hides the held piece and adds a copy at dropped index 1 with id 1, moving
			// in +z along the camera's view. waitingForThrow clears within 3.2 s.
			Assert.False(held.GetComponent<Renderer>().enabled);
			GameObject copy = drop.droppedPieces[1];
			Assert.True(copy.GetComponent<DuckBreadEat>().id == 1 && drop.jalmeraDropBreadIndex == 1);
			Assert.True(copy.GetComponent<Rigidbody>().velocity.z > 0f);
			Loop.RunSeconds(3.2f);
			Assert.False(jalmera.waitingForThrow);
			// The copy is moved to x 3 before the trigger, and Wings stays off.
			copy.transform.position = new Vector3(3, 0, 0);
			auto.SendMessage("OnTriggerEnter", copy.GetComponent<Collider>());
			Assert.False(anim.GetBool("Wings"));
			// A second throw after reset adds piece 2. Touching the duck, it leads to
			// SWIM_TO_BREAD within 5.1 s and to EAT_BREAD within 1200 frames, with the duck target
			// on the bread.
			held.ResetDuplicateAndThrow();
			held.DuplicateAndThrow();
			Loop.RunSeconds(1f);
			GameObject second = drop.droppedPieces[2];
			auto.SendMessage("OnTriggerEnter", second.GetComponent<Collider>());
			Loop.RunSeconds(5.1f);
			Assert.Equal(DuckEatsJalmeraBread.DuckBreadMode.SWIM_TO_BREAD, auto.duckBreadMode);
			for (int i = 0; i < 1200 && auto.duckBreadMode != DuckEatsJalmeraBread.DuckBreadMode.EAT_BREAD; i++) Loop.Run(1);
			Assert.Equal(DuckEatsJalmeraBread.DuckBreadMode.EAT_BREAD, auto.duckBreadMode);
			Assert.True(second.transform.position == duck.duckTarget.position);
		}

		[Fact]
		public void BreadThrownOntoTheDuckScaresItAwayForFourSeconds()
		{
			Pond(0);
			DuckEatsJalmeraBread auto = duck.gameObject.AddComponent<DuckEatsJalmeraBread>();
			auto.duck = duck;
			auto.breadDrop = drop;
			Loop.Run(1);
			// With the duck at x 5 and the thrown piece 0.1 away, the trigger sets Wings and
			// duckTail 1 and sends the target to (2,0,0). After 4.1 s the target moves to the
			// bread at x 5.1.
			duck.transform.position = new Vector3(5, 0, 0);
			DuckBreadEat thrown = Piece("Thrown");
			thrown.transform.position = new Vector3(5.1f, 0, 0);
			drop.JalmeraThrowBreadPiece(thrown.gameObject);
			auto.SendMessage("OnTriggerEnter", thrown.GetComponent<Collider>());
			Assert.True(anim.GetBool("Wings") && anim.GetInteger("duckTail") == 1);
			Assert.Equal(new Vector3(2, 0, 0), duck.duckTarget.position);
			Loop.RunSeconds(4.1f);
			Assert.Equal(new Vector3(5.1f, 0, 0), duck.duckTarget.position);
		}

		[Fact]
		public void StillDuckKeepsDoingIdleActionsAndFeedingMessageActs()
		{
			Pond(0);
			FeedTheDuck feed = duck.gameObject.AddComponent<FeedTheDuck>();
			feed.duckMouth = Add<SphereCollider>("Mouth", duck.transform);
			feed.duckMouth.enabled = false;
			// Kinematic so the duck stays in place while idle.
			duck.GetComponent<Rigidbody>().isKinematic = true;
			duck.EatWhileIdle();
			int actions = 0;
			// Counts idle animator triggers over 1200 frames, resetting each one so its next
			// firing is counted again. At least three are expected.
			for (int i = 0; i < 60 * 20; i++)
			{
				Loop.Run(1);
				foreach (string t in new[] { "Quack", "NibbleWater", "Wings" }) if (anim.GetBool(t)) { actions++; anim.ResetTrigger(t); }
			}
			Assert.True(actions >= 3, "idle actions: " + actions);
			// Without bread to nibble, a picked nibble passes and the actions go on.
			duck.DontEatWhileIdle();
			actions = 0;
			// Twice as many frames, with NibbleWater no longer counted.
			for (int i = 0; i < 60 * 40; i++)
			{
				Loop.Run(1);
				foreach (string t in new[] { "Quack", "Wings" }) if (anim.GetBool(t)) { actions++; anim.ResetTrigger(t); }
			}
			Assert.True(actions >= 3, "idle actions without bread: " + actions);
			// DuckEat enables the mouth collider.
			feed.SendMessage("DuckEat");
			Assert.True(feed.duckMouth.enabled);
		}

		[Fact]
		public void SunkBreadLosesBuoyancyDragsAndIsGoneAfterFiveSeconds()
		{
			IxdaRen.DynamicWaterSystem.BuoyancyForce buoy = Add<IxdaRen.DynamicWaterSystem.BuoyancyForce>("Bread");
			buoy.gameObject.AddComponent<Rigidbody>();
			SinkBread sink = buoy.gameObject.AddComponent<SinkBread>();
			// Sink turns off buoyancy and sets drag to 20. The object is still active at 4.9 s and
			// inactive by 5.1 s.
			sink.Sink();
			Assert.True(!buoy.enabled && buoy.GetComponent<Rigidbody>().drag == 20f);
			Loop.RunSeconds(4.9f);
			Assert.True(sink.gameObject.activeSelf);
			Loop.RunSeconds(0.2f);
			Assert.False(sink.gameObject.activeSelf);
		}
	}
}
