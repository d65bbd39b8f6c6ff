/*
 * Tests the radiation room's small standalone pieces one at a time: the screen's alarm animation
 * and sequencer, the lever switch, pulsing tubing and a flashing sign, the pillar and nebula
 * trigger with a falling ball, Toby's IK reach, and a spirit, sun, falling star and moon emitter.
 * Each piece is built inactive with Off, wired up, and then activated. The test runs frames and
 * compares materials, transforms or animator state with values computed from Time.time.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.AstrolabeRadiationStars
{
	public class SmallPieceTests : StarScene
	{
		[Fact]
		public void ScreenSequencerSwitchTubingAndSign()
		{
			GameObject go = Off("Screen");
			MeshRenderer r = go.AddComponent<MeshRenderer>();
			r.sharedMaterials = new[] { Mat("a"), Mat("b") };
			RadiationScreen s = go.AddComponent<RadiationScreen>();
			s.renderer = r;
			s.alarmFrames = new[] { new Frame { cell = new Vector2(1, 2), time = 0.5f }, new Frame { cell = new Vector2(3, 0), time = 0.5f } };
			go.SetActive(true);
			// Only the second material is animated, so its texture offset is the one the test
			// reads.
			Material m = r.sharedMaterials[1];
			s.Alarm();
			Loop.RunSeconds(0.55f);
			// After 0.55 seconds the first 0.5-second frame has passed, so the second alarm frame,
			// cell (3,0), is expected as offset (0.375, 0).
			Assert.Equal(new Vector2(0.375f, 0f), m.GetTextureOffset("_MainTex"));
			s.TurnOn();
			Loop.Run(13);
			Assert.Equal(0.25f, m.GetTextureOffset("_MainTex").y, 4);
			// A second Alarm after TurnOn has to restart the alarm frames from the beginning and
			// land on the same offset.
			s.Alarm();
			Loop.RunSeconds(0.55f);
			Assert.Equal(new Vector2(0.375f, 0f), m.GetTextureOffset("_MainTex"));

			Transform samplePrefab = Prefab("SamplePrefab");
			RadiationSample ps = samplePrefab.gameObject.AddComponent<RadiationSample>();
			ps.onMat = Mat("on");
			ps.offMat = Mat("off");
			RadiationSequencer seq = Make<RadiationSequencer>("Sequencer");
			seq.samplePrefab = samplePrefab;
			seq.playhead = new GameObject("Playhead").transform;
			// One frame lets the sequencer lay out its grid of samples before any sample is looked
			// up by index.
			Loop.Run(1);
			Assert.Equal("Sample 9", seq.samples[1, 1].name);
			seq.StartMusic();
			Loop.RunSeconds(1f);
			Assert.Equal(2, seq.beatID);
			// The playhead is expected to sweep x from -(4+4/7) to 4+4/7 as the loop timer
			// advances.
			Assert.Equal(Mathf.Lerp(-4f - 4f / 7f, 4f + 4f / 7f, seq.loopTimer / seq.loopTime), seq.playhead.position.x, 3);
			RadiationSample sample = seq.samples[2, 3].GetComponent<RadiationSample>();
			// Clicking a sample, simulated here with SendMessage, is expected to switch it to its
			// "on" material. Mat names each shader after its material.
			sample.SendMessage("OnMouseDown");
			Assert.Equal("on", sample.GetComponent<Renderer>().material.shader.name);

			GameObject sw = new GameObject("Switch");
			Animator lever = Make<Animator>("Lever", sw.transform);
			sw.AddComponent<RadiationSwitch>().TurnOn();
			Assert.True(lever.GetBool("On"));

			MeshRenderer floor = Make<MeshRenderer>("Floor");
			floor.sharedMaterial = Mat("floor");
			GameObject tube = Off("Tube");
			tube.AddComponent<MeshRenderer>().sharedMaterial = Mat("tube");
			tube.AddComponent<RadiationTubing>().radFloorRend = floor;
			tube.SetActive(true);
			GameObject sign = new GameObject("Sign");
			sign.AddComponent<MeshRenderer>().sharedMaterial = Mat("sign");
			sign.AddComponent<FlashRadiationSign>();
			Loop.Run(5);
			// The tube dimmer is expected to swing between 0.8 and 1 with sin(3t). The floor stays
			// at 0 until EnableFloorLight runs.
			Assert.Equal(Mathf.Lerp(0.8f, 1f, Mathf.Sin(Time.time * 3f) * 0.5f + 0.5f), tube.GetComponent<Renderer>().sharedMaterial.GetFloat("_Light1Dimmer"), 4);
			Assert.Equal(0f, floor.sharedMaterial.GetFloat("_Light1Dimmer"));
			tube.GetComponent<RadiationTubing>().EnableFloorLight();
			Loop.Run(1);
			Assert.Equal(tube.GetComponent<Renderer>().sharedMaterial.GetFloat("_Light1Dimmer"), floor.sharedMaterial.GetFloat("_Light1Dimmer"));
			// A cosine ease over PingPong(time, 2), capped at 1, gives the sign's exposure between
			// 0.3 and 3.
			float ease = -0.5f * (Mathf.Cos(Mathf.PI * Mathf.Min(1f, Mathf.PingPong(Time.time, 2f))) - 1f);
			Assert.Equal(0.3f + 2.7f * ease, sign.GetComponent<Renderer>().material.GetFloat("_LMExposure"), 3);
		}

		[Fact]
		public void PillarStepsFramesBallExpandsThroughTriggerAndDies()
		{
			GameObject root = new GameObject("Root");
			GameObject pgo = Off("Pillar", root.transform);
			Pillar pillar = pgo.AddComponent<Pillar>();
			pillar.frameObjs = new GameObject[4];
			for (int i = 0; i < 4; i++) pillar.frameObjs[i] = new GameObject("F" + i);
			pgo.SetActive(true);
			NebulaTrigger nt = Make<BoxCollider>("Trigger").gameObject.AddComponent<NebulaTrigger>();
			nt.shouldContract = false;
			GameObject ngo = Off("Nebula", root.transform);
			ngo.AddComponent<Nebula>().nebulaTrigger = nt;
			ngo.SetActive(true);
			// Ten frames give the nebula time to find the pillar under the same root and pass it
			// to its trigger.
			Loop.Run(10);
			Assert.Same(pillar, nt.pillar);

			GameObject ball = new GameObject("Ball");
			ball.AddComponent<SphereCollider>();
			Rigidbody rb = ball.AddComponent<Rigidbody>();
			rb.useGravity = false;
			RadGameBall b = ball.AddComponent<RadGameBall>();
			b.gravityPower = 100f;
			b.deathY = -1f;
			// With shouldContract false, the trigger is still expected to log, disable its
			// collider and step the pillar to its last frame.
			nt.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
			Assert.Contains("ContractTrigger triggered by Ball", Logs);
			Assert.False(nt.GetComponent<Collider>().enabled);
			Loop.RunSeconds(0.5f);
			Assert.True(pillar.frameObjs[3].activeSelf && !pillar.frameObjs[2].activeSelf);
			Assert.False(ball.activeSelf);
			// With strong gravity the ball falls below deathY -1 within half a second, and is then
			// expected to be inactive and back at the origin.
			Assert.Equal(Vector3.zero, ball.transform.position);
		}

		[Fact]
		public void TobyReachesForBallWithFullIkWeight()
		{
			GameObject toby = Off("Toby");
			Animator anim = toby.AddComponent<Animator>();
			ReachForBall reach = toby.AddComponent<ReachForBall>();
			reach.ball = new GameObject("Ball").transform;
			reach.ball.position = new Vector3(1f, 0f, 2f);
			reach.offset = Vector3.up;
			toby.SetActive(true);
			// reach is set only after activation, and two frames then run so the IK pass can apply
			// it.
			reach.reach = true;
			Loop.Run(2);
			Assert.True(anim.GetBool("BallGrab"));
			foreach (AvatarIKGoal g in new[] { AvatarIKGoal.LeftHand, AvatarIKGoal.RightHand, AvatarIKGoal.LeftFoot, AvatarIKGoal.RightFoot })
			{
				Assert.Equal(1f, anim.GetIKPositionWeight(g));
				// Every goal is expected at the ball plus the offset: (1,0,2) + up = (1,1,2).
				Assert.Equal(new Vector3(1f, 1f, 2f), anim.GetIKPosition(g));
			}
		}

		[Fact]
		public void SpiritCirclesSunTurnsStarFallsEmitterTrailsMoon()
		{
			GameObject spirit = new GameObject("Spirit");
			spirit.transform.position = new Vector3(10f, 0f, 0f);
			spirit.AddComponent<SpiritMove>();
			GameObject sun = new GameObject("Sun");
			sun.AddComponent<SunMover>();
			Rigidbody rb = Make<Rigidbody>("FallingStar");
			rb.isKinematic = true;
			rb.useGravity = false;
			rb.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			StarFall fall = rb.gameObject.AddComponent<StarFall>();
			Loop.Run(30);
			float t = Time.time;
			// The spirit started at x 10, so its path is expected to be that start plus sin t, sin
			// 3t and cos t.
			Assert.Equal(new Vector3(10f + Mathf.Sin(t), Mathf.Sin(3f * t), Mathf.Cos(t)), spirit.transform.position);
			Assert.Equal(465 * Loop.FrameStep / 50000f, sun.transform.eulerAngles.y, 5);
			// A kinematic star with no gravity must stay at the origin until Interact.
			Assert.Equal(Vector3.zero, rb.transform.position);
			fall.Interact();
			Loop.Run(2);
			Assert.False(rb.isKinematic);
			// The star was turned 90 degrees about y, so its push is expected along world x, with
			// gravity pulling y below zero.
			Assert.Equal(1000f, rb.velocity.x, 0);
			Assert.True(rb.velocity.y < 0f);

			GameObject moonGo = Off("Moon");
			MoonGrow moon = moonGo.AddComponent<MoonGrow>();
			moon.moon = moonGo.transform;
			moonGo.transform.position = new Vector3(0f, 0f, 10f);
			moon.firstPersonCamera = new GameObject("FPCam").AddComponent<AC.FirstPersonCamera>();
			GameObject emitter = Off("Emitter");
			ParticleSystem ps = emitter.AddComponent<ParticleSystem>();
			emitter.AddComponent<StarFieldGenerator>().moon = moon;
			emitter.SetActive(true);
			Loop.Run(2);
			// The emitter is expected to stay silent until the moon starts growing, and then to
			// move to (0,0,20).
			Assert.False(ps.enableEmission);
			moon.growing = true;
			Loop.Run(1);
			Assert.True(ps.enableEmission);
			Assert.Equal(new Vector3(0f, 0f, 20f), emitter.transform.position);
		}
	}
}
