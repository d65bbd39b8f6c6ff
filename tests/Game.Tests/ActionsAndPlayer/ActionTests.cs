/*
 * Tests the game's cutscene actions and player helpers in the rigged test scene. Each test builds
 * actions with Act, puts them into a cutscene with RunList (or List, which does not start it),
 * moves the clock forward with Loop, and then checks transforms, component state and logged lines.
 * Each timing check waits for a span that falls before or after the action's own duration. The one
 * test that turns on GameInput's static gamepad flag turns it off again at the end.
 */
using AC;
using UnityEngine;
using Xunit;
using Game.Tests.ParkPondRace;

namespace Game.Tests.ActionsAndPlayer
{
	public class ActionTests : RigScene
	{
		[Fact]
		public void TeleportWalksThePlayerToTheMarkerAndWaits ()
		{
			Rig ();
			Marker marker = Make<Marker> ("Marker");
			marker.transform.position = new Vector3 (4f, 0f, 6f);
			ActionSYSAZATeleport tp = Act<ActionSYSAZATeleport> ();
			tp.isPlayer = true;
			tp.teleporter = marker;
			tp.transitionTime = 1f;
			tp.willWait = true;
			ActionWait after = Act<ActionWait> ();
			after.waitTime = 5f;
			Cutscene c = RunList (tp, after);
			// The aim lock is already on right after the list starts, so it covers the whole walk.
			Assert.True (input.freeAimLock);
			// Half-way through the 1 s transition the player should be partway to x = 4. The
			// bounds of 0.5 to 3.5 are loose instead of an exact midpoint.
			Loop.RunSeconds (0.5f);
			Assert.True (player.transform.position.x > 0.5f && player.transform.position.x < 3.5f);
			// After 0.5 + 0.8 = 1.3 s the 1 s transition is over. The player sits on the marker,
			// carries no SYSAZAMoveable and has the aim lock released. The cutscene is still
			// running because the 5 s ActionWait follows.
			Loop.RunSeconds (0.8f);
			Near (marker.transform.position, player.transform.position);
			Assert.Null (player.GetComponent<SYSAZAMoveable> ());
			Assert.False (input.freeAimLock);
			Assert.True (c.AreActionsRunning ());
		}

		[Fact]
		public void TeleportMovesACharacterOntoItsMarker ()
		{
			Rig ();
			Marker marker = Make<Marker> ("Marker");
			marker.transform.position = new Vector3 (12f, 0f, 3f);
			Char npc = Make<Char> ("Npc");
			npc.transform.position = new Vector3 (10f, 0f, 0f);
			ActionSYSAZATeleport tp = Act<ActionSYSAZATeleport> ();
			tp.obToMove = npc.gameObject;
			tp.teleporter = marker;
			// faceTarget is set, but only position is asserted. One second covers the 0.5 s
			// transition with room to spare.
			tp.faceTarget = true;
			tp.transitionTime = 0.5f;
			tp.willWait = true;
			RunList (tp);
			Loop.RunSeconds (1f);
			Near (marker.transform.position, npc.transform.position);
		}

