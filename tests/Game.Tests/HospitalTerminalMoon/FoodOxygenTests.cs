/*
 * Tests the hospital FoodTank and OxygenTank on the AC engine from Engine(), aiming the mouse at
 * hotspots and using the InteractionA button as the player's press. FoodTank's moving parts are
 * TransformLerp objects built by Lerp. Their move, rotate and scale end values are what the
 * assertions divide out.
 */
using System.Linq;
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.HospitalTerminalMoon
{
	public class FoodOxygenTests : HospitalScene
	{
		[Fact]
		public void HoldingButtonBuildsPressureUntilExhaustsBlowAndClicksReset()
		{
			Engine();
			FoodTank f = Make<FoodTank>();
			f.buttonHotspot = Hot("Button");
			Hotspot[] ex = { f.exhaust0Hotspot = Hot("E0"), f.exhaust1Hotspot = Hot("E1"), f.exhaust2Hotspot = Hot("E2"), f.exhaust3Hotspot = Hot("E3") };
			f.button = Lerp("b", true, false, false); f.plunger = Lerp("p", true, false, false); f.meter = Lerp("m", false, false, true);
			f.pressureGauge = Lerp("g", false, true, false); f.thermometer = Lerp("t", true, false, false);
			f.exhaust0 = Lerp("e0", false, true, false); f.exhaust1 = Lerp("e1", false, true, false); f.exhaust2 = Lerp("e2", false, true, false); f.exhaust3 = Lerp("e3", false, true, false);
			Loop.Run(1);
			Assert.False(ex[0].IsOn());
			Aim(f.buttonHotspot);
			Input.SetButton("InteractionA", true);
			Loop.RunSeconds(10f);
			Assert.True(f.isPushing);
			// Lerp's end values give the mappings. The plunger moves to x 1, so its x equals
			// plungerLerp; the meter scales x to 0, so it reads 1 - meterLerp; the gauge turns to
			// 90 degrees, so its x angle is 90 × pressureGaugeLerp.
			Assert.Equal(0f, f.button.transform.localPosition.y, 3);
			Assert.Equal(f.plungerLerp, f.plunger.transform.localPosition.x, 3);
			Assert.Equal(1f - f.meterLerp, f.meter.transform.localScale.x, 3);
			Assert.Equal(f.pressureGaugeLerp * 90f, f.pressureGauge.transform.localEulerAngles.x, 1);
			Assert.Equal(f.pressureGaugeLerp, f.thermometerLerp);
			Loop.RunSeconds(16f);
			// Holding for 26 s in all blows the tank and turns on all four exhausts. Clicking each
			// exhaust for one frame turns it off; once all are off isBlown clears and resetCount
			// is back at 0.
			Assert.True(f.isBlown);
			Assert.True(ex.All(h => h.IsOn()));
			Input.SetButton("InteractionA", false);
			foreach (Hotspot h in ex)
			{
				Loop.Run(1);
				Aim(h);
				Input.SetButton("InteractionA", true);
				Loop.Run(1);
				Input.SetButton("InteractionA", false);
			}
			Loop.Run(1);
			Assert.False(f.isBlown);
			Assert.True(ex.All(h => !h.IsOn()));
			Assert.Equal(0, f.resetCount);
		}

		[Fact]
		public void ValveClickMovesBallTargetAndTurnsValve()
		{
			Engine();
			Transform tank = new GameObject("Tank").transform;
			OxygenBallMarker ball = Make<OxygenBallMarker>("Ball", tank);
			ball.gameObject.AddComponent<Rigidbody>().useGravity = false;
			ball.heightMarker = new GameObject("Marker").transform;
			ball.transform.localPosition = new Vector3(0f, 0.5f, 0f);
			OxygenTank o = Make<OxygenTank>();
			o.valveTarget = new GameObject("ValveTarget").transform;
			o.valveOpen = Hot("Open");
			o.valveClose = Hot("Close");
			o.ballAndMarker = ball;
			o.oxygenValveSounds = Make<ManagedSound>("Valve").gameObject.AddComponent<OxygenValveSounds>();
			ball.tankSounds = Make<ManagedSound>("Air").gameObject.AddComponent<OxygenMachineSounds>();
			o.SetBallLerp(0.5f);
			o.SetMarkerLerp(0.2f);
			// ballOffset is the ball lerp minus the marker lerp: 0.5 − 0.2 = 0.3.
			Assert.Equal(0.3f, o.ballOffset, 4);
			Input.SetKey("o", true);
			Loop.Run(1);
			Input.SetKey("o", false);
			Aim(o.valveOpen);
			Input.SetButton("InteractionA", true);
			Loop.Run(10);
			// Ten frames on the open valve raise the target by 0.005 each, to 0.55, giving an
			// offset of 0.55 − 0.2 = 0.35. They also turn the valve 2 degrees per frame to −20,
			// read back as 340.
			Assert.Equal(0.5f + 10 * 0.005f, ball.targetBallLerp, 4);
			Assert.Equal(0.35f, o.ballOffset, 4);
			Assert.Equal(360f - 20f, o.valveTarget.localEulerAngles.y, 2);
			Assert.Contains(Logs, l => l.StartsWith("ValeSounds: StartSound"));
			Input.SetButton("InteractionA", false);
			ball.randomMovePower = 0f;
			Loop.RunSeconds(14f);
			float volume = ball.tankSounds.GetComponent<ManagedSound>().externalVolumeFactor;
			Loop.RunSeconds(1f);
			// After release the valve sound stops, the marker settles near y 0.28, and the air
			// sound's pitch and volume factor change with the ball. A ball placed far outside is
			// pulled back to (0.2, 1, 0) within two frames.
			Assert.Equal(0.28f, ball.heightMarker.position.y, 0.01f);
			Assert.True(ball.transform.position.y >= 0.1f && ball.transform.position.y <= 1f);
			Assert.Contains(Logs, l => l.StartsWith("ValeSounds: StopSound"));
			Assert.True(ball.tankSounds.GetComponent<AudioSource>().pitch > 1f);
			Assert.NotEqual(volume, ball.tankSounds.GetComponent<ManagedSound>().externalVolumeFactor);
			ball.transform.position = new Vector3(2f, 3f, 0f);
			Loop.Run(2);
			Near(new Vector3(0.2f, 1f, 0f), ball.transform.position);
		}
	}
}
