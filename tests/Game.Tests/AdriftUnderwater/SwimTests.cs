/*
 * Tests SwimmingPlayer drift, sinking and buoyancy, and how a BubbleLevel trigger catches and
 * releases the swimmer. Trigger calls are sent by SendMessage with the swimmer's collider.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.AdriftUnderwater
{
	public class SwimTests : AdriftScene
	{
		SwimmingPlayer Swimmer(out Collider col)
		{
			GameObject go = new GameObject("Swimmer") { tag = "Player" };
			col = go.AddComponent<BoxCollider>();
			return go.AddComponent<SwimmingPlayer>();
		}

		[Fact]
		public void SwimmerSinksIsCaughtByBubbleAndBreaksFree()
		{
			Collider col;
			SwimmingPlayer sp = Swimmer(out col);
			Input.SetAxis("Horizontal", 1f);
			Loop.Run(10);
			Input.SetAxis("Horizontal", 0f);
			// Ten frames of full right input move x by 10*5/60, about 0.833. Over the same frames
			// y falls by 10*0.25*0.03 = 0.075, and buoyancy reads 44.
			Assert.Equal(10 * 5f / 60f, sp.transform.position.x, 3);
			Assert.Equal(-10 * 0.25f * 0.03f, sp.transform.position.y, 4);
			Assert.Equal(44f, sp.buoyancy, 3);

			GameObject bubble = new GameObject("Bubble");
			bubble.transform.position = new Vector3(0f, 3f, 0f);
			bubble.AddComponent<BubbleLevel>();
			bubble.SendMessage("OnTriggerEnter", col);
			// 120 frames pull the swimmer to within 0.1 of the bubble at (0,3,0), resting with
			// buoyancy 90.
			Loop.Run(120);
			Assert.True(sp.isResting);
			Assert.True(Vector3.Distance(sp.transform.position, bubble.transform.position) <= 0.1f);
			Assert.Equal(90f, sp.buoyancy);

			// Two 0.5 s holds of Up with a release between them keep the swimmer resting. A single
			// hold lasting 0.8 s breaks it free.
			Input.SetKey(KeyCode.UpArrow, true);
			Loop.RunSeconds(0.5f);
			Input.SetKey(KeyCode.UpArrow, false);
			Loop.Run(1);
			Input.SetKey(KeyCode.UpArrow, true);
			Loop.RunSeconds(0.5f);
			Assert.True(sp.isResting);
			Loop.RunSeconds(0.3f);
			Input.SetKey(KeyCode.UpArrow, false);
			Assert.False(sp.isResting);
		}

		[Fact]
		public void LowBuoyancySinksAtFullPowerAndTriggerExitFrees()
		{
			Collider col;
			SwimmingPlayer sp = Swimmer(out col);
			sp.buoyancy = 10f;
			Loop.Run(10);
			// Buoyancy 10 sinks 0.03 per frame, giving -0.3 after ten frames.
			Assert.Equal(-0.3f, sp.transform.position.y, 4);
			GameObject bubble = new GameObject("Bubble");
			bubble.AddComponent<BubbleLevel>();
			bubble.SendMessage("OnTriggerEnter", col);
			Loop.Run(5);
			// OnTriggerExit frees the swimmer from the bubble.
			bubble.SendMessage("OnTriggerExit", col);
			Assert.False(sp.isResting);
		}
	}
}