		[Fact]
		public void TeleportSnapsWithRotationOrWarnsWithoutTarget ()
		{
			Rig ();
			Marker marker = Make<Marker> ("Marker");
			marker.transform.position = new Vector3 (1f, 2f, 3f);
			marker.transform.rotation = Quaternion.Euler (0f, 90f, 0f);
			GameObject box = new GameObject ("Box");
			ActionSYSAZATeleport tp = Act<ActionSYSAZATeleport> ();
			tp.obToMove = box;
			tp.teleporter = marker;
			// The asserts follow RunList with no Loop step, so a negative transitionTime must
			// place the box at once.
			tp.transitionTime = -1f;
			tp.copyRotation = true;
			// bad has an object to move but no teleporter or path, so it only logs the warning
			// checked below.
			ActionSYSAZATeleport bad = Act<ActionSYSAZATeleport> ();
			bad.obToMove = box;
			RunList (tp, bad);
			Near (marker.transform.position, box.transform.position);
			// copyRotation carries the marker's 90 degree yaw onto the box.
			Near (90f, box.transform.eulerAngles.y);
			Assert.True (Logged ("Warning: Tried to teleport but did not find object to move & teleporter"));
			BezierPath track = Make<BezierPath> ("Track");
			track.transform.position = new Vector3 (5f, 0f, 7f);
			track.transform.rotation = marker.transform.rotation;
			// With a path and no teleporter, the player is expected at the path's transform with
			// its 90 degree yaw, and the aim lock is off afterwards.
			ActionSYSAZATeleport onPath = Act<ActionSYSAZATeleport> ();
			onPath.isPlayer = true;
			onPath.path = track;
			onPath.copyRotation = true;
			RunList (onPath);
			Near (track.transform.position, player.transform.position);
			Near (90f, player.transform.eulerAngles.y);
			Assert.False (input.freeAimLock);
		}

		[Fact]
		public void PresetsShapeBodyCameraAndLook ()
		{
			Rig ();
			player.gameObject.AddComponent<SYSAZAMoveable> ();
			ActionSYSAZASwitchPlayerSettings s = Act<ActionSYSAZASwitchPlayerSettings> ();
			// Preset 5 is checked only through its effects below: a zero-height trigger capsule, a
			// kinematic body without gravity, head bob on, look limits of -60 and 89, and a far
			// clip plane of 100.
			s.playerID = 5;
			// This action has no player ID set, so it should log an error and leave preset 5's
			// results in place.
			ActionSYSAZASwitchPlayerSettings none = Act<ActionSYSAZASwitchPlayerSettings> ();
			RunList (s, none);
			CapsuleCollider col = player.GetComponent<CapsuleCollider> ();
			Assert.True (col.isTrigger);
			Assert.Equal (0f, col.height);
			Assert.True (player.GetComponent<Rigidbody> ().isKinematic);
			Assert.False (player.GetComponent<Rigidbody> ().useGravity);
			Assert.True (cam.GetComponent<HeadBob> ().enabled);
			Assert.Equal (-60f, lookY.minimumY);
			Assert.Equal (89f, cam.maxY);
			Assert.Equal (100f, cam.GetComponent<Camera> ().farClipPlane);
			Assert.True (Logged ("Error: SYSAZASwitchPlayerSettings player is empty"));
		}

		[Fact]
		public void GravityColliderAndShrink ()
		{
			Rig ();
			// The velocity is made nonzero first so the test can see the gravity action reset it
			// to zero.
			player.GetComponent<Rigidbody> ().velocity = Vector3.one;
			ActionPlayerIgnoreGravity g = Act<ActionPlayerIgnoreGravity> ();
			g.ignoreGravity = false;
			ActionResizePlayerCollider r = Act<ActionResizePlayerCollider> ();
			r.radius = 0.5f;
			r.height = 1.5f;
			RunList (g, r);
			Assert.False (player.ignoreGravity);
			Assert.Equal (Vector3.zero, player.GetComponent<Rigidbody> ().velocity);
			Assert.False (player.GetComponent<Collider> ().isTrigger);
			Assert.Equal (1.5f, player.GetComponent<CapsuleCollider> ().height);
			// Shrink sets the capsule radius to 0.02, drops the camera to a local height of
			// 0.021875 and turns head bob off. UnShrink brings back the 0.5 radius set by the
			// resize action and a camera height of 0.625.
			ShrinkPlayer sp = player.gameObject.AddComponent<ShrinkPlayer> ();
			sp.Shrink ();
			Assert.Equal (0.02f, player.GetComponent<CapsuleCollider> ().radius);
			Near (0.021875f, cam.transform.localPosition.y, 0.0001f);
			Assert.False (cam.GetComponent<HeadBob> ().enabled);
			sp.UnShrink ();
			Assert.Equal (0.5f, player.GetComponent<CapsuleCollider> ().radius);
			Near (0.625f, cam.transform.localPosition.y);
		}

