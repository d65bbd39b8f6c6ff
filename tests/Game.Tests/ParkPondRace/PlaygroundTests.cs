/*
 * Covers the playground: pushing the swing with the mouse, the swing animation toggle, Jalmera's
 * swing voice and the merry-go-round. Each test builds its objects with the park helpers and holds
 * or releases simulated mouse buttons and keys. It then reads velocity, animator floats, hotspot
 * state and which ManagedSound is playing after set frame counts or seconds.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class PlaygroundTests : ParkScene
	{
		[Fact]
		public void HoldingPushesTheSwingUpToSpeedFiveWithSoundByDirection()
		{
			MainCamera(Vector3.zero);
			Add<AC.PlayerInput>("GameEngine").tag = "GameEngine";
			GameObject seat = Off("Swing");
			Rigidbody rb = seat.AddComponent<Rigidbody>();
			rb.useGravity = false;
			SwingPlayerControl swing = seat.AddComponent<SwingPlayerControl>();
			swing.swingBackSound = Sound("Back");
			swing.swingForwardSound = Sound("Forward");
			seat.transform.localEulerAngles = new Vector3(-20, 0, 0);
			seat.SetActive(true);
			Loop.Run(1);
			// Holding the button before TurnOn must leave the seat still.
			Input.SetMouseButton(0, true);
			Loop.RunSeconds(0.5f);
			Assert.Equal(0f, rb.velocity.magnitude);
			swing.TurnOn();
			Loop.RunSeconds(0.05f);
			Assert.True(rb.velocity.magnitude > 0f);
			Loop.RunSeconds(1f);
			// Held for a second, the push levels off with the magnitude between 5 and 6.1. At the
			// -20 degree tilt only the back sound plays.
			Assert.InRange(swing.magnitude, 5f, 6.1f);
			Assert.True(swing.swingBackSound.source.isPlaying && !swing.swingForwardSound.source.isPlaying);
			Input.SetMouseButton(0, false);
			rb.velocity = Vector3.zero;
			// Released at a -60 degree tilt, the seat falls with a downward speed above 1.5 within
			// 0.1 s. At +20 only the forward sound plays.
			seat.transform.localEulerAngles = new Vector3(-60, 0, 0);
			Loop.RunSeconds(0.1f);
			Assert.True(rb.velocity.y < -1.5f);
			seat.transform.localEulerAngles = new Vector3(20, 0, 0);
			Loop.RunSeconds(0.6f);
			Assert.True(swing.swingForwardSound.source.isPlaying && !swing.swingBackSound.source.isPlaying);
		}

		[Fact]
		public void InteractToggleSwingsBothAndFKeyCyclesFps8AndJalmeraLaughsAfterTheGoal()
		{
			MainCamera(Vector3.zero);
			Animator seat = Add<Animator>("Swing");
			PlayGroundAnimControl anim = seat.gameObject.AddComponent<PlayGroundAnimControl>();
			anim.jalmeraCharacter = Add<Animator>("Jalmera");
			anim.hotspotEnableOnComplete = Add<AC.Hotspot>("SwingHotspot");
			// The first toggle sets Swinging to 1 on seat and Jalmera and turns the hotspot off.
			// The second sets Jalmera back to 0 and turns the hotspot on.
			anim.InteractToggle();
			Loop.Run(1);
			Assert.True(seat.GetFloat("Swinging") == 1f && anim.jalmeraCharacter.GetFloat("Swinging") == 1f && !anim.hotspotEnableOnComplete.IsOn());
			anim.InteractToggle();
			Loop.Run(1);
			Assert.True(anim.jalmeraCharacter.GetFloat("Swinging") == 0f && anim.hotspotEnableOnComplete.IsOn());
			// Each press and release of F steps fps8 through 0.5 and 1, then back to 0.
			foreach (float f in new[] { 0.5f, 1f, 0f })
			{
				Input.SetKey("f", true);
				Loop.Run(1);
				Input.SetKey("f", false);
				Loop.Run(1);
				Assert.Equal(f, anim.jalmeraCharacter.GetFloat("fps8"));
			}

			JalmeraSwingSoundControl voice = Add<JalmeraSwingSoundControl>("JalmeraVoice");
			voice.jalmeraLaugh = Sound("Laugh");
			voice.jalmeraMore = Sound("More");
			voice.jalmeraLaugh.transform.SetParent(voice.transform);
			voice.jalmeraMore.transform.SetParent(voice.transform);
			voice.jalmeraSwing = Add<Transform>("JalmeraSeat");
			// The seat moves 0.01 per frame. Over 2.9 units neither voice plays, and after 0.2
			// more one of the two sounds is playing.
			for (int i = 0; i < 290; i++) { voice.jalmeraSwing.position += Vector3.forward * 0.01f; Loop.Run(1); }
			Assert.False(voice.jalmeraLaugh.source.isPlaying || voice.jalmeraMore.source.isPlaying);
			for (int i = 0; i < 20; i++) { voice.jalmeraSwing.position += Vector3.forward * 0.01f; Loop.Run(1); }
			Assert.True(voice.jalmeraLaugh.source.isPlaying || voice.jalmeraMore.source.isPlaying);
		}

		[Fact]
		public void PushingTheMerryGoRoundIsCappedAndChargingRunsTheCutsceneOnce()
		{
			Add<AC.PlayerInput>("GameEngine");
			MerryGoRoundControl mgr = Add<MerryGoRoundControl>("MerryGoRound");
			mgr.cutsceneOnCharged = Cut("Charged");
			Loop.Run(1);
			mgr.TurnOn();
			Input.SetMouseButton(0, true);
			Loop.Run(1);
			// Holding the push raises velocity to between 40 and 45 within two seconds, and the
			// wheel has turned past 10 degrees.
			Assert.True(mgr.velocity > 0f);
			Loop.RunSeconds(2f);
			Assert.InRange(mgr.velocity, 40f, 45f);
			Assert.True(mgr.transform.eulerAngles.y > 10f);
			Loop.RunSeconds(3.5f);
			Assert.True(mgr.isCharged);
			// Charging completes within 3.5 s more, and the Charged cutscene is logged exactly
			// once.
			Assert.Single(Logs.FindAll(l => l.Contains("ran Charged")));
			Input.SetMouseButton(0, false);
			mgr.TurnOffControl();
			Loop.RunSeconds(2f);
			// After the button is released and control turned off, the speed falls to 18.5 or less
			// within two seconds.
			Assert.InRange(mgr.velocity, 0f, 18.5f);
		}
	}
}
