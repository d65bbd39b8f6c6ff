/*
 * Drives the director through SYSAZAAdriftSceneManager steps and public calls. It then checks
 * hotspot states, poem states, VO clips, logs and Mark run counts. The tests cover entering
 * hotspots and reading poems, hotspot specials that depend on story flags, the couch and dock,
 * boat routing, the ordered Jesus parts, flying, skipping, and time of day.
 */
using AC;
using UnityEngine;
using Xunit;
using M = AC.SYSAZAAdriftSceneManager.MessageToSend;

namespace Game.Tests.AdriftUnderwater
{
	public class StoryTests : StoryScene
	{
		[Fact]
		public void ActionEntersHotspotReadsPoemAndWaitsForItsEnd()
		{
			Hotspot a = Spot("A"), b = Spot("B"), c = Spot("C");
			// A switches on B, and B switches on A and C. Nothing is on until a hotspot is
			// entered.
			Director(Cfg(a, b), Cfg(b, a, c));
			Assert.False(a.IsOn() || b.IsOn() || c.IsOn());
			Assert.False(RenderSettings.fog);
			Mark after = ScriptableObject.CreateInstance<Mark>();
			// The waiting ReadPoem holds the list, so the after Mark stays at 0 runs until the
			// dialogue-complete event.
			Cutscene list = List(Step(M.EnterHotspot, a), Step(M.ReadPoem, null, AdriftPoems.AssholeIntroduction, true), after);
			list.Interact();
			Loop.Run(3);
			Assert.True(RenderSettings.fog);
			Assert.True(b.IsOn());
			Assert.False(a.IsOn() || c.IsOn());
			Assert.Equal("ryan0", Clip(Mgr.ryanVO));
			Assert.True(Mgr._readingPoem);
			Assert.Equal(AdriftPoemState.Began, Mgr.GetPoemState(AdriftPoems.AssholeIntroduction));
			Assert.Equal(0, after.runs);
			// A is switched on by hand. After the poem ends it is expected off again, and the poem
			// is recorded as finished and complete.
			a.TurnOn();
			Events.instance.Raise(new DialogueTextCompleteEvent());
			Loop.Run(10);
			Assert.Equal(1, after.runs);
			Assert.False(Mgr._readingPoem);
			Assert.True(Mgr.diaryComplete);
			Assert.False(a.IsOn());
			Assert.Equal(new[] { AdriftPoems.AssholeIntroduction }, Finished.ToArray());
			Assert.Equal(AdriftPoemState.Complete, Mgr.GetPoemState(AdriftPoems.AssholeIntroduction));
		}

		[Fact]
		public void ReadPoemRefusedWhileReadingOrComplete()
		{
			Director();
			Run(Step(M.ReadPoem, null, AdriftPoems.RyanAmyFight));
			// The first ReadPoem does not wait, so it is still reading when the second one
			// arrives. The second is refused, and its poem stays at None.
			Run(Step(M.ReadPoem, null, AdriftPoems.RyanAmyFightResolution));
			Assert.Contains("ReadPoem Failed: already reading", Logs);
			Assert.Equal(AdriftPoemState.None, Mgr.GetPoemState(AdriftPoems.RyanAmyFightResolution));
			// K marks the fight complete, and a later ReadPoem of it is refused as complete.
			Press(KeyCode.K);
			Assert.True(Mgr.fightComplete);
			Run(Step(M.ReadPoem, null, AdriftPoems.RyanAmyFight));
			Assert.Contains("ReadPoem Failed: poem complete", Logs);
		}