		[Fact]
		public void ClampOnBackAndPlayerMessages ()
		{
			Rig ();
			ActionSYSAZAPlayerClamp clamp = Act<ActionSYSAZAPlayerClamp> ();
			// The ClampX maximum of 30 shows up on lookX straight after the list starts, with no
			// Loop step.
			clamp.action = ActionSYSAZAPlayerClamp.ClampAction.ClampX;
			clamp.clampXMin = -20f;
			clamp.clampXMax = 30f;
			ActionSYSAZAPlayerOnBack back = Act<ActionSYSAZAPlayerOnBack> ();
			back.lookUpLimit = new GameObject ("Up").transform;
			ActionSendMessagePlayer msg = Act<ActionSendMessagePlayer> ();
			msg.messageToSend = ActionSendMessagePlayer.MessageToSend.Custom;
			// The custom message ToggleCollider with value 1 is expected to make the trigger
			// collider solid. ToggleColliderTrigger is added before RunList so it is there to
			// receive the message.
			msg.customMessage = "ToggleCollider";
			msg.sendValue = true;
			msg.customValue = 1;
			ToggleColliderTrigger t = player.gameObject.AddComponent<ToggleColliderTrigger> ();
			t.targetCollider = player.GetComponent<Collider> ();
			t.targetCollider.isTrigger = true;
			Cutscene c = RunList (clamp, back, msg);
			Assert.Equal (30f, lookX.maximumX);
			// The on-back results (the camera's lookUpLimit, isOnBack and an object named OnBack)
			// are checked only after half a second.
			Loop.RunSeconds (0.5f);
			Assert.Same (back.lookUpLimit, cam.lookUpLimit);
			Assert.True (player.isOnBack);
			Assert.NotNull (GameObject.Find ("OnBack"));
			Assert.False (t.targetCollider.isTrigger);
			// Only 0 and 1 are accepted; 5 logs a warning.
			t.ToggleCollider (5);
			Assert.True (Logged ("Warning: Trying to toggle collider using an int not 0 or 1"));
		}

		[Fact]
		public void HotspotEnableLockMarkerAndRename ()
		{
			Engine ();
			Hotspot a = Make<Hotspot> ("A"), b = Make<Hotspot> ("B");
			ActionSYSAZAHotspotEnable off = Act<ActionSYSAZAHotspotEnable> ();
			// isMultiple with isAll reaches every hotspot, here A and B, which gives the log
			// "Disabled 2 hotspots".
			off.isMultiple = off.isAll = true;
			off.enable = false;
			ActionSYSAZAHotspotSetLock lk = Act<ActionSYSAZAHotspotSetLock> ();
			lk.hotspot = a;
			lk.isLocked = true;
			// on keeps its default enable value. The asserts show it turns B back on but leaves
			// the locked A off.
			ActionSYSAZAHotspotEnable on = Act<ActionSYSAZAHotspotEnable> ();
			on.isMultiple = on.isAll = true;
			ActionSYSAZAHotspotSetMarker mk = Act<ActionSYSAZAHotspotSetMarker> ();
			mk.hotspot = b;
			mk.marker = Make<Marker> ("M");
			ActionRename rn = Act<ActionRename> ();
			rn.hotspot = b;
			rn.newName = "Swing";
			RunList (off, lk, on, mk, rn);
			Assert.True (Logged ("Disabled 2 hotspots"));
			Assert.False (a.IsOn ());
			Assert.True (a.isLocked);
			Assert.True (b.IsOn ());
			Assert.Same (mk.marker, b.walkToMarker);
			Assert.Equal ("Swing", b.hotspotName);
			// A HotspotLock is read from A after the lock action. Unlock turns A on, but a TurnOff
			// sent while A is locked still holds after the next Unlock, so unlocking does not
			// force the hotspot on.
			HotspotLock hl = a.GetComponent<HotspotLock> ();
			hl.Unlock ();
			Assert.True (a.IsOn ());
			hl.Lock ();
			a.SendMessage ("TurnOff");
			hl.Unlock ();
			Assert.False (a.IsOn ());
		}

