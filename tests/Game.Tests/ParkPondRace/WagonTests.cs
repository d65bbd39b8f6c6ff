/*
 * Tests pulling the wagon by its handle. With the handle turned on and attached to the player,
 * walking more than two units ahead sets the wagon's gas, and standing closer sets its brake.
 * WagonSound plays the rolling sound while toggled on and stops it after ToggleWagonSound(0);
 * TurnOff clears both pedals.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class WagonTests : ParkScene
	{
		[Fact]
		public void PlayerPullsTheWagonBeyondTwoUnitsAndItBrakesWhenHeStops()
		{
			TDCFPS fps = Rig(new Vector3(0, 0, 3));
			Transform player = GameObject.FindWithTag("Player").transform;
			GameObject w = Off("Wagon");
			Rigidbody body = w.AddComponent<Rigidbody>();
			body.useGravity = false;
			Wagon wagon = w.AddComponent<Wagon>();
			wagon.frontAxle = Add<Transform>("FrontAxle", w.transform);
			wagon.frontAxle.localPosition = new Vector3(0, 0, 0.5f);
			foreach (string n in new[] { "frontWheelLeft", "frontWheelRight", "backWheelLeft", "backWheelRight" })
			{
				typeof(Wagon).GetField(n + "Collider").SetValue(wagon, Add<WheelCollider>(n + "Collider", w.transform));
				// Each wheel field gets a transform under its own steer transform, and the
				// matching collider field gets a WheelCollider.
				typeof(Wagon).GetField(n).SetValue(wagon, Add<Transform>(n, Add<Transform>(n + "Steer", w.transform)));
			}
			GameObject s = Off("WagonSound", w.transform);
			s.AddComponent<AudioSource>();
			ManagedSound rolling = s.AddComponent<ManagedSound>();
			rolling.audioClipNames = new System.Collections.Generic.List<string> { "Roll" };
			rolling.movementClipNames = new System.Collections.Generic.List<string>();
			rolling.playOnAwake = false;
			WagonSound sound = s.AddComponent<WagonSound>();
			s.SetActive(true);
			Rigidbody handleBody = Add<Rigidbody>("Handle");
			handleBody.transform.position = new Vector3(0, 1, 1);
			WagonPull handle = handleBody.gameObject.AddComponent<WagonPull>();
			handle.myWagon = wagon;
			handle.attachToPlayer = true;
			w.SetActive(true);
			Loop.Run(2);
			handle.TurnOn();
			sound.ToggleWagonSound(1);
			Rigidbody pr = player.GetComponent<Rigidbody>();
			// Sixty steps of 0.05 walk the player three units forward, from z 3 to z 6. The
			// rigidbody and the transform are moved together.
			for (int i = 0; i < 60; i++) { pr.position += new Vector3(0, 0, 0.05f); player.position = pr.position; Loop.Run(1); }
			Assert.True(wagon.gas && body.velocity.z > 0.01f && handleBody.velocity.z > 0f);
			body.velocity = new Vector3(0, 0, 1);
			Loop.Run(3);
			Assert.True(rolling.source.isPlaying);
			// At a speed of 1 the rolling sound's pitch is expected to be 1.3.
			Assert.Equal(1.3f, rolling.source.pitch, 3);
			// 1.5 units ahead is inside the two-unit range, so the wagon brakes and loses more
			// than a tenth of its speed within a second.
			pr.position = player.position = body.position + new Vector3(0, 0, 1.5f);
			Loop.Run(3);
			Assert.True(wagon.brake);
			float v = body.velocity.magnitude;
			Loop.RunSeconds(1f);
			Assert.True(body.velocity.magnitude < v * 0.9f);
			handle.TurnOff();
			Assert.False(wagon.gas || wagon.brake);
			sound.ToggleWagonSound(0);
			Loop.RunSeconds(1.1f);
			Assert.False(rolling.source.isPlaying);
		}
	}
}