		[Fact]
		public void HotspotSpecialsFollowStoryProgress()
		{
			Hotspot bouy = Spot("hotspotBoysRoomBouy"), tsunami = Spot("hotspotTsunamiBouy"), lamp = Spot("hotspotLamp"), uke = Spot("hotspotPlayUke");
			Director(Cfg(bouy, tsunami, lamp, uke), Cfg(tsunami, lamp, Spot("hotspotRoundChair")));
			// Entering the buoy can switch on tsunami, lamp and uke. The lamp is also the only
			// boys' room hotspot.
			Mgr.boysRoomHotspots = new[] { lamp };
			// Before DiaryComplete, the buoy shows only the lamp and hotspotUnderwater and runs
			// the arcade life-preserver prep. Tsunami and uke stay off.
			Run(Step(M.EnterHotspot, bouy));
			Assert.False(tsunami.IsOn() || uke.IsOn());
			Assert.True(lamp.IsOn() && On("hotspotUnderwater"));
			Assert.Equal(1, Runs(Mgr.cutscenePrepArcadeLifePreserver));
			// After DiaryComplete, the buoy shows tsunami and hides the lamp and
			// hotspotUnderwater.
			Run(Step(M.DiaryComplete), Step(M.EnterHotspot, bouy));
			Assert.True(tsunami.IsOn());
			Assert.False(lamp.IsOn() || On("hotspotUnderwater"));
			Run(Step(M.EnterHotspot, tsunami));
			Assert.False(lamp.IsOn() || On("hotspotRoundChair"));
			Assert.True(On("hotspotUnderwaterFight"));
			Assert.Equal(1, Runs(Mgr.cutscenePrepTsunamiLifePreserver));
			// Once Jesus part 1 is complete, entering the buoy also shows the uke.
			Mgr.JesusPart1Complete();
			Run(Step(M.EnterHotspot, bouy));
			Assert.True(uke.IsOn());
			uke.TurnOff();
			// Looking at the lamp leaves the uke off, and looking at tsunami brings it back.
			Run(Step(M.LookAtHotspot, lamp));
			Assert.False(uke.IsOn());
			Run(Step(M.LookAtHotspot, tsunami));
			Assert.True(uke.IsOn());
			// A hotspot with no config turns off the others and logs that nothing is enabled.
			Run(Step(M.EnterHotspot, Spot("Nowhere")));
			Assert.False(uke.IsOn() || tsunami.IsOn());
			Assert.Contains("Current Hotspot does not enable any hotspots", Logs);
		}

		[Fact]
		public void CouchWaitsForDockThenOffersUnderwaterAlone()
		{
			Hotspot couch = Spot("hotspotCouch");
			Director(Cfg(couch));
			Run(Step(M.EnterHotspot, couch));
			Assert.True(On("hotspotFinalMessage"));
			// Thirty frames alone do not show hotspotUnderwaterAlone. It appears only after
			// ArrivedAtDock.
			Loop.Run(30);
			Assert.False(On("hotspotUnderwaterAlone"));
			Mgr.ArrivedAtDock();
			Loop.Run(2);
			Assert.True(On("hotspotUnderwaterAlone"));
			Assert.Equal(1, Runs(Mgr.cutscenePrepDockLifePreserver));
		}

		[Fact]
		public void BoatRoutesByHotspotName()
		{
			Director();
			Hotspot gloves = Spot("HotspotBoatToGloves"), boys = Spot("HotspotBoatToBoysRoom"), tsunami = Spot("HotspotBoatToTsunami");
			Hotspot chair = Spot("HotspotBoatToRoundChair"), lamp = Spot("HotspotBoatToLamp"), dock = Spot("HotspotBoatToDock");
			// Repeated destinations such as gloves and dock run their cutscene once. Boys after
			// gloves takes the via-gloves route, and chair never runs its own cutscene.
			foreach (Hotspot h in new[] { gloves, gloves, boys, tsunami, chair, dock, lamp, chair, dock, dock, gloves })
				Run(Step(M.BoatEnterHotspot, h));
			Assert.Equal(1, Runs(Mgr.cutsceneBoatToGloves));
			Assert.Equal(1, Runs(Mgr.cutsceneBoatToBoysRoomViaGloves));
			Assert.Equal(0, Runs(Mgr.cutsceneBoatToBoysRoom));
			Assert.Equal(1, Runs(Mgr.cutsceneBoatToTsunami));
			Assert.Equal(0, Runs(Mgr.cutsceneBoatToRoundChair));
			Assert.Equal(1, Runs(Mgr.cutsceneBoatToLamp));
			Assert.Equal(1, Runs(Mgr.cutsceneBoatToDock));
			Assert.Contains("Boat at destination", Logs);
		}