		[Fact]
		public void VisibilityTriggerRunsListWhenFullyInView ()
		{
			Engine ();
			Hotspot h = Make<Hotspot> ("Bowl");
			// The hotspot sits 30 units out along +z. With the camera turned 180 degrees about y
			// it is out of view, so the RUN trigger keeps waiting.
			h.transform.position = new Vector3 (0f, 0f, 30f);
			h.gameObject.AddComponent<BoxCollider> ();
			ActionWait w = Act<ActionWait> ();
			w.waitTime = 10f;
			Cutscene target = List (w);
			ActionSYSAZAHotspotVisTrigger vis = Act<ActionSYSAZAHotspotVisTrigger> ();
			vis.hotspot = h;
			vis.actionList = target;
			vis.controlMode = ActionSYSAZAHotspotVisTrigger.ControlMode.RUN;
			vis.visMode = ActionSYSAZAHotspotVisTrigger.VisMode.FULLY_IN_VIEW;
			mainCam.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
			Cutscene c = RunList (vis);
			Loop.RunSeconds (0.5f);
			Assert.False (target.AreActionsRunning ());
			// Once the camera faces forward again, within 0.3 s the trigger starts target's 10 s
			// wait and its own cutscene ends.
			mainCam.transform.rotation = Quaternion.identity;
			Loop.RunSeconds (0.3f);
			Assert.True (target.AreActionsRunning ());
			Assert.False (c.AreActionsRunning ());
			ActionSYSAZAHotspotVisTrigger kill = Act<ActionSYSAZAHotspotVisTrigger> ();
			kill.hotspot = h;
			kill.actionList = target;
			kill.controlMode = ActionSYSAZAHotspotVisTrigger.ControlMode.KILL;
			kill.visMode = ActionSYSAZAHotspotVisTrigger.VisMode.PARTIAL_VIEW;
			// Stretching the hotspot to 100 units wide leaves it only partly in view, which is
			// what the PARTIAL_VIEW KILL action needs in order to stop target.
			h.transform.localScale = new Vector3 (100f, 1f, 1f);
			RunList (kill);
			Assert.False (target.AreActionsRunning ());
		}

		[Fact]
		public void PlayerZoneSwitchesHotspotsAndRunsCutscene ()
		{
			Engine ();
			Hotspot zone = Make<Hotspot> ("Zone");
			HotspotPlayerDetector d = zone.gameObject.AddComponent<HotspotPlayerDetector> ();
			Hotspot other = Make<Hotspot> ("Other");
			// Other starts off so that enabling it on enter can be seen.
			other.TurnOff ();
			d.DisableOnEnter = true;
			d.hotspotsToEnableOnEnter = new[] { other };
			d.hotspotsToDisableOnExit = new Hotspot[0];
			ActionWait w = Act<ActionWait> ();
			w.waitTime = 5f;
			d.cutsceneOnEnter = List (w);
			// The trigger callback is called directly with the player's collider, so no physics
			// step is involved.
			d.OnTriggerEnter (player.GetComponent<Collider> ());
			Assert.False (zone.IsOn ());
			Assert.True (other.IsOn ());
			// The enter cutscene is not running within this call but is running 0.2 s later, so it
			// starts on a later frame.
			Assert.False (d.cutsceneOnEnter.AreActionsRunning ());
			Loop.RunSeconds (0.2f);
			Assert.True (d.cutsceneOnEnter.AreActionsRunning ());
		}

