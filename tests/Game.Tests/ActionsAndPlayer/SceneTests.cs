/*
 * Covers scene-level behaviour on the rig base: state machines, pausing, idle reset, teleporting,
 * kill triggers, tag messages, parenting, scene reload and cutscene groups. Several objects are
 * built inactive so their fields are set before Unity runs Awake and OnEnable on activation. Long
 * waits keep interactions running long enough to observe, and captured log lines are checked
 * through Logged. The variables list and levelCount are put back by the test that changes them.
 */
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.ActionsAndPlayer
{
	public class SceneTests : RigScene
	{
		/// <summary>
		/// A single five-second wait keeps the interaction's actions running for the rest of a
		/// short test.
		/// </summary>
		static Interaction Waiting (string name)
		{
			Interaction i = Make<Interaction> (name);
			ActionWait w = ScriptableObject.CreateInstance<ActionWait> ();
			w.waitTime = 5f;
			i.actions.Add (w);
			return i;
		}

		[Fact]
		public void StateMachineEntersOneStateAndExitsTheOthers ()
		{
			SceneStateMachine sm = Make<SceneStateMachine> ("States");
			SceneState[] states = new SceneState[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject g = new GameObject ("State" + i);
				g.SetActive (false);
				g.transform.SetParent (sm.transform, false);
				states[i] = g.AddComponent<SceneState> ();
				states[i].onEnterStateInteraction = Waiting ("Enter" + i);
				states[i].onExitStateInteraction = Waiting ("Exit" + i);
				g.SetActive (true);
			}
			sm.states = states;
			// Entering state 1 runs its enter interaction and the exit interaction of state 0, but
			// not its own exit.
			states[1].Interact ();
			Assert.Same (states[1], sm.currentState);
			Assert.True (states[1].onEnterStateInteraction.AreActionsRunning ());
			Assert.True (states[0].onExitStateInteraction.AreActionsRunning ());
			Assert.False (states[1].onExitStateInteraction.AreActionsRunning ());
			// The cast selects the SceneState overload of Interact. A null state logs "Scene State
			// not Set" and still runs the exit of the current state 1.
			sm.Interact ((SceneState)null);
			Assert.True (Logged ("Scene State not Set"));
			Assert.True (states[1].onExitStateInteraction.AreActionsRunning ());
		}

		ResetScene Kiosk ()
		{
			GameObject g = new GameObject ("Kiosk");
			g.SetActive (false);
			ResetScene r = g.AddComponent<ResetScene> ();
			// The empty numbers array is in place before ResetScene wakes on activation.
			r.numbers = new Texture[0];
			g.SetActive (true);
			return r;
		}

		[Fact]
		public void EscapePausesEverythingAndUnpauses ()
		{
			Rig ();
			ResetScene r = Kiosk ();
			Loop.Run (1);
			// Escape is held for one frame and released on the next, so it counts as one press.
			Input.SetKey (KeyCode.Escape, true);
			Loop.Run (1);
			Input.SetKey (KeyCode.Escape, false);
			Loop.Run (1);
			Assert.Equal (0f, Time.timeScale);
			Assert.True (AudioListener.pause);
			Assert.True (input.freeAimLock);
			Assert.False (input.cursorIsLocked);
			Assert.Equal (GameState.Paused, KickStarter.stateHandler.gameState);
			// The second press unpauses within its own frame, because the checks after the release
			// run without another frame.
			Input.SetKey (KeyCode.Escape, true);
			Loop.Run (1);
			Input.SetKey (KeyCode.Escape, false);
			Assert.Equal (1f, Time.timeScale);
			Assert.False (AudioListener.pause);
			Assert.False (input.freeAimLock);
			Assert.Equal (GameState.Normal, KickStarter.stateHandler.gameState);
		}

		[Fact]
		public void IdlePastTimeoutResetsToSceneZero ()
		{
			bool built = false;
			// Level 0 is registered so the reset has a scene to load, and the callback records
			// that it was built.
			Loop.RegisterLevel (0, "Intro", () => built = true);
			Rig ();
			RuntimeVariables vars = KickStarter.runtimeVariables;
			ResetScene r = Kiosk ();
			r.idleTimeout = 1f;
			Loop.RunSeconds (1.5f);
			Assert.True (Logged ("ReleaseCameraForLevelChange"));
			Assert.True (built);
			// The load may destroy r, and Unity's == treats a destroyed object as null, so either
			// way index 0 is expected.
			Assert.Equal (0, r == null ? 0 : r.sceneIndex);
		}

		[Fact]
		public void TeleportSpotsKillTriggerAndSlideExit ()
		{
			Engine ();
			TeleportControl tc = Make<TeleportControl> ("Dev");
			tc.player = player.gameObject;
			tc.teleportSpots = new Transform[2];
			for (int i = 0; i < 2; i++)
			{
				tc.teleportSpots[i] = new GameObject ("Spot" + i).transform;
				tc.teleportSpots[i].position = new Vector3 (i + 1, 0f, 0f);
			}
			// Each press is held for a frame and released for a frame, so all three register
			// separately. With two spots, the player ends on the first at (1, 0, 0).
			for (int press = 0; press < 3; press++)
			{
				Input.SetKey ("t", true);
				Loop.Run (1);
				Input.SetKey ("t", false);
				Loop.Run (1);
			}
			Near (new Vector3 (1f, 0f, 0f), player.transform.position);
			TriggerKillTagged kill = Make<TriggerKillTagged> ("Drain");
			GameObject junk = new GameObject ("Junk");
			junk.AddComponent<BoxCollider> ();
			// SendMessage calls OnTriggerEnter directly, so no physics step is needed. The junk
			// object is gone within a frame, while the player, tagged Player, survives.
			kill.SendMessage ("OnTriggerEnter", junk.GetComponent<Collider> ());
			kill.SendMessage ("OnTriggerEnter", player.GetComponent<Collider> ());
			Loop.Run (1);
			Assert.True (junk == null);
			Assert.False (player == null);
			// A global integer is registered, and runtimeVariables.Awake is run again so it
			// appears in globalVars. DoSlideExit must write the same choice there and to the
			// animator. The list is cleared afterwards so later tests do not see it.
			AdvGame.GetReferences ().variablesManager.vars.Add (new GVar { id = 7, label = "Park_slideExit", type = VariableType.Integer });
			KickStarter.runtimeVariables.Awake ();
			SlideExit se = Make<Animator> ("Slide").gameObject.AddComponent<SlideExit> ();
			se.DoSlideExit ();
			Assert.Equal (se.slideExitChoice, se.GetComponent<Animator> ().GetInteger ("slideExit"));
			Assert.Equal (se.slideExitChoice, KickStarter.runtimeVariables.globalVars[0].val);
			AdvGame.GetReferences ().variablesManager.vars.Clear ();
		}

		[Fact]
		public void TagMessagesGravityAnimationAndCompletion ()
		{
			InteractiveRigidbody ir = Make<Rigidbody> ("Apple").gameObject.AddComponent<InteractiveRigidbody> ();
			// With gravity off and the body kinematic, only the GravityOn message can turn gravity
			// on.
			ir.GetComponent<Rigidbody> ().useGravity = false;
			ir.GetComponent<Rigidbody> ().isKinematic = true;
			AnimationTagMessage atm = ir.gameObject.AddComponent<AnimationTagMessage> ();
			atm.target = ir.gameObject.AddComponent<Animation> ();
			atm.animationName = "Bounce";
			atm.onTagMessage = "Dropped";
			ir.droppedTimeout = 0.5f;
			ir.SendMessage ("OnTagMessage", "GravityOn");
			Assert.True (ir.GetComponent<Rigidbody> ().useGravity);
			// After the collision, the 0.5 droppedTimeout holds back the cross-fade: nothing is
			// logged at 0.3 seconds, and the cross-fade is logged by 0.6.
			ir.SendMessage ("OnCollisionEnter", new Collision ());
			Loop.RunSeconds (0.3f);
			Assert.False (Logged ("CrossFade: Bounce"));
			Loop.RunSeconds (0.3f);
			Assert.True (Logged ("CrossFade: Bounce"));
			EventCompletion poem = Make<EventCompletion> ("Poem");
			// EndSequence alone leaves the event incomplete, and only CompleteEvent sets
			// isComplete here.
			poem.EndSequence ();
			Assert.False (poem.isComplete);
			poem.CompleteEvent ();
			Assert.True (poem.isComplete);
			BezierPathTestRotate spin = Make<BezierPathTestRotate> ("Spin");
			Loop.RunSeconds (1f);
			Near (36f, spin.transform.eulerAngles.y, 0.7f);
		}

		[Fact]
		public void ParentingInspectablesAndSceneReload ()
		{
			Transform child = new GameObject ("Cup").transform;
			GameObject g = new GameObject ("Table");
			g.SetActive (false);
			ParentObject po = g.AddComponent<ParentObject> ();
			po.child = child;
			// With duplicateChild on, the table ends with one child that is a copy rather than the
			// Cup itself.
			po.duplicateChild = true;
			po.resetTransform = true;
			g.SetActive (true);
			Assert.Equal (1, g.transform.childCount);
			Assert.NotSame (child, g.transform.GetChild (0));
			GameObject item = new GameObject ("Lid");
			item.tag = "InspectableItemChild";
			Make<SetupInspectables> ("Setup");
			Loop.Run (1);
			Assert.False (item.activeSelf);
			bool bouy = false;
			// levelCount is raised to 3 so levels 1 and 2 can load, and set back to 1 at the end.
			// Pressing r must end with TestBouy built and the loader object still present.
			Application.levelCount = 3;
			Loop.RegisterLevel (1, "TestBouyLoader", () => Make<TestSceneReloadLoader> ("Loader"));
			Loop.RegisterLevel (2, "TestBouy", () => bouy = true);
			Make<TestSceneReload> ("Reload").water = new GameObject ("Water");
			Input.SetKey ("r", true);
			Loop.Run (1);
			Input.SetKey ("r", false);
			Loop.Run (3);
			Assert.True (bouy);
			Assert.NotNull (GameObject.Find ("Loader"));
			Application.levelCount = 1;
		}

		[Fact]
		public void CutsceneGroupStartsPausesResumesAndStops ()
		{
			ACControlCutsceneGroup g = Make<ACControlCutsceneGroup> ("Chapter");
			Interaction start = Waiting ("Start");
			g.startingCutscene = Make<Cutscene> ("Opening");
			g.startingCutscene.actions.AddRange (start.actions);
			start = null;
			Cutscene side = Make<Cutscene> ("Side", g.transform);
			ActionWait w = ScriptableObject.CreateInstance<ActionWait> ();
			w.waitTime = 1f;
			side.actions.Add (w);
			// Pause followed by Resume, before anything runs, is enough to start the opening
			// cutscene.
			g.Pause ();
			g.Resume ();
			Assert.True (g.startingCutscene.AreActionsRunning ());
			// Side is a child of the group, so the group's Pause reaches it. Its one-second wait
			// is still running after two paused seconds, so pausing holds the wait.
			side.Interact ();
			Loop.Run (1);
			g.Pause ();
			Assert.True (side.isPaused);
			Assert.True (Logged ("Chapter : Pausing Side"));
			Loop.RunSeconds (2f);
			Assert.True (side.AreActionsRunning ());
			g.Resume ();
			Assert.False (side.isPaused);
			Loop.RunSeconds (0.5f);
			// Stop halts side before its wait has finished.
			g.Stop ();
			Assert.False (side.AreActionsRunning ());
			g.startingCutscene = null;
			// A fresh group with no starting cutscene logs a warning on Resume instead of failing.
			Make<ACControlCutsceneGroup> ("Empty").Resume ();
			Assert.True (Logged ("Warning: Tried to play, but starting cutscene is null"));
		}
	}
}
