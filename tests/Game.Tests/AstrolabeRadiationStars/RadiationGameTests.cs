/*
 * Drives the radiation room built by RadiationScene through the loop and checks the result of each
 * step against what the game is expected to do. One long test follows a full session: the game
 * calls the animals forth, the player rides animal 0 and flips, the game returns to selection, the
 * player rides animals 1 to 3, and finally the end lever turns on. Smaller tests cover the leap
 * gate, the star map and its rising stars, Jalmera's bed poses and dances, and the camera handing
 * control to the player. Every test calls Build, then Wake, before it runs frames, so that all
 * fields are set before any component wakes.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.AstrolabeRadiationStars
{
	public class RadiationGameTests : RadiationScene
	{
		const float K = 0.3f / 0.45f;

		/// <summary>
		/// Sets the raw aim and then runs two frames so the game can pick up the new aim before the
		/// caller asserts anything.
		/// </summary>
		void Aim(float x, float y) { game.x = x; game.y = y; Loop.Run(2); }

		[Fact]
		public void CallForthThenRidesFlipAndEndAfterAllFour()
		{
			Build();
			Wake();
			Loop.Run(2);
			// Each animal owns 17 joints, so animal 1's first joint lands at spirit target 1*17+0
			// = 17.
			Assert.Same(animals[1].particleJoints[0], spirits.targets[17]);
			// The reticle ring under the reticle is expected to start at zero height and grow to 1
			// once CallForth has run.
			Assert.Equal(0f, game.reticle.GetChild(0).localScale.y);
			game.CallForth();
			Loop.RunSeconds(2.6f);
			Assert.Equal(1f, game.reticle.GetChild(0).localScale.y);
			// Jalmera is not among the roots woken by Wake, so only the game can have activated
			// her here.
			Assert.True(jalmera.gameObject.activeSelf && music.up.source.isPlaying);
			Loop.RunSeconds(5f);
			Assert.True(animals[0].isCreated && lion.GetBool("Jump"));
			Assert.Equal(3f, jalmera.transform.localPosition.y, 0);
			Loop.RunSeconds(9.1f);
			Assert.True(lines.enabled && !lion.gameObject.activeSelf);
			Assert.Equal(RadiationGame.State.SelectAnimal, game.gameState);

			game.animalChargeRate = 2f;
			Aim(0f, K);
			Assert.Equal(new Vector3(0f, 0.3f, -0.01f), game.reticle.localPosition);
			Loop.RunSeconds(0.5f);
			float ol = animals[0].orderLerp;
			Assert.InRange(ol, 0.3f, 0.7f);
			Assert.Equal(0f, animals[1].orderLerp);
			// The skeleton line alpha for an animal is expected to follow its orderLerp, mapped
			// into the range 0.2 to 1.
			Assert.Equal(Mathf.Lerp(0.2f, 1f, ol), lines.alphas[0], 4);
			Loop.RunSeconds(0.5f);
			// Press holds E for exactly one frame, which is what switches the game from
			// SelectAnimal to Mount.
			Press();
			Assert.Equal(RadiationGame.State.Mount, game.gameState);
			Assert.Same(animals[0].transform, jalmera.transform.parent);
			Loop.RunSeconds(2f);
			Assert.Equal(RadiationGame.State.Leaping, game.gameState);
			Animator a0 = animals[0].GetComponent<Animator>();
			Assert.Equal((int)RadiationAnimal.Primary.LEAP, a0.GetInteger("Action"));
			Assert.True(animals[0].whispSystem.enabled);
			Assert.Equal(0f, a0.GetIKPositionWeight(AvatarIKGoal.LeftHand));
			Assert.Equal(1f, animals[1].GetComponent<Animator>().GetIKPositionWeight(AvatarIKGoal.LeftHand));
			// A second SetLeaping(true) is expected only to log a warning; Logs captures that
			// text.
			animals[0].GetComponent<Leap>().SetLeaping(true);
			Assert.Contains("Wanted to set leaping when we've already set it", Logs);

			Flip flip = animals[0].GetComponent<Flip>();
			Press();
			Loop.RunSeconds(1f);
			Assert.InRange(flip.animationLerp, 0.3f, 0.7f);
			Loop.RunSeconds(1.1f);
			Assert.True(!flip.isFlipping && flip.jalmeraLaugh.source.isPlaying);
			Loop.RunSeconds(9f);
			Assert.True(a0.GetFloat("LeapEnergy") > 0f || a0.GetBool("IntroToLeap"));
			// Setting this to 1 forces the leap to end, so the game should return to SelectAnimal
			// and Jalmera to parents[0], the centre.
			game.animalReducePowerForGame = 1f;
			Loop.RunSeconds(2f);
			Assert.Equal(RadiationGame.State.SelectAnimal, game.gameState);
			Assert.Equal((int)RadiationAnimal.Primary.NONE, a0.GetInteger("Action"));
			Assert.Same(jalmera.parents[0], jalmera.transform.parent);

			game.animalChargeRate = 3f;
			Vector2[] aims = { new Vector2(0f, K), new Vector2(-K, 0f), new Vector2(0f, -K), new Vector2(K, -0.5f * K) };
			// The loop starts at 1 because animal 0 was ridden above. Each aim i points up, left,
			// down or right, matching animal i's place in Dirs, so map.selectedID must equal i.
			for (int i = 1; i < 4; i++)
			{
				Aim(aims[i].x, aims[i].y);
				Assert.Equal(i, map.selectedID);
				Loop.RunSeconds(0.7f);
				Press();
				Assert.Same(animals[i], game.ridingAnimal);
				Loop.RunSeconds(2f);
				// The hum is expected to play only on the fourth ride. The end lever stays off
				// until every animal has been ridden.
				Assert.Equal(i == 3, game.amyHum.source.isPlaying);
				Assert.False(endLever.GetBool("On"));
				Loop.RunSeconds(2f);
			}
			// The end cutscene's single action sends TurnOn to the switch, and that switch sets
			// the lever's "On" bool.
			Assert.True(endLever.GetBool("On"));
			Assert.True(music.center.fadeVolumeFactor < 1f);
		}

		[Fact]
		public void LeapGateClosesForTheRiddenAnimal()
		{
			Build();
			Wake();
			LeapGameCollider gate = Make<BoxCollider>("LeapGate").gameObject.AddComponent<LeapGameCollider>();
			gate.radGame = game;
			game.ridingAnimal = animals[1];
			// SendMessage calls OnTriggerEnter directly, without physics. A collider on any animal
			// other than the ridden one must leave the gate open.
			gate.SendMessage("OnTriggerEnter", animals[2].gameObject.AddComponent<SphereCollider>());
			Assert.True(gate.GetComponent<Collider>().enabled);
			gate.SendMessage("OnTriggerEnter", animals[1].gameObject.AddComponent<SphereCollider>());
			Assert.False(gate.GetComponent<Collider>().enabled);
		}

		[Fact]
		public void StarMapLinesAndRisingStars()
		{
			Build();
			Wake();
			lines.enabled = true;
			lines.newBoneSwitchTime = 0.1f;
			Loop.Run(2);
			// Stars are indexed animal*17+bone, so 2*17+5 = 39 is animal 2, bone 5. In the same
			// way, stars[17] is animal 1, bone 0 and stars[22] is animal 1, bone 5.
			Assert.Equal("AnimalStar 2-5", map.stars[39].name);
			map.ExplodeAnimal(2, new Vector3(0f, 1f, 5f), 1f);
			Assert.True(map.stars[39].GetComponent<Renderer>().enabled && !map.stars[17].GetComponent<Renderer>().enabled);
			Loop.RunSeconds(0.25f);
			Assert.True(map.transform.InverseTransformPoint(map.stars[39].position).z > 0.5f);
			Loop.RunSeconds(0.85f);
			Assert.True(animals[2].isCreated);

			map.lerps[1] = 1f;
			Loop.RunSeconds(3f);
			// The expected position is rebuilt in the map's local space from animal 1's start bone
			// 5: shifted down 0.04, scaled by 0.15, moved -0.3 on x, and with z pinned to 0.09.
			Vector3 want = (map.skeletons[1].startBonePositions[5] + new Vector3(0f, -0.04f, 0f)) * 0.15f + new Vector3(-0.3f, 0f, 0f);
			want.z = 0.09f;
			Assert.True((map.transform.TransformPoint(want) - map.stars[22].position).magnitude < 0.002f);
			// This aim becomes (0.3, -0.1) after the 0.45 scale. It points right and down, so
			// animal 3 should be selected, and its first star (3*17 = 51) should switch to the
			// selecting material.
			game.reticlePos = new Vector2(0.3f, -0.1f) / 0.45f;
			map.RodeAnimal(0);
			Loop.Run(1);
			Assert.Equal(3, map.selectedID);
			Assert.Equal("selecting", map.stars[51].GetComponent<Renderer>().sharedMaterial.shader.name);
			Assert.Equal("ridden", map.stars[0].GetComponent<Renderer>().sharedMaterial.shader.name);

			Assert.Equal(new[] { 0, 1, 2, 3 }, lines.tangledAnimals.ToArray());
			// randomBones is cloned so the test can show that the bones are reshuffled once animal
			// 1's alpha rises and it leaves the tangled set.
			int[,] before = (int[,])lines.randomBones.Clone();
			lines.alphas[1] = 0.8f;
			Loop.RunSeconds(0.5f);
			Assert.Equal(new[] { 0, 2, 3 }, lines.tangledAnimals.ToArray());
			Assert.NotEqual(before, lines.randomBones);

			Assert.False(spawn.spawns[7].GetComponent<Renderer>().enabled);
			spawn.starRiseInSeconds = 1f;
			spawn.StarRise();
			Loop.RunSeconds(1.1f);
			Assert.True(spawn.spawns[7].GetComponent<Renderer>().enabled);
			Assert.Equal(map.transform.position.y + 0.01f, spawn.spawns[7].position.y, 4);
			// A rising star must end 0.01 above the map and face the camera. A dot product above
			// 0.999 allows for float error.
			Assert.True(Vector3.Dot(spawn.spawns[7].forward, (cam.transform.position - spawn.spawns[7].position).normalized) > 0.999f);
		}

		[Fact]
		public void JalmeraOnBedPosesCutscenesAndDances()
		{
			JalmeraOnRadiationBed j = Bed();
			Animator an = j.GetComponent<Animator>();
			j.JalmeraInWhite();
			Assert.True(j.jalmeraWhite.enabled && !j.jalmera.enabled);
			j.StandUp();
			Assert.Equal(1, an.GetInteger("breathing"));
			j.Sway();
			Assert.Equal(1, an.GetInteger("Testing"));
			Assert.Equal(1, an.GetInteger("dance"));
			j.Clap();
			Assert.True(an.GetBool("Clapping"));
			Build();
			j.cutsceneJalmeraGiveAway = end;
			j.StartGiveAway();
			j.GiveAway();
			Loop.Run(2);
			Assert.True(endLever.GetBool("On"));

			j.Dance();
			Assert.Equal(2, an.GetInteger("dance"));
			// A value written from outside while dancing is expected to be reset to 2. Only
			// StopDance brings it back to 0.
			an.SetInteger("dance", 7);
			Loop.RunSeconds(2.1f);
			Assert.Equal(2, an.GetInteger("dance"));
			j.StopDance();
			Loop.RunSeconds(2.1f);
			Assert.Equal(0, an.GetInteger("dance"));
		}

		[Fact]
		public void JalmeraEntersCameraFollowsThenPlayerSteers()
		{
			MainCamera();
			TDCFPS fps = Rig(true);
			Transform fpCam = fps.fpCam.transform;
			SmoothFollow follow = fpCam.GetComponent<SmoothFollow>();
			// The manager and JalmeraCollectStars point at each other while both objects are still
			// inactive, so each sees the other when it wakes.
			GameObject mgo = Off("CamManager");
			RadiationCameraManager manager = mgo.AddComponent<RadiationCameraManager>();
			GameObject jgo = Off("JalmeraCollect");
			JalmeraCollectStars jal = jgo.AddComponent<JalmeraCollectStars>();
			jal.camManager = manager;
			manager.jalmeraCollect = jal;
			mgo.SetActive(true);
			jgo.SetActive(true);
			Loop.Run(2);
			Assert.Contains("FollowPlayerOff", Logs);
			Vector3 t = fpCam.position + fpCam.forward * 0.3f;
			// Jalmera is expected to start about 1.9 to 2 units left of a point 0.3 in front of
			// the camera, facing 90 degrees, and to reach that point within 5 seconds.
			Assert.InRange(jgo.transform.position.x, t.x - 2f, t.x - 1.9f);
			Assert.Equal(90f, jgo.transform.eulerAngles.y, 3);

			Loop.RunSeconds(5f);
			Assert.True((jgo.transform.position - t).magnitude < 1e-4f);
			Assert.True(follow.enabled && !jal.isControlling);
			Assert.Same(jgo.transform, follow.target);
			Loop.RunSeconds(2f);
			Assert.Equal(new[] { 0.3f, 3f, 57f, 2f, 0.5f }, new[] { follow.distance, follow.rotationDamping, follow.heightDamping, follow.followDamping, follow.lookDamping });
			Assert.True(jal.isControlling);
			Input.SetAxis("Mouse Y", 1f);
			Loop.RunSeconds(1f);
			Assert.True(jgo.transform.position.x > t.x + 0.01f);
			Input.SetAxis("Mouse Y", 0f);
			Input.SetAxis("Mouse X", 0.5f);
			Loop.RunSeconds(0.5f);
			Assert.True(jal.yaw > 0f && jgo.transform.eulerAngles.y > 91f);
		}
	}
}