		[Fact]
		public void ClosestHotspotIsTheOneNearestTheCentre ()
		{
			Engine ();
			GameObject go = new GameObject ("Input");
			// The object is inactive while the instance flag is set, so the flag is already in
			// place when the component first becomes active. The static property then shows it.
			go.SetActive (false);
			go.AddComponent<GameInput> ()._shouldUseGamepadInput = true;
			go.SetActive (true);
			Assert.True (GameInput.shouldUseGamepadInput);
			Hotspot near = Make<Hotspot> ("Near"), side = Make<Hotspot> ("Side");
			// Both hotspots sit 10 units along z. Near is 0.5 off the z axis and Side is 3, so
			// Near is closest while Side is still in view.
			near.transform.position = new Vector3 (0.5f, 0f, 10f);
			side.transform.position = new Vector3 (3f, 0f, 10f);
			near.gameObject.AddComponent<BoxCollider> ();
			side.gameObject.AddComponent<BoxCollider> ();
			ACHotspotManager m = Make<ACHotspotManager> ("Manager");
			// Two frames run before the manager is asked for the closest hotspot.
			Loop.Run (2);
			Assert.Same (near, m.GetClosestHotspot ());
			Assert.True (m.IsTransformVisible (side.transform, 0));
			// After StopUsingHotspots, one more frame leaves the manager with no closest hotspot.
			m.StopUsingHotspots ();
			Assert.False (interaction.shouldUseHotspots);
			Loop.Run (1);
			Assert.Null (m.GetClosestHotspot ());
			// The static flag is turned back off so other tests do not run with gamepad input.
			GameInput.shouldUseGamepadInput = false;
		}

		[Fact]
		public void RunCutsceneRandomCheckWaitAndMessage ()
		{
			Engine ();
			ActionWait w = Act<ActionWait> ();
			w.waitTime = 5f;
			Cutscene other = List (w);
			ActionRunCutscene run = Act<ActionRunCutscene> ();
			run.cutsceneToRun = other;
			ActionRunCutscene nul = Act<ActionRunCutscene> ();
			ActionWait wait = Act<ActionWait> ();
			wait.waitTime = 1f;
			ActionWaitForMessage wm = Act<ActionWaitForMessage> ();
			wm.listener = Make<ActionMessageListener> ("Listener");
			ActionRandomCheck rc = Act<ActionRandomCheck> ();
			// With zero sockets the random check logs a warning. The final empty ActionRunCutscene
			// is never reached, so the null-cutscene warning appears only once, from nul.
			rc.numSockets = 0;
			ActionRunCutscene never = Act<ActionRunCutscene> ();
			Cutscene c = RunList (run, nul, wait, wm, rc, never);
			Assert.True (other.AreActionsRunning ());
			Assert.True (Logged ("Warning: Tried to run a null cutscene"));
			// Two seconds is past the 1 s wait, yet the list stays running on ActionWaitForMessage
			// until the listener fires.
			Loop.RunSeconds (2f);
			Assert.True (c.AreActionsRunning ());
			wm.listener.ExecuteWaitMessage ();
			Loop.RunSeconds (0.3f);
			Assert.False (c.AreActionsRunning ());
			Assert.True (Logged ("Sending WaitMessageEvent"));
			Assert.True (Logged ("Warning: Could not compute Random check"));
			Assert.Equal (1, logs.FindAll (l => l.Contains ("null cutscene")).Count);
		}

