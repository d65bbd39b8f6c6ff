/*
 * Tests the bottle-letter flow as run through the scene director. Stage builds a director whose
 * config has the IV pole hotspot switch on the Pole, a player carrying a BottleInspector, a bloom
 * with sun shafts, and one Friend bottle group. Play then sends a PlayBottle step for the
 * on-screen bottle hotspot. The tests advance the loop clock and check when reading, fading,
 * exiting and re-enabling happen. Other tests cover the perch messages and the loader's choice of
 * arrival cutscene. Stage must run before Play, because Play uses the bottle and hotspot that
 * Stage stores.
 */
using AC;
using SYSAZA.Menu;
using UnityEngine;
using Xunit;
using M = AC.SYSAZAAdriftSceneManager.MessageToSend;

namespace Game.Tests.AdriftUnderwater
{
	public class BottleTests : StoryScene
	{
		/// <summary>
		/// Set by Stage and read by Play and the assertions. xUnit builds a new instance for each
		/// test.
		/// </summary>
		Bottle bottle;
		Hotspot bottleSpot;
		BottleGroup group;
		BottleInspector inspector;

		/// <summary>
		/// letters sets how many prefab slots the group has. Every slot holds the same inactive
		/// Letter object, so Stage(0) gives a group with no messages.
		/// </summary>
		void Stage(int letters)
		{
			Hotspot iv = Spot("hotspotIVPole"), pole = Spot("Pole");
			// Config says entering the IV pole hotspot switches on Pole. The first test expects
			// Pole to be on once the letter is put away.
			Director(Cfg(iv, pole));
			Spot("bottleExitHotspot").gameObject.AddComponent<PositionAtTarget>();
			new GameObject("FPCam", typeof(FirstPersonCamera)) { tag = "FirstPersonCamera" };
			inspector = Make<Player>("Player").gameObject.AddComponent<BottleInspector>();
			FastBloom bloom = Make<FastBloom>("Bloom");
			// Bloom starts at 1 so the tests can watch it fall to 0 while reading and climb back
			// to 1.
			bloom.intensity = 1f;
			Mgr.sunShafts = bloom.gameObject.AddComponent<ControlSunShafts>();
			GameObject letter = new GameObject("Letter");
			letter.SetActive(false);
			// The group's person is Friend, the same person Play sends.
			group = new BottleGroup { person = BottleGroup.BottlePerson.Friend, prefabs = new GameObject[letters], sound = Sound("Letters", "letter0", "letter1") };
			for (int i = 0; i < letters; i++) group.prefabs[i] = letter;
			Mgr.bottleGroups = new[] { group };
			bottle = Make<Bottle>("Bottle");
			bottleSpot = Spot("HotspotBottle_00OnScreen");
			// The collider lets the tests see the bottle hotspot re-enabled after put-away, and
			// left disabled once the bottle is finished.
			bottleSpot.gameObject.AddComponent<BoxCollider>();
			bottleSpot.TurnOn();
		}

		void Play()
		{
			// Step has no parameters for the bottle or the person, so both are set on the returned
			// action before it runs.
			SYSAZAAdriftSceneManager s = Step(M.PlayBottle, bottleSpot);
			s.bottlePerson = BottleGroup.BottlePerson.Friend;
			s.bottle = bottle;
			Run(s);
		}

