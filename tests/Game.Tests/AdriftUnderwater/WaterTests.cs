/*
 * Tests the underwater swim scene and one row boat setting. Dive builds on the base class's rig.
 * It adds a diver carrying UnderwaterSpin on a three-point vertical path, a target below and a
 * Hotspot target above, a kinematic life preserver, the hint letterbox and the fog blend. Strokes
 * then presses and releases "InteractionA" through the game loop while the camera pitch chooses up
 * or down. The assertions follow the swim from the spin start, through surfacing and its cooldown,
 * to the drift back to the midpoint.
 */
using AC;
using IxdaRen.DynamicWaterSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests.AdriftUnderwater
{
	public class WaterTests : RigScene
	{
		/// <summary>
		/// Shared between Dive and the tests; every test that reads them must call Dive first.
		/// </summary>
		UnderwaterSpin spin;
		Hints hints;
		GuideUnderwater guide;
		AboveBelowWaterFog fog;
		Rigidbody lifeBody;

		void Dive()
		{
			Rig();
			guide = player.gameObject.AddComponent<GuideUnderwater>();
			fog = main.gameObject.AddComponent<AboveBelowWaterFog>();
			fog.swimLerp = 0.7f;
			GameObject h = new GameObject("Hints");
			// The Hints object stays inactive while its renderer and label fields are filled, so
			// its components only wake once those fields are set.
			h.SetActive(false);
			hints = h.AddComponent<Hints>();
			hints.button = new GameObject("Button").AddComponent<MeshRenderer>();
			hints.letterBoxTop = new GameObject("Top").AddComponent<MeshRenderer>();
			hints.letterBoxBottom = new GameObject("Bottom").AddComponent<MeshRenderer>();
			hints.hintLabel = new GameObject("Hint", typeof(MeshRenderer)).AddComponent<TextMesh>();
			hints.commandLabel = new GameObject("Command", typeof(MeshRenderer)).AddComponent<TextMesh>();
			h.SetActive(true);
			BezierPath path = Make<BezierPath>("SwimPath");
			// Creates three empty path points, one per pass; the next loop places them at y -10,
			// -5 and 0 (i = 0, 1, 2 gives -10 + 5i).
			foreach (float y in new[] { -10f, -5f, 0f })
				new GameObject("P").transform.SetParent(path.transform, false);
			for (int i = 0; i < 3; i++) path.transform.GetChild(i).position = new Vector3(0f, -10f + 5f * i, 0f);
			GameObject diver = new GameObject("Diver");
			// The diver starts at y -5, level with the middle path point.
			diver.transform.position = new Vector3(0.2f, -5f, 0f);
			diver.AddComponent<Rigidbody>().isKinematic = true;
			new GameObject("Model", typeof(Animator)).transform.SetParent(diver.transform, false);
			spin = diver.AddComponent<UnderwaterSpin>();
			spin.swimPath = path;
			spin.swimDownTarget = new GameObject("Down").transform;
			spin.swimDownTarget.position = new Vector3(0f, -20f, 0f);
			spin.swimUpTarget = Make<Hotspot>("Up").transform;
			spin.swimUpTarget.position = new Vector3(0f, 5f, 0f);
			spin.swimUpTarget.GetComponent<Hotspot>().TurnOn();
			GameObject life = new GameObject("LifePreserver");
			lifeBody = life.AddComponent<Rigidbody>();
			// Kept kinematic here; the surfacing test expects it to be released when the diver
			// reaches the top.
			lifeBody.isKinematic = true;
			life.AddComponent<BuoyancyForce>();
			new GameObject("Ring", typeof(BoxCollider)).transform.SetParent(life.transform, false);
			spin.life = life.AddComponent<ManageBuoyancyForce>();
		}

		void Strokes(int n, bool untilSurface = false)
		{
			// Each stroke is one frame held and twenty released, 21 frames in all; with
			// untilSurface the loop ends early once currentTime reaches 1.
			for (int i = 0; i < n && !(untilSurface && spin.currentTime >= 1f); i++)
			{
				Input.SetButton("InteractionA", true);
				Loop.Run(1);
				Input.SetButton("InteractionA", false);
				Loop.Run(20);
			}
		}

		[Fact]
		public void SwimUpToSurfaceCoolsDownAndDriftsBack()
		{
			Dive();
			// The 0.7 set in Dive is expected to be back at 0 once Dive has returned.
			Assert.Equal(0f, fog.swimLerp);
			spin.Spin();
			Assert.Equal(RigidbodyConstraints.FreezePosition, spin.GetComponent<Rigidbody>().constraints);
			Assert.Equal(0.5f, spin.rootTime, 2);
			Loop.RunSeconds(1.2f);
			Assert.True(spin.isSwimMode);
			// Negative pitch tilts the camera upward, which the test expects to turn strokes into
			// upward swimming.
			main.transform.rotation = Quaternion.Euler(-30f, 0f, 0f);
			Strokes(3);
			Assert.True(spin.currentTime > 0.5f);
			Assert.True(guide.isSwimmingUp);
			Strokes(20, true);
			Assert.Equal(1f, spin.currentTime);
			Assert.True(spin.cantSwimTimer > 5f);
			Assert.False(lifeBody.isKinematic);
			Assert.True(hints.letterBox);
			Assert.False(guide.enableFollow || guide.canSwim);
			Assert.False(spin.swimUpTarget.GetComponent<Hotspot>().IsOn());
			// Ten seconds of waiting cover the cooldown; the diver is expected to drift back to
			// the middle and regain control and the hotspot.
			Loop.RunSeconds(10f);
			Assert.Equal(0.5f, spin.currentTime, 2);
			Assert.False(hints.letterBox);
			Assert.True(guide.enableFollow && guide.canSwim);
			Assert.True(spin.swimUpTarget.GetComponent<Hotspot>().IsOn());
			Strokes(20, true);
			Loop.RunSeconds(1f);
			Assert.InRange(fog.swimLerp, 0.1f, 2f);
		}

		[Fact]
		public void LookingDownSwimsTowardTheDepthsAndStopSpinTreads()
		{
			Dive();
			spin.Spin();
			Loop.RunSeconds(1.2f);
			// Positive pitch tilts the camera downward, so strokes move the diver toward the lower
			// target.
			main.transform.rotation = Quaternion.Euler(40f, 0f, 0f);
			Strokes(4);
			Assert.True(spin.currentTime < 0.5f);
			Assert.False(guide.isSwimmingUp);
			Assert.Equal(RigidbodyConstraints.None, spin.GetComponent<Rigidbody>().constraints);
			// After four seconds without strokes the diver is expected back at the midpoint, with
			// its position frozen again.
			Loop.RunSeconds(4f);
			Assert.Equal(0.5f, spin.currentTime, 2);
			Assert.Equal(RigidbodyConstraints.FreezePosition, spin.GetComponent<Rigidbody>().constraints);
			spin.StopSpin();
			Assert.False(spin.isSwimMode);
			Assert.True(spin.GetComponentInChildren<Animator>().GetBool("Treading"));
		}

		[Fact]
		public void RowBoatCentreOfMassFromMarker()
		{
			// The boat is built inactive so the centre-of-mass marker is placed before RowBoatOar
			// wakes; the rigidbody is then expected to take the marker's local position.
			GameObject boat = new GameObject("Boat");
			boat.SetActive(false);
			Rigidbody rb = boat.AddComponent<Rigidbody>();
			RowBoatOar oar = boat.AddComponent<RowBoatOar>();
			oar.centerOfMass = new GameObject("COM").transform;
			oar.centerOfMass.SetParent(boat.transform, false);
			oar.centerOfMass.localPosition = new Vector3(0f, -0.5f, 0.2f);
			boat.SetActive(true);
			Near(new Vector3(0f, -0.5f, 0.2f), rb.centerOfMass);
		}
	}
}