		[Fact]
		public void WaitForButtonRoutesPressAndTimeout ()
		{
			Engine ();
			ActionSYSAZAWaitForButton press = Act<ActionSYSAZAWaitForButton> ();
			press.buttonState = ActionSYSAZAWaitForButton.ButtonState.Down;
			press.waitTime = 2f;
			press.resultActionTrue = ResultAction.Skip;
			// On a press, the list skips to index 2 (timeout) and passes over failMark. failMark's
			// empty ActionRunCutscene would log a null-cutscene warning if it ran.
			press.skipActionTrue = 2;
			ActionRunCutscene failMark = Act<ActionRunCutscene> ();
			ActionSYSAZAWaitForButton timeout = Act<ActionSYSAZAWaitForButton> ();
			timeout.buttonState = ActionSYSAZAWaitForButton.ButtonState.Down;
			timeout.waitTime = 0.5f;
			// after is never reached either: once timeout runs out of time without a press, the
			// list ends with no null-cutscene warning.
			ActionRunCutscene after = Act<ActionRunCutscene> ();
			Loop.Run (1);
			Cutscene c = RunList (press, failMark, timeout, after);
			Loop.RunSeconds (0.3f);
			// InteractionA is held for two frames, 0.3 s in, well before press's 2 s limit, and
			// then released.
			Input.SetButton ("InteractionA", true);
			Loop.Run (2);
			Input.SetButton ("InteractionA", false);
			Assert.False (Logged ("null cutscene"));
			Loop.RunSeconds (1f);
			Assert.True (Logged ("Out of time :: FAIL ::"));
			Assert.False (Logged ("null cutscene"));
			Assert.False (c.AreActionsRunning ());
		}

		[Fact]
		public void MaterialFloatAndMaterialSwap ()
		{
			Engine ();
			GameObject root = new GameObject ("Tree");
			GameObject leaf = new GameObject ("Leaf");
			leaf.transform.SetParent (root.transform, false);
			Material bark = new Material (Shader.Find ("Standard")) { name = "Bark" };
			Material gold = new Material (Shader.Find ("Standard")) { name = "Gold" };
			root.AddComponent<MeshRenderer> ().sharedMaterials = new[] { bark };
			leaf.AddComponent<MeshRenderer> ().sharedMaterials = new[] { bark };
			GameObject twig = new GameObject ("Twig");
			twig.transform.SetParent (root.transform, false);
			// Twig's first material slot is null, so the swap must pass over empty slots and still
			// replace bark in the second.
			twig.AddComponent<MeshRenderer> ().sharedMaterials = new[] { null, bark };
			ActionSYSAZASetMaterialFloat f = Act<ActionSYSAZASetMaterialFloat> ();
			f.obToAffect = root;
			f.floatProperty = "_Glow";
			f.floatPropertyValue = 0.8f;
			ActionSYSAZASetMaterials swap = Act<ActionSYSAZASetMaterials> ();
			swap.obToAffect = root;
			swap.replaceMaterial = bark;
			swap.withMaterial = gold;
			swap.copyFloatProperty = true;
			swap.copyFloatProperties = new[] { "_Glow" };
			// gold starts at 0, so the 0.8 seen afterwards can only come from the swap copying
			// bark's _Glow.
			gold.SetFloat ("_Glow", 0f);
			RunList (f, swap);
			// The float action changed the shared bark material itself, not a copy for one
			// renderer.
			Assert.Equal (0.8f, bark.GetFloat ("_Glow"));
			Assert.Same (gold, leaf.GetComponent<MeshRenderer> ().sharedMaterials[0]);
			Assert.Same (gold, twig.GetComponent<MeshRenderer> ().sharedMaterials[1]);
			Assert.Equal (0.8f, gold.GetFloat ("_Glow"));
			// The renderers now use gold, so this tween moves gold's _Glow from 0.8 to 0 over 1 s.
			// At 0.5 s it is about 0.4, checked loosely between 0.1 and 0.7. At 1.1 s it has
			// reached 0.
			ActionSYSAZASetMaterialFloat tween = Act<ActionSYSAZASetMaterialFloat> ();
			tween.obToAffect = root;
			tween.floatProperty = "_Glow";
			tween.floatPropertyValue = 0f;
			tween.duration = 1f;
			RunList (tween);
			Loop.RunSeconds (0.5f);
			Assert.InRange (gold.GetFloat ("_Glow"), 0.1f, 0.7f);
			Loop.RunSeconds (0.6f);
			Near (0f, gold.GetFloat ("_Glow"));
		}