		[Fact]
		public void LetterIsShownReadPausedAndPutAway()
		{
			Stage(1);
			Play();
			Assert.False(bottleSpot.IsOn());
			Assert.Equal(1, group.currentMessage);
			Assert.True(bottle.paper.activeInHierarchy);
			Assert.True(inspector.isLooking);
			// The pause event is raised before the clock runs, yet the letter still logs at 4 s,
			// the bloom is 0 by 5 s, and by 8 s the exit hotspot is on and tracks the paper.
			Events.instance.Raise(new SYSAZA.Menu.GamePauseEvent());
			Loop.RunSeconds(4f);
			Assert.Contains("Play Letter: Friend index: 0", Logs);
			Loop.RunSeconds(1f);
			Assert.Equal(0f, Mgr.sunShafts.fastBloom.intensity, 4);
			Loop.RunSeconds(3f);
			Assert.Contains("Enable Exit", Logs);
			Assert.True(On("bottleExitHotspot"));
			Assert.Same(bottle.paper.transform, Spot("bottleExitHotspot").GetComponent<PositionAtTarget>().target);
			// Pressing E while the exit is up puts the letter away early. Two frames later the
			// exit, the inspector look and the paper are off, and the bottle is still not marked
			// finished.
			Press(KeyCode.E);
			Events.instance.Raise(new SYSAZA.Menu.GameResumeEvent());
			Loop.Run(2);
			Assert.False(On("bottleExitHotspot") || inspector.isLooking || bottle.paper.activeSelf || bottle.isFinished);
			// Bloom is back to 1 within 2 s. About 1.1 s later the Pole from the IV pole config is
			// on and the bottle collider is enabled again.
			Loop.RunSeconds(2f);
			Assert.Equal(1f, Mgr.sunShafts.fastBloom.intensity, 4);
			Loop.RunSeconds(1.1f);
			Assert.True(On("Pole"));
			Assert.True(bottleSpot.GetComponent<Collider>().enabled);
		}

		[Fact]
		public void LetterPlayedToItsEndFinishesTheBottle()
		{
			Stage(1);
			Play();
			// Letting 5.5 s pass without E plays the letter to its end and marks the bottle
			// finished. After 3.1 s more, the collider stays disabled.
			Loop.RunSeconds(4f + 1.5f);
			Assert.True(bottle.isFinished);
			Loop.RunSeconds(3.1f);
			Assert.False(bottleSpot.GetComponent<Collider>().enabled);
			// hasStarted is cleared so a second PlayBottle is accepted. With the one message used
			// up, the director logs that none are left and the index stays at 1.
			bottle.hasStarted = false;
			Play();
			Assert.Contains("No More Messages for: Friend", Logs);
			Assert.Equal(1, group.currentMessage);
		}

		[Fact]
		public void PerchFollowsHotspotUntilLeft()
		{
			Stage(0);
			Hotspot perch = Spot("Perch");
			Run(Step(M.PerchOnHotspot, perch));
			Assert.Same(perch.transform, inspector.target);
			Assert.True(inspector.isFollowing);
			Run(Step(M.LeavePerch));
			Assert.False(inspector.isFollowing);
		}

		[Fact]
		public void LoaderAddsSceneAndDirectorPlaysArrivalCutscene()
		{
			Make<GameSettings>();
			FastBloom bloom = null;
			AdriftSceneLoader loader = null;
			Loop.RegisterLevel(1, "_Adrift_base_scene", () => bloom = new GameObject("AdriftBase", typeof(Camera), typeof(FastBloom)) { tag = "MainCamera" }.GetComponent<FastBloom>());
			Loop.RegisterLevel(2, "Adrift", () => loader = Make<AdriftSceneLoader>());
			// Loading level 2 creates the loader. One frame later, the level 1 base scene's bloom
			// camera exists.
			Application.LoadLevel(2);
			Loop.Run(1);
			Assert.NotNull(bloom);
			// The bloom is disabled by hand and is expected to be enabled again one frame later.
			bloom.enabled = false;
			Loop.Run(1);
			Assert.True(bloom.enabled);
			Director();
			// Before lastScene is set, the director plays the SorryGuysItsNotGood arrival
			// cutscene. Setting Dehydration switches the choice to that cutscene and logs it.
			Mgr.CheckLoader();
			Assert.Equal(1, Runs(Mgr.cutsceneFromSorryGuysItsNotGood));
			loader.lastScene = AdriftSceneLoader.LastScene.Dehydration;
			Mgr.CheckLoader();
			Assert.Equal(1, Runs(Mgr.cutsceneFromDehydration));
			Assert.Contains("Loading from Dehydration", Logs);
		}
	}
}
