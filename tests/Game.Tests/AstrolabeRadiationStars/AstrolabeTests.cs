/*
 * Checks the astrolabe toy's phase machine and its staged behaviours. Actions in an ActionList
 * trigger phases and play talk, dialogue events complete phases, and cutscenes bound to phase
 * states start the next phase. Helpers build a phase-triggering cutscene, a configured action and
 * a fully wired toy, which individual facts extend with star field, lion and water parts. Time is
 * advanced with Loop, and results are read from phase states, animator parameters, transforms and
 * logs.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.AstrolabeRadiationStars
{
	public class AstrolabeTests : RadiationScene
	{
		// A cutscene whose one action triggers a phase, so its running shows in the phase table.
		static Cutscene PhaseCut(Phases p)
		{
			Cutscene c = Make<Cutscene>("Cut " + p);
			c.actions.Add(PhaseAction(SYSAZAAstrolabeMusicBox.MessageToSend.TriggerPhase, p));
			return c;
		}

		/// <summary>
		/// Builds one configured action. With wait set, a PlayJalmeraTalk action holds its list
		/// until its phase's talk completes, as the first fact shows.
		/// </summary>
		static SYSAZAAstrolabeMusicBox PhaseAction(SYSAZAAstrolabeMusicBox.MessageToSend m, Phases p, bool wait = false)
		{
			SYSAZAAstrolabeMusicBox a = ScriptableObject.CreateInstance<SYSAZAAstrolabeMusicBox>();
			a.messageToSend = m;
			a.phaseToTrigger = p;
			a.waitForPhase = wait;
			return a;
		}

		// The Astrolabe toy: cursor and light, water, lion, Jalmera on the bed and her talk.
		static AstrolabeMusicBox Astrolabe()
		{
			// Every field the toy reads is filled before activation. The water sits 0.05 below the
			// toy, which is the -0.05 base of the cursor height asserted later. The cursor light's
			// (2, 3, 2) scale is what the cursor restores after rising. The phase tables start
			// empty so that facts fill only what they need.
			GameObject go = Off("Astrolabe");
			go.tag = "Astrolabe";
			AstrolabeMusicBox box = go.AddComponent<AstrolabeMusicBox>();
			box.animator = go.AddComponent<Animator>();
			box.equator = Make<MeshRenderer>("Equator", go.transform);
			box.equator.sharedMaterial = Mat("equator");
			box.defaultColor = Color.blue;
			box.water = new GameObject("Water").transform;
			box.water.SetParent(go.transform, false);
			box.water.localPosition = new Vector3(0f, -0.05f, 0f);
			box.cursor = Make<MeshRenderer>("Cursor", go.transform).gameObject;
			box.cursorLight = new GameObject("CursorLight");
			box.cursorLight.transform.localScale = new Vector3(2f, 3f, 2f);
			Make<MeshRenderer>("Beam", box.cursorLight.transform);
			box.animalPivot = new GameObject("AnimalPivot");
			box.lionAnimator = Off("Lion").AddComponent<Animator>();
			box.lionCollider = Make<BoxCollider>("LionBody");
			box.lionCollider.transform.position = new Vector3(0f, 100f, 0f);
			box.jalmera2Year = new GameObject("Jalmera2");
			Make<SkinnedMeshRenderer>("Body", box.jalmera2Year.transform);
			box.jalmera = Bed();
			box.jalmeraTalk = Sound("Talk");
			box.jalmeraTalk.audioClipNames = new List<string> { "Poem5", "Poem6" };
			box.toyBalloon = Sound("Balloon");
			box.phaseTalk = new PhaseTalk[0];
			box.phaseCutscenes = new PhaseCutscene[0];
			go.SetActive(true);
			return box;
		}

		const Phases P5 = Phases.p05_ICanRoarJustLikeHim, P6 = Phases.p06_DontBeAfraid;

		[Fact]
		public void PhaseBeginsTalksWaitsAndCompletesOnPoemEnd()
		{
			Rig();
			AstrolabeMusicBox box = Astrolabe();
			// P5's talk is Poem5, and P5 reaching Complete runs a cutscene that triggers P6.
			box.phaseTalk = new[] { new PhaseTalk { phase = P5, clipName = "Poem5" } };
			box.phaseCutscenes = new[] { new PhaseCutscene { phase = P5, state = PhaseState.Complete, cutscene = PhaseCut(P6) } };
			Assert.False(box.animalPivot.activeSelf || box.cursor.GetComponent<Renderer>().enabled);
			ActionList list = Make<ActionList>("Sequence");
			list.actions.Add(PhaseAction(SYSAZAAstrolabeMusicBox.MessageToSend.TriggerPhase, P5));
			list.actions.Add(PhaseAction(SYSAZAAstrolabeMusicBox.MessageToSend.PlayJalmeraTalk, P5, true));
			list.Interact();
			// Three frames in, P5 has begun and the talk source holds Poem5.
			Loop.Run(3);
			Assert.Equal(PhaseState.Began, box.GetPhaseState(P5));
			Assert.Equal("Poem5", box.jalmeraTalk.source.clip.name);

			// A dialogue text event for Poem5 sets the bed animator's Testing parameter to 4.
			Events.instance.Raise(new DialogueTextEvent("Poem5", 2, 4));
			Assert.Equal(4, box.jalmera.GetComponent<Animator>().GetInteger("Testing"));
			// Completion of another clip, Poem6, leaves the waiting action running. Only Poem5's
			// completion finishes P5, starts P6 through the bound cutscene and ends the list.
			Events.instance.Raise(new DialogueTextCompleteEvent("Poem6"));
			Loop.RunSeconds(0.5f);
			Assert.True(list.AreActionsRunning());
			Events.instance.Raise(new DialogueTextCompleteEvent("Poem5"));
			Loop.RunSeconds(0.3f);
			Assert.Equal(PhaseState.Complete, box.GetPhaseState(P5));
			Assert.Equal(PhaseState.Began, box.GetPhaseState(P6));
			Assert.False(list.AreActionsRunning());
			// Triggering a completed phase logs a failure and leaves currentPhase on P6.
			box.TriggerPhase(P5);
			Assert.Contains("TriggerPhase Failed: phase complete", Logs);
			Assert.Equal(P6, box.currentPhase);
		}

		[Fact]
		public void SkipRerunsTheActionUnlessIgnored()
		{
			AstrolabeMusicBox box = Astrolabe();
			ActionList list = Make<ActionList>("Sequence");
			// The first action waits on p03, which nothing starts, so the list stays blocked. Skip
			// then runs the actions again except the one flagged ignoreWhenSkipping, so p02 begins
			// and p01 stays None.
			list.actions.Add(PhaseAction(SYSAZAAstrolabeMusicBox.MessageToSend.WaitForPhase, Phases.p03_TheWorldOpens, true));
			list.actions.Add(PhaseAction(SYSAZAAstrolabeMusicBox.MessageToSend.TriggerPhase, Phases.p01_WhatIsInTheBox));
			((SYSAZAAstrolabeMusicBox)list.actions[1]).ignoreWhenSkipping = true;
			list.actions.Add(PhaseAction(SYSAZAAstrolabeMusicBox.MessageToSend.TriggerPhase, Phases.p02_LetTheBalloonGo));
			list.Interact();
			Loop.RunSeconds(1f);
			Assert.True(list.AreActionsRunning());
			list.Skip();
			Loop.Run(1);
			Assert.Equal(PhaseState.Began, box.GetPhaseState(Phases.p02_LetTheBalloonGo));
			Assert.Equal(PhaseState.None, box.GetPhaseState(Phases.p01_WhatIsInTheBox));
		}

		[Fact]
		public void CursorRisesSteersOverWaterSinksAndCameraTurns()
		{
			TDCFPS fps = Rig();
			AstrolabeMusicBox box = Astrolabe();
			box.cutsceneEnabled = PhaseCut(Phases.p08_RideTheStars);
			box.cutsceneDisabled = PhaseCut(Phases.p09_Nebula);
			box.catchupSpeed = 60f;
			// The cursor shows at once with its light scaled to zero. By 3.2 s it is enabled and
			// the light is back at (2, 3, 2).
			box.StartCursor();
			Loop.Run(1);
			Assert.True(box.cursor.GetComponent<Renderer>().enabled);
			Assert.Equal(Vector3.zero, box.cursorLight.transform.localScale);
			Loop.RunSeconds(3.2f);
			Assert.True(box.cursorEnabled);
			Assert.Equal(new Vector3(2f, 3f, 2f), box.cursorLight.transform.localScale);

			// With Mouse X at 1 for 30 frames, cursorX moves from -0.03 by FrameStep per frame.
			// The height is the water's -0.05 plus a sine bob of amplitude 0.02 at 5 rad/s, scaled
			// by 1 - x/5 where x = 30 * FrameStep.
			Input.SetAxis("Mouse X", 1f);
			Loop.Run(30);
			Assert.Equal(-0.03f + 30 * Loop.FrameStep, box.cursorX, 3);
			Assert.Equal(-0.05f + Mathf.Sin(Time.time * 5f) * 0.02f * (1f - 30 * Loop.FrameStep / 5f), box.cursor.transform.localPosition.y, 3);
			// Putting the lion's collider on the cursor makes the cursor sink below -0.125 within
			// a frame.
			box.lionCollider.transform.position = box.cursor.transform.position;
			Input.SetAxis("Mouse X", 0f);
			Loop.Run(1);
			Assert.True(box.cursor.transform.localPosition.y < -0.125f);

			// StopCursor hides the cursor within 2.7 s and runs cutsceneDisabled, so p09 begins.
			box.StopCursor();
			Loop.RunSeconds(2.7f);
			Assert.False(box.cursorEnabled || box.cursor.GetComponent<Renderer>().enabled);
			Assert.Equal(PhaseState.Began, box.GetPhaseState(Phases.p09_Nebula));

			// In P6 the camera at (0, 1, -1) turns toward the toy with no yaw and a pitch of
			// atan2(1.05, 1). The 1.05 matches the camera height of 1 above the water's -0.05,
			// across a horizontal gap of 1.
			fps.fpCam.transform.position = new Vector3(0f, 1f, -1f);
			box.rotationCatchupSpeed = 60f;
			box.currentPhase = P6;
			Loop.Run(2);
			Assert.Equal(0f, fps.mouseLookX.rotationX, 3);
			Assert.Equal(Mathf.Atan2(1.05f, 1f) * Mathf.Rad2Deg, fps.mouseLookY.rotationY, 2);
		}

		[Fact]
		public void ToyExpandsThroughAnimatorStates()
		{
			AstrolabeMusicBox box = Astrolabe();
			box.transform.localPosition = Vector3.one;
			// ReleaseBalloon sets Testing to 2. DropInHand, after 0.6 s, has the balloon sound
			// playing and the toy at 0.33 of unit scale.
			box.ReleaseBalloon();
			Assert.Equal(2, box.animator.GetInteger("Testing"));
			box.DropInHand();
			Loop.RunSeconds(0.6f);
			Assert.True(box.toyBalloon.source.isPlaying);
			Assert.True((box.transform.localScale - Vector3.one * 0.33f).magnitude < 1e-5f);

			// Expand sets IntroState to 2, and playing each named animator state in turn advances
			// it to 3, 4 and 5.
			box.Expand();
			Loop.Run(5);
			Assert.Equal(2, box.animator.GetInteger("IntroState"));
			string[] states = { "AstrolabeExpand", "AstrolabeRingsReady", "AstrolabeRingsSpin" };
			for (int i = 0; i < 3; i++)
			{
				box.animator.Play("Base Layer." + states[i]);
				Loop.Run(2);
				Assert.Equal(3 + i, box.animator.GetInteger("IntroState"));
			}
			GameObject waterGo = Off("WaterToy");
			Animator wa = waterGo.AddComponent<Animator>();
			wa.enabled = false;
			// Jump enables a disabled water animator and sets its Jump flag.
			waterGo.AddComponent<AstrolabeWater>().Jump();
			Assert.True(wa.enabled && wa.GetBool("Jump"));
			// Disabling the toy resets the equator's shared material to defaultColor, undoing the
			// red.
			box.equator.sharedMaterial.color = Color.red;
			box.enabled = false;
			Assert.Equal(Color.blue, box.equator.sharedMaterial.color);
		}

		[Fact]
		public void GuideFollowsZoomsAndReturnsTheCamera()
		{
			Camera main = MainCamera();
			main.gameObject.AddComponent<SkeletalLines>();
			TDCFPS fps = Rig();
			KickStarter.playerInput.SetFreeAimLock(true);
			FirstPersonCamera fpc = fps.fpCam;
			Transform fp = fpc.transform;
			fp.localPosition = new Vector3(0f, 1f, 0f);
			fp.GetComponent<Camera>().fieldOfView = 40f;
			AstrolabeMusicBox box = Astrolabe();
			box.currentPhase = P6;
			GuideAstrolabe guide = Make<GuideAstrolabe>("Guide");
			guide.catchUpSpeed = 50f;
			guide.zoomedOffset = new Vector3(0f, 0f, -0.2f);
			guide.zoomTime = 1f;

			// StartUp turns off the main camera's SkeletalLines, the first-person camera's
			// SmoothFollow and the free-aim lock.
			guide.StartUp();
			Assert.False(main.GetComponent<SkeletalLines>().enabled || fp.GetComponent<SmoothFollow>().enabled || KickStarter.playerInput.freeAimLock);
			// In P6, 0.1 s of following sets minY to 30 (replacing the 0 written after
			// EnableFollow), field of view to 60 and local position to (0, 1, -0.7). Zoom then
			// moves z to the zoomedOffset of -0.2 over the 1 s zoomTime.
			guide.EnableFollow();
			fpc.minY = 0f;
			Loop.RunSeconds(0.1f);
			Assert.Equal(30f, fpc.minY);
			Assert.Equal(60f, fp.GetComponent<Camera>().fieldOfView, 3);
			Assert.Equal(new Vector3(0f, 1f, -0.7f), fp.localPosition);
			guide.Zoom();
			Loop.RunSeconds(1.1f);
			Assert.Equal(-0.2f, fp.localPosition.z, 2);

			// After DisableFollow in p07 the camera returns to (0, 1, 0). Enabling follow again in
			// p09 does not move it.
			box.currentPhase = Phases.p07_HereComesTheAnimals;
			guide.DisableFollow();
			guide.catchUpSpeed = 5f;
			Loop.RunSeconds(1f);
			Assert.Equal(new Vector3(0f, 1f, 0f), fp.localPosition);
			box.currentPhase = Phases.p09_Nebula;
			guide.EnableFollow();
			Loop.RunSeconds(0.5f);
			Assert.Equal(new Vector3(0f, 1f, 0f), fp.localPosition);
		}

		[Fact]
		public void LionRoarRipplesWaterAndBringsTheAnimals()
		{
			Build();
			spirits.enabled = false;
			Wake(false);
			AstrolabeMusicBox box = Astrolabe();
			box.radGame = game;
			box.starMap = map;
			box.lionSound = Sound("LionRoar");
			box.lionPurr = Sound("LionPurr");
			box.starField = Off("StarField").AddComponent<StarField>();
			box.starField.starPrefab = Prefab("BgStar");
			box.starField.music = music;
			box.starField.starBGPAPartField = Make<PAParticleField>("BG");
			box.starField.gameObject.SetActive(true);
			box.waterNoise1 = new GameObject("N1").transform; box.waterNoise2 = new GameObject("N2").transform;
			box.waterSmoothInner = new GameObject("SI").transform; box.waterSmoothOuter = new GameObject("SO").transform;
			// LionJump sets Climb within 1.1 s, and LionRoar sets Roar. The star background
			// reparents to the main camera, and the water noise moves, only once the animator is
			// in the Roar state.
			box.LionJump();
			Loop.RunSeconds(1.1f);
			Assert.True(box.lionAnimator.GetBool("Climb"));
			box.LionRoar();
			Assert.True(box.lionAnimator.GetBool("Roar"));
			Loop.RunSeconds(1f);
			Assert.Null(box.starField.starBGPAPartField.transform.parent);
			box.lionAnimator.Play("Base Layer.Roar");
			Loop.RunSeconds(1.3f);
			Assert.Same(Camera.main.transform, box.starField.starBGPAPartField.transform.parent);
			Assert.NotEqual(Vector3.zero, box.waterNoise1.localPosition);
			// Four seconds later the water has stilled (logged), the animal pivot, game and map
			// are active, the third animal is visible and p07 has begun. Two seconds after that
			// the purr is playing and the noise is back near zero.
			Loop.RunSeconds(4f);
			Assert.Contains("Water Stilled", Logs);
			Assert.True(box.animalPivot.activeSelf && game.gameObject.activeSelf && map.gameObject.activeSelf);
			Assert.True(animals[2].rend.enabled);
			Assert.Equal(PhaseState.Began, box.GetPhaseState(Phases.p07_HereComesTheAnimals));
			Loop.RunSeconds(2f);
			Assert.True(box.lionPurr.source.isPlaying);
			Assert.True(box.waterNoise1.localPosition.magnitude < 0.01f);
		}
	}
}