		[Fact]
		public void JesusPartsReadInOrderThenComplete()
		{
			Director();
			// Seven waiting steps each pick the next poem, JesusPart1_001 + k, and the clip j1_k.
			// The dialogue event ends each one so the next step is taken.
			for (int k = 0; k < 7; k++)
			{
				SYSAZAAdriftSceneManager step = Step(M.PlayJesusPart1, null, AdriftPoems.None, true);
				Run(step);
				Assert.Equal(AdriftPoems.JesusPart1_001 + k, step.poemToRead);
				Assert.Equal("j1_" + k, Clip(Mgr.jesusPart1VO));
				Events.instance.Raise(new DialogueTextCompleteEvent());
			}
			// An eighth step finds no poem left and keeps poemToRead at None. Part 1 completes,
			// and its cutscene runs once.
			SYSAZAAdriftSceneManager last = Step(M.PlayJesusPart1, null, AdriftPoems.None, true);
			Run(last);
			Run(Step(M.PlayJesusPart1));
			Assert.Equal(AdriftPoems.None, last.poemToRead);
			Assert.True(Mgr.jesusPart1Complete);
			Assert.Equal(1, Runs(Mgr.cutsceneJesusPart1Complete));
			// Two part-2 steps play up to j2_1. With only that far read, part 2 is not complete.
			Run(Step(M.PlayJesusPart2));
			Events.instance.Raise(new DialogueTextCompleteEvent());
			Run(Step(M.PlayJesusPart2));
			Assert.Equal("j2_1", Clip(Mgr.jesusPart2VO));
			Run(Step(M.PlayJesusPart2));
			Assert.False(Mgr.jesusPart2Complete);
			Assert.Equal(0, Runs(Mgr.cutsceneJesusPart2Complete));
		}

		[Fact]
		public void FlyFollowsPathLookingAtBenchUntilStopped()
		{
			Director();
			Rig();
			BezierPath path = Make<BezierPath>("Fly");
			// The path has two points, the origin and (0,10,0).
			for (int i = 0; i < 2; i++) new GameObject("P").transform.SetParent(path.transform, false);
			path.transform.GetChild(1).position = new Vector3(0f, 10f, 0f);
			Mgr.bezierPathFly = path;
			player.transform.position = new Vector3(1f, 5f, 0f);
			Mgr.Fly();
			FollowTrack ft = player.GetComponent<FollowTrack>();
			// Fly sets a 20 s travel time and a 0.2 bob height.
			Assert.Equal(20f, ft.secondsToTravelTrack);
			Assert.Equal(0.2f, ft.bobHeight);
			Loop.RunSeconds(1.2f);
			Assert.True(ft.isEnabled);
			// After 1.2 s, the player has moved from (1,5,0) onto the path's line near (0,5,0).
			Assert.True(Vector3.Distance(new Vector3(0f, 5f, 0f), player.transform.position) < 0.5f);
			Mgr.StopFlying();
			Loop.Run(1);
			Assert.Null(player.GetComponent<FollowTrack>());
		}

		[Fact]
		public void SkippedStepRunsUnlessIgnored()
		{
			Hotspot a = Spot("A"), b = Spot("B");
			Director(Cfg(a, b));
			SYSAZAAdriftSceneManager enter = Step(M.EnterHotspot, a);
			// Skipping while the poem waits does not run an enter marked ignoreWhenSkipping, so B
			// stays off. Without the mark, skipping runs it and B comes on.
			enter.ignoreWhenSkipping = true;
			Cutscene list = List(Step(M.ReadPoem, null, AdriftPoems.RyanAmyFight, true), enter);
			list.Interact();
			Loop.Run(2);
			list.Skip();
			Assert.False(b.IsOn());
			enter.ignoreWhenSkipping = false;
			list.Interact();
			Loop.Run(2);
			list.Skip();
			Assert.True(b.IsOn());
		}

		[Fact]
		public void TimeOfDayFlyAndStoryEnd()
		{
			Director();
			AboveBelowWaterFog fog = KickStarter.mainCamera.gameObject.AddComponent<AboveBelowWaterFog>();
			fog.transform.position = new Vector3(0f, -5f, 0f);
			SYSAZAAdriftSceneManager now = Step(M.SetTimeOfDayImmediately);
			// The fog sits below water at y -5. floatToSend 1 gives belowColors[2] at once, and a
			// blend to 0 reaches belowColors[0] after blendSeconds.
			now.floatToSend = 1f;
			Run(now);
			Near(fog.belowColors[2], RenderSettings.fogColor);
			SYSAZAAdriftSceneManager blend = Step(M.SetTimeOfDay);
			blend.floatToSend = 0f;
			Run(blend);
			Loop.RunSeconds(fog.blendSeconds);
			Near(fog.belowColors[0], RenderSettings.fogColor);
			Assert.Equal(fog.belowDensities[0], RenderSettings.fogDensity, 5);
			// JesusStoryEnd starts its cutscene within one frame.
			Mgr.JesusStoryEnd();
			Loop.Run(1);
			Assert.Equal(1, Runs(Mgr.cutsceneJesusStoryEnd));
		}
	}
}