		[Fact]
		public void FogAndSceneLightingActions ()
		{
			Engine ();
			FogControl fog = Make<FogControl> ("Fog");
			ActionSYSAZALerpFog lf = Act<ActionSYSAZALerpFog> ();
			lf.fogControl = fog;
			lf.lerpNear = true;
			lf.nearTo = 3f;
			SceneLighting light = Make<SceneLighting> ("Lights");
			ActionSYSAZASceneLighting sl = Act<ActionSYSAZASceneLighting> ();
			sl.sceneLighting = light;
			sl.messageToSend = ActionSYSAZASceneLighting.MessageToSend.SetSceneLightingStart;
			sl.sendValue = true;
			sl.customIntValue = 0;
			// Both actions are checked only through the fields they set and through finishing
			// within 0.5 s with no missing-receiver log.
			Cutscene c = RunList (lf, sl);
			Assert.True (fog.lerpNear);
			Assert.Equal (3f, fog.nearTo);
			Loop.RunSeconds (0.5f);
			Assert.False (c.AreActionsRunning ());
			Assert.False (Logged ("has no receiver"));
			float lerp = light.lightmapLerp;
			// BlendLightmaps sent without a value finds no receiver, which is logged, and
			// lightmapLerp keeps its earlier value.
			sl.messageToSend = ActionSYSAZASceneLighting.MessageToSend.BlendLightmaps;
			sl.sendValue = false;
			RunList (sl);
			Loop.RunSeconds (0.5f);
			Assert.Equal (lerp, light.lightmapLerp);
			Assert.True (Logged ("BlendLightmaps has no receiver"));
			// With isMultiple and isAll and no single target, the message reaches every
			// SceneLighting, here only light, and sets lightmapLerp to 0.7 before any Loop step.
			sl.isMultiple = sl.isAll = true;
			sl.sceneLighting = null;
			sl.messageToSend = ActionSYSAZASceneLighting.MessageToSend.SetLightMapLerp;
			sl.sendValue = true;
			sl.customValue = 0.7f;
			RunList (sl);
			Assert.Equal (0.7f, light.lightmapLerp);
		}

		[Fact]
		public void ManagedSoundActionActivatesAndPlays ()
		{
			Engine ();
			GameObject g = new GameObject ("Birds");
			ManagedSound ms = g.AddComponent<ManagedSound> ();
			// The object is inactive before the action runs. Play is expected to activate it and
			// find a receiver.
			g.SetActive (false);
			ActionSYSAZAManagedSound a = Act<ActionSYSAZAManagedSound> ();
			a.managedSound = ms;
			a.messageToSend = ActionSYSAZAManagedSound.MessageToSend.Play;
			Cutscene c = RunList (a);
			Assert.True (g.activeSelf);
			Assert.False (Logged ("has no receiver"));
			Loop.RunSeconds (0.5f);
			Assert.False (c.AreActionsRunning ());
		}

		[Fact]
		public void ManagedSoundActionWaitsForSeveralSounds ()
		{
			Engine ();
			ActionSYSAZAManagedSound a = Act<ActionSYSAZAManagedSound> ();
			a.isMultiple = true;
			a.managedSounds = new[] { ParkActors.Sound ("Birds"), ParkActors.Sound ("Wind") };
			a.messageToSend = ActionSYSAZAManagedSound.MessageToSend.PlayDelayed;
			a.sendValue = true;
			a.customValue = 0.5f;
			a.willWait = true;
			// The same action runs twice to show it can be reused. Each time, PlayDelayed with 0.5
			// keeps the list waiting at 0.3 s, and the list is done by 1.8 s.
			for (int run = 0; run < 2; run++)
			{
				Cutscene c = RunList (a);
				Loop.RunSeconds (0.3f);
				Assert.True (c.AreActionsRunning ());
				Loop.RunSeconds (1.5f);
				Assert.False (c.AreActionsRunning ());
			}
		}
	}
}
