/*
 * Drives the Dehydration director through its poem and hotspot rules. Poems start from cutscene
 * actions or direct calls, and each ends only when DialogueDone raises the dialogue-complete
 * event. The tests then check poem states, which hotspots are on, the chosen sound clips and the
 * log lines. Finish reads and completes poems in order to reach a later point in the scene, and
 * Config lets a test attach its own poem cutscene to a hotspot before entering it.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;
using Xunit;
using M = AC.SYSAZADehydrationSceneManager.MessageToSend;

namespace Game.Tests.DehydrationCathedral
{
	public class DehydrationDirectorTests : DehydrationScene
	{
		// The dialogue display's end of a voice-over line.
		static void DialogueDone() { Events.instance.Raise(new DialogueTextCompleteEvent()); }

		/// <summary>
		/// Each poem's dialogue is ended before the next poem is read, since the director refuses a
		/// poem while another is being read.
		/// </summary>
		void Finish(DehydrationSceneManager d, params Poems[] poems)
		{
			foreach (Poems p in poems) { d.ReadPoem(p); DialogueDone(); }
		}

		[Fact]
		public void LookingAtTheColoursReadsThePoemUntilTheDialogueEnds()
		{
			DehydrationSceneManager d = Director();
			// At the start only the colours viz is on.
			Assert.Equal(new[] { "HotspotColorsThatHealViz" }, OnSpots());
			List<Poems> finished = new List<Poems>();
			Events.EventDelegate<PoemFinishedEvent> onFinished = e => finished.Add(e.poem);
			Events.instance.AddListener(onFinished);

			// The look goes through a cutscene action. Thirty frames let the poem cutscene start,
			// turn every hotspot off and pick the RyanVO clip whose index is the poem's enum
			// value.
			List("Look", Act(M.LookAtHotspot, h: Spot["HotspotColorsThatHealViz"])).Interact();
			Loop.Run(30);
			Assert.Equal(PoemState.Began, d.GetPoemState(Poems.ColorsThatHeal));
			Assert.True(d._readingPoem && d.colorsThatHealCutscene.AreActionsRunning());
			Assert.Empty(OnSpots());
			Assert.Equal("RyanVO" + (int)Poems.ColorsThatHeal, d.ryanVO.source.clip.name);
			// The director logs entering the chair hotspot.
			Assert.Contains(Logs, l => l.Contains("Dehydration:Hotspot") && l.Contains("HotspotChairInteract"));

			// Ending the dialogue completes the poem and stops its cutscene within 0.3 s. The
			// chair's spots come back without HotspotPhoneInteract, which waits for a later cry
			// level.
			DialogueDone();
			Loop.RunSeconds(0.3f);
			Events.instance.RemoveListener(onFinished);
			Assert.Equal(PoemState.Complete, d.GetPoemState(Poems.ColorsThatHeal));
			Assert.False(d._readingPoem || d.colorsThatHealCutscene.AreActionsRunning());
			Assert.Equal(new[] { "HotspotColorsThatHealViz", "HotspotWindow", "HotspotWindowInteract", "HotspotPhoneViz" }, OnSpots());
			// The finished event is raised exactly once.
			Assert.Equal(new[] { Poems.ColorsThatHeal }, finished);
		}

		[Fact]
		public void PoemRulesRefuseRepeatsAndGateHungerOnCrying()
		{
			DehydrationSceneManager d = Director();
			// Hungry is refused while the crying has not yet advanced, and its state stays None.
			d.ReadPoem(Poems.Hungry);
			Assert.Equal(PoemState.None, d.GetPoemState(Poems.Hungry));
			d.ReadPoem(Poems.WontStop);
			// Shh is refused because WontStop is still being read.
			d.ReadPoem(Poems.Shh);
			Assert.Contains("ReadPoem Failed: already reading", Logs);
			Loop.Run(10);
			// Reading WontStop starts the first cry clip, looped.
			Assert.Equal("JalmeraCry0", d.jalmeraCry.source.clip.name);
			Assert.True(d.jalmeraCry.source.loop);
			DialogueDone();
			d.ReadPoem(Poems.WontStop);
			Assert.Contains("ReadPoem Failed: poem complete", Logs);

			// AdvanceCrying moves the cry to clip 1, after which Hungry may begin.
			List("Cry", Act(M.AdvanceCrying)).Interact();
			Loop.Run(10);
			Assert.Equal("JalmeraCry1", d.jalmeraCry.source.clip.name);
			d.ReadPoem(Poems.Hungry);
			Assert.Equal(PoemState.Began, d.GetPoemState(Poems.Hungry));
			DialogueDone();
			// at cry level 1 the phone can be used; once Hungry is read its viz gives way to the phone itself
			Assert.Equal(new[] { "HotspotColorsThatHealViz", "HotspotWindow", "HotspotWindowInteract", "HotspotPhone", "HotspotPhoneInteract" }, OnSpots());
		}

		[Fact]
		public void LeavingTheChairShowsOnlyTheOceanUntilItsPoemsAreRead()
		{
			DehydrationSceneManager d = Director();
			Finish(d, Poems.ColorsThatHeal);
			// After the first poem, entering the window shows only the ocean viz.
			d.EnterHotspot(Spot["HotspotWindow"]);
			Assert.Equal(new[] { "HotspotOceanViz" }, OnSpots());
			d.LookAtHotspot(Spot["HotspotOceanViz"]);
			Assert.True(d.oceanCutscene.AreActionsRunning());
			// Ending the ocean poem leaves only the way back on.
			DialogueDone();
			// TheOceanMaybe re-enters the window: now only the way back to the crying
			Assert.Equal(new[] { "HotspotOceanVizAway" }, OnSpots());
		}

		[Fact]
		public void WindowCuesTheLightOfWhatComesNext()
		{
			Light phone = Make<Light>("PhoneLight");
			phone.intensity = 2f;
			CathedralLightManager lights = Inactive<CathedralLightManager>("Lights", l => l.groups = new[] { new CathedralLightManager.LightGroup { name = "PhoneSpot", lights = new[] { phone } } });
			DehydrationSceneManager d = Director();
			// The window gets a poem cutscene, which must not run when the window is entered
			// below.
			Config["HotspotWindow"].cutscene = PoemScene(Poems.BounceHeWontStop);
			Finish(d, Poems.ColorsThatHeal, Poems.TheOceanMaybe, Poems.WontStop, Poems.BounceLoveYourGiggle);
			// After four poems, sitting down and looking at the phone viz starts Hungry.
			d.EnterHotspot(Spot["HotspotChairInteract"]);
			d.LookAtHotspot(Spot["HotspotPhoneViz"]);
			Assert.True(d._isHungry && d.hungryCutscene.AreActionsRunning());

			// Entering the window now turns the phone hotspot on and fades the PhoneSpot light in:
			// about 1 at 1.5 s and the full 2 by 3.5 s.
			d.EnterHotspot(Spot["HotspotWindow"]);
			Assert.False(Config["HotspotWindow"].cutscene.AreActionsRunning());
			Assert.True(Spot["HotspotPhone"].IsOn());
			Assert.True(phone.enabled);
			Loop.RunSeconds(1.5f);
			Assert.InRange(phone.intensity, 0.8f, 1.2f);
			Loop.RunSeconds(2f);
			Assert.Equal(2f, phone.intensity);

			// OrderFood with no tray scene state logs that it is missing, and going back to the
			// chair turns both phone spots off.
			List("Order", Act(M.OrderFood)).Interact();
			Assert.Contains("Missing Tray Scene State", Logs);
			d.EnterHotspot(Spot["HotspotChairInteract"]);
			Assert.False(Spot["HotspotPhone"].IsOn() || Spot["HotspotPhoneInteract"].IsOn());
		}

		[Fact]
		public void JuiceDoneTurnsTheCribOnOnce()
		{
			DehydrationSceneManager d = Director();
			Finish(d, Poems.ColorsThatHeal, Poems.TheOceanMaybe, Poems.WontStop);
			// After food is ordered, the spot in front of the chair offers the chair and the tray,
			// and the tray offers Juice1.
			d.OrderFood();
			d.EnterHotspot(Spot["HotspotInFrontOfChair"]);
			Assert.Equal(new[] { "HotspotChairInteract", "HotspotTray" }, OnSpots());
			d.EnterHotspot(Spot["HotspotTray"]);
			Assert.Equal(new[] { "HotspotJuice1" }, OnSpots());

			// With the juice done, the bathroom door runs the thirsty cutscene and turns the crib
			// on; a later entry must not log Turn On Crib again.
			d.IsJuiceDone = true;
			d.EnterHotspot(Spot["HotspotBathroomDoor"]);
			Assert.True(d.iKnowYoureThirstyCutscene.AreActionsRunning());
			Assert.True(Spot["HotspotCrib"].IsOn());
			d.EnterHotspot(Spot["HotspotInFrontOfChair"]);
			Assert.Single(Logs.FindAll(l => l == "Turn On Crib"));
		}

		[Fact]
		public void PrayerLineStopsTheCryingThenRyanLooksAndJalmeraBreathes()
		{
			// RyanDehydrationControl is added disabled and handed to the director through the set
			// callback.
			Animator ryan = Inactive<Animator>("Ryan", a => a.gameObject.AddComponent<RyanDehydrationControl>().enabled = false);
			DehydrationSceneManager d = Director(m => m.ryanController = ryan.GetComponent<RyanDehydrationControl>());
			d.ReadPoem(Poems.WontStop);
			DialogueDone();
			// Dialogue index 12 of 20 of the prayer changes nothing, while index 13 stops the
			// crying. The cry then switches to clip 1, Ryan's SitEnd is set 3 s later, and 2.2 s
			// after that the crying gives way to the breath sound.
			Events.instance.Raise(new DialogueTextEvent("Prayer", 12, 20));
			Assert.DoesNotContain("Jalmera stops crying", Logs);
			Events.instance.Raise(new DialogueTextEvent("Prayer", 13, 20));
			Assert.Contains("Jalmera stops crying", Logs);
			Loop.Run(10);
			Assert.Equal("JalmeraCry1", d.jalmeraCry.source.clip.name);
			Loop.RunSeconds(3f);
			Assert.True(ryan.GetBool("SitEnd"));
			Loop.RunSeconds(2.2f);
			Assert.False(d.jalmeraCry.source.isPlaying);
			Assert.True(d.jalmeraBreath.source.isPlaying);
		}

		[Fact]
		public void KeysKAndPEndThePoemAndTheScene()
		{
			DehydrationSceneManager d = Director();
			d.ReadPoem(Poems.ColorsThatHeal);
			// K completes the poem being read, and P starts the end-scene cutscene.
			Input.SetKey(KeyCode.K, true);
			Loop.Run(1);
			Assert.Equal(PoemState.Complete, d.GetPoemState(Poems.ColorsThatHeal));
			Input.SetKey(KeyCode.P, true);
			Loop.Run(1);
			Assert.True(d.endSceneCutscene.AreActionsRunning());
		}

		[Fact]
		public void SkippedStepsRunUnlessIgnoredAndWaitOnlyForUnfinishedPoems()
		{
			DehydrationSceneManager d = Director();
			SYSAZADehydrationSceneManager order = Act(M.OrderFood);
			// Marked to be left out when the cutscene is skipped.
			order.ignoreWhenSkipping = true;
			// The cutscene holds on WaitForPoem because Shh is unread. Skipping ends it and leaves
			// OrderFood out, but AdvanceCrying still runs and starts cry clip 0.
			Cutscene c = List("Skip", Act(M.WaitForPoem, Poems.Shh, null, true), order, Act(M.AdvanceCrying));
			c.Interact();
			Loop.RunSeconds(1f);
			Assert.True(c.AreActionsRunning());
			c.Skip();
			Assert.False(c.AreActionsRunning() || d._orderedFood);
			Loop.Run(10);
			Assert.Equal("JalmeraCry0", d.jalmeraCry.source.clip.name);

			// Once Shh is complete, WaitForPoem passes at once and OrderFood runs in the same
			// frame.
			Finish(d, Poems.Shh);
			Cutscene again = List("Again", Act(M.WaitForPoem, Poems.Shh, null, true), Act(M.OrderFood));
			again.Interact();
			Loop.Run(1);
			Assert.False(again.AreActionsRunning());
			Assert.True(d._orderedFood);
		}
			[Fact]
		public void GoingOutsideRidesTheTrackWithTheRainUntilStopped()
		{
			BezierPath path = Track(new Vector3(0, 0, 4), new Vector3(10, 0, 4));
			DehydrationSceneManager d = Director(m => m.bezierPathOutside = path);
			GuideDehydration g = player.GetComponent<GuideDehydration>();
			// Linear easing keeps the position along the track proportional to time.
			g.easeType = Holoville.HOTween.EaseType.Linear;
			// GotoOutside enables the track guide, sets the walk speed to 1.5 and parents the rain
			// sound to the player; after 1.2 s the player is at the track's first point.
			List("Out", Act(M.GotoOutside)).Interact();
			Assert.True(g.enabled);
			Assert.Equal(1.5f, player.walkSpeedScale);
			Assert.Same(player.transform, d.outsideRainSound.transform.parent);
			Loop.RunSeconds(1.2f);
			Assert.True(Vector3.Distance(new Vector3(0, 0, 4), player.transform.position) < 0.01f);

			// StopFollowTrack undoes each change: the guide is off, the walk speed is 2 and the
			// rain is unparented.
			List("Stop", Act(M.StopFollowTrack)).Interact();
			Assert.False(g.enabled || g.isEnabled);
			Assert.Equal(2f, player.walkSpeedScale);
			Assert.Null(d.outsideRainSound.transform.parent);
		}
			[Fact]
		public void SpotCutscenesWaitForTheirPoemsAndForStitchedScenes()
		{
			DehydrationSceneManager d = Director();
			// The door's poem begins only once BounceHeWontStop is complete, and the monitor's
			// only on an entry made after Shh is complete.
			Config["HotspotOutsideDoor"].cutscene = PoemScene(Poems.BounceLoveYourGiggle);
			Config["HotspotMonitor"].cutscene = PoemScene(Poems.BoxDropScreamLouder);
			Finish(d, Poems.ColorsThatHeal, Poems.TheOceanMaybe);
			d.EnterHotspot(Spot["HotspotOutsideDoor"]);
			Assert.Equal(new[] { "HotspotOceanVizAway" }, OnSpots());
			Finish(d, Poems.WontStop, Poems.BounceHereWeGo);
			d.EnterHotspot(Spot["HotspotOutsideDoor"]);
			Assert.Equal(PoemState.None, d.GetPoemState(Poems.BounceLoveYourGiggle));
			Finish(d, Poems.BounceHeWontStop);
			d.EnterHotspot(Spot["HotspotOutsideDoor"]);
			Assert.Equal(PoemState.Began, d.GetPoemState(Poems.BounceLoveYourGiggle));
			DialogueDone();

			d.EnterHotspot(Spot["HotspotMonitor"]);
			// Finishing Shh after the monitor was entered does not start its poem; a fresh entry
			// does.
			Finish(d, Poems.Shh);
			Loop.RunSeconds(0.2f);
			Assert.Equal(PoemState.None, d.GetPoemState(Poems.BoxDropScreamLouder));
			d.EnterHotspot(Spot["HotspotMonitor"]);
			Assert.Equal(PoemState.Began, d.GetPoemState(Poems.BoxDropScreamLouder));
		}
	}
}
