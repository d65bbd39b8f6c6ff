/*
 * Drives the arcade platformer's components through small scenes. Each fact builds a few objects,
 * sends events through Say, advances simulated time with Loop, and asserts on positions, active
 * flags, sprite names and captured events. Img and Sprites shape UI inputs and outputs. GraceScene
 * stages the poisoned-knight drop scenario that two facts share. The nested Hold and Gun classes
 * give the facts a controllable cutscene action and a gun they can fire on demand.
 */
using System.Collections.Generic;
using Steer2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.ArcadePlatformer
{
	public class LevelTests : ArcadeScene
	{
		/// <summary>
		/// Returns the GameObject rather than the Image because the tutor fields being filled are
		/// GameObject-typed; the facts reach the Image again through GetComponent.
		/// </summary>
		static GameObject Img(string name) { return Make<Image>(name).gameObject; }

		/// <summary>
		/// Flattens a bar's heart sprite names into one space-separated string, such as "S0 S0 S1",
		/// so the state of a whole bar is compared in a single assertion.
		/// </summary>
		static string Sprites(UIHealthBar bar) { return string.Join(" ", System.Array.ConvertAll(bar.heartImages, i => i.sprite.name)); }

		[Fact]
		public void FirstSwapSendsThePlatformCameraToTheScreen()
		{
			CameraController2D cc = ArcadeCamera();
			// The platform camera starts disabled and rendering into a 256×256 texture, so the
			// assertions after the swap show that the swap enables it and returns it to the screen
			// by clearing targetTexture.
			Camera plat = cc.GetComponent<Camera>();
			plat.enabled = false;
			plat.targetTexture = new RenderTexture(256, 256, 0);
			ArcadeCameraManager m = Arcade(cc);
			// The first SwitchToPlatformer event makes the cabinet camera draw nothing (empty
			// culling mask, no clearing, depth -10) and hides the first cabinet object.
			Say(new CameraEvent(CameraEventType.SwitchToPlatformer));
			Assert.True(m.cabinetCamera.cullingMask == 0 && m.cabinetCamera.clearFlags == CameraClearFlags.Nothing && m.cabinetCamera.depth == -10f);
			Assert.True(!m.cabinetObjects[0].activeSelf && plat.enabled && plat.targetTexture == null);
			// After 0.2 s the controller's offset has moved to (0, 400, 260).
			Loop.RunSeconds(0.2f);
			Assert.Equal(new Vector3(0f, 400f, 260f), cc.offsetPosition);
			// Depth is set to 3 by hand so the next assertion can show that a later
			// SwapCameraRequested event does not put the cabinet camera back to -10.
			m.cabinetCamera.depth = 3f;
			Say(new CameraEvent(CameraEvents.SwapCameraRequested));
			Assert.Equal(3f, m.cabinetCamera.depth);
		}

		[Fact]
		public void CameraFollowsNeverBacksUpWallsAndShakes()
		{
			CameraController2D cc = ArcadeCamera();
			GameObject hero = new GameObject("Hero");
			cc.SetTarget(hero);
			// With offset (0, 100, -10) and the hero at x 500, one frame puts the camera at hero
			// plus offset: (500, 100, -10).
			cc.offsetPosition = new Vector3(0f, 100f, -10f);
			hero.transform.position = new Vector3(500f, 0f, 0f);
			Loop.Run(1);
			Assert.Equal(new Vector3(500f, 100f, -10f), cc.transform.position);
			// With backward movement limited, moving the hero to x -500 leaves the camera at 500,
			// and the hero is pushed back to the view's left edge, viewBounds.min.x.
			cc.limitBackwardsMovement = true;
			hero.transform.position = new Vector3(-500f, 0f, 0f);
			Loop.Run(1);
			Assert.True(cc.transform.position.x == 500f && hero.transform.position.x == cc.viewBounds.min.x);
			// Once walls are off, the hero keeps x -500. The shake displaces the camera for the
			// next three frames, and after its 0.5 s duration the camera is back at x 500.
			cc.DisableWalls();
			hero.transform.position = new Vector3(-500f, 0f, 0f);
			cc.Shake(10f, 0.5f);
			Loop.Run(3);
			Assert.True(hero.transform.position.x == -500f && cc.transform.position.x != 500f);
			Loop.RunSeconds(0.5f);
			Assert.Equal(500f, cc.transform.position.x);
			Assert.Equal(new Vector2(-140f, -260f), cc.GetComponent<Camera>().GetMinBounds());
		}

		[Fact]
		public void EaglePicksUpTheHeroAndFliesThePath()
		{
			// The last waypoint, (1200, 800), is where the eagle must finish.
			GameObject path = new GameObject("EaglePath");
			Child(path, "P0", 600f, 600f);
			Child(path, "P1", 1200f, 800f);
			GameObject hero = Box("Hero", 300f, 100f, 100f, 200f).gameObject;
			// The eagle gets a steering agent capped at 400 before it is activated.
			GameObject go = Off("Eagle");
			go.transform.position = new Vector3(0f, 600f, 0f);
			go.AddComponent<SteeringAgent>().MaxVelocity = 400f;
			Eagle eagle = go.AddComponent<Eagle>();
			go.SetActive(true);
			// Listening starts before the pickup so the EaglePickedup event is captured.
			Listen<NarrativeEvent>();
			eagle.PickupHero(hero);
			// At 0.5 s the hero is still free. By 3.5 s it is a child of the eagle, and
			// EaglePickedup is the first narrative event received.
			Loop.RunSeconds(0.5f);
			Assert.Null(hero.transform.parent);
			Loop.RunSeconds(3f);
			Assert.Same(go.transform, hero.transform.parent);
			Assert.Equal(NarrativeEvents.EaglePickedup, Got<NarrativeEvent>()[0].name);
			// By 9.5 s the eagle has flown the path, deactivated itself and stopped within 8 units
			// of the last waypoint. DropHero then unparents the hero at once, without a frame
			// passing.
			Loop.RunSeconds(6f);
			Assert.False(go.activeSelf);
			Assert.True(Vector2.Distance(go.transform.position, new Vector2(1200f, 800f)) <= 8f);
			eagle.DropHero(hero);
			Assert.Null(hero.transform.parent);
		}

		[Fact]
		public void SteeringVectorsAndClickTarget()
		{
			SteeringAgent agent = Make<SteeringAgent>("Agent");
			agent.MaxVelocity = 2f;
			Seek seek = agent.gameObject.AddComponent<Seek>();
			// Seek toward (10, 0) with MaxVelocity 2 gives full speed straight at the point: (2,
			// 0).
			seek.TargetPoint = new Vector2(10f, 0f);
			Assert.Equal(new Vector2(2f, 0f), seek.GetVelocity());
			Flee flee = agent.gameObject.AddComponent<Flee>();
			// A target 10 away lies outside the 5-unit flee radius, so Flee gives zero. A target
			// at (0, 3) is inside, so the agent moves straight away from it at full speed: (0,
			// -2).
			flee.FleeRadius = 5f;
			flee.TargetPoint = new Vector2(10f, 0f);
			Assert.Equal(Vector2.zero, flee.GetVelocity());
			flee.TargetPoint = new Vector2(0f, 3f);
			Assert.Equal(new Vector2(0f, -2f), flee.GetVelocity());
			// The other agent sits at (4, 0) moving at (0, 1). The expected Pursue result is full
			// speed along the 45-degree diagonal rather than straight along +x, so the aim leads
			// the target's motion.
			SteeringAgent other = Make<SteeringAgent>("Other");
			other.transform.position = new Vector3(4f, 0f, 0f);
			other.CurrentVelocity = new Vector2(0f, 1f);
			agent.gameObject.AddComponent<Pursue>().TargetAgent = other;
			Assert.Equal(new Vector2(2f, 2f).normalized * 2f, agent.GetComponent<Pursue>().GetVelocity());
			// With an orthographic half-height of 360 and the camera at the origin, a click at
			// screen (1280, 720) must move both the Target object and the seek point to world
			// (640, 360).
			Camera c = Make<Camera>("Main");
			c.tag = "MainCamera";
			c.orthographic = true;
			c.orthographicSize = 360f;
			c.transform.position = new Vector3(0f, 0f, -10f);
			Make<Target>("Target").AgentSeek = seek;
			Loop.Run(1);
			Input.SetMousePosition(new Vector3(1280f, 720f, 0f));
			Input.SetMouseButton(0, true);
			Loop.Run(1);
			Assert.Equal(new Vector3(640f, 360f, 0f), GameObject.Find("Target").transform.position);
			Assert.Equal(new Vector2(640f, 360f), seek.TargetPoint);
		}

		/// <summary>
		/// Builds a floor, a knight with a level and camera, an inactive potion used as Grace's
		/// prefab (drop speed 20), and a Grace that pairs Potion with that prefab, with
		/// minSecondsBetweenDrops set to 5. Two frames run before it returns. The potion is handed
		/// back through out so callers can count its pooled spawns.
		/// </summary>
		Knight GraceScene(out GameObject potion)
		{
			Floor();
			Knight k = MakeKnight();
			k.gameObject.layer = 8;
			Level(k, ArcadeCamera());
			potion = Off("Potion");
			potion.layer = 2;
			potion.AddComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
			DroppableItemPickup d = potion.AddComponent<DroppableItemPickup>();
			d.pickupType = Pickups.Potion;
			d.terrainMask = 1;
			d.dropSpeed = 20f;
			GameObject go = Off("Grace");
			Grace grace = go.AddComponent<Grace>();
			grace.graceItems = new[] { new Grace.GraceItem { pickupType = Pickups.Potion, prefab = potion } };
			grace.minSecondsBetweenDrops = 5f;
			grace.armorDropSoundPrefab = Sound("ArmorDrop", 1).gameObject;
			go.SetActive(true);
			Loop.Run(2);
			return k;
		}

		[Fact]
		public void GraceDropsAPotionOnPoisonAndItHeals()
		{
			GameObject potion;
			Knight k = GraceScene(out potion);
			Listen<ItemPickupEvent>();
			// Poisoning starts the drop: nothing has spawned at 1.4 s, and exactly one potion
			// exists by 1.6 s.
			k.Poison(new GameObject("Plant"));
			Loop.RunSeconds(1.4f);
			Assert.Equal(0, ObjectPool.CountSpawned(potion));
			Loop.RunSeconds(0.2f);
			Assert.Equal(1, ObjectPool.CountSpawned(potion));
			// A second later the pickup has fallen to (0, 10, 0).
			Loop.RunSeconds(1f);
			DroppableItemPickup drop = Object.FindObjectOfType<DroppableItemPickup>();
			Assert.Equal(new Vector3(0f, 10f, 0f), drop.transform.position);
			// Calling the controller's trigger handler directly delivers the contact without
			// physics. It cures the poison, deactivates the pickup and raises an ItemPickupEvent
			// of type Potion.
			k.platformShooterController.controller2d.OnTriggerEnter2D(drop.GetComponent<Collider2D>());
			Assert.False(k.isPoisoned || drop.gameObject.activeSelf);
			Assert.Equal(Pickups.Potion, Got<ItemPickupEvent>()[0].pickupType);
		}

		[Fact]
		public void HealCancelsAndPitsSwallowDrops()
		{
			GameObject potion;
			Knight k = GraceScene(out potion);
			k.Poison(new GameObject("Plant"));
			Loop.RunSeconds(1f);
			// Healing 1 s after poisoning comes before the drop, which fires between 1.4 and 1.6
			// s, so nothing spawns.
			k.Heal();
			Loop.RunSeconds(1f);
			Assert.Equal(0, ObjectPool.CountSpawned(potion));
			// A pit with a DeathTrigger spans x 3000 under the knight, who is placed at (3000,
			// 300). Poisoned there, the knight produces no potion within 3 s.
			Box("Pit", 3000f, 0f, 200f, 100f).gameObject.AddComponent<DeathTrigger>();
			k.transform.position = new Vector3(3000f, 300f, 0f);
			k.Poison(k.gameObject);
			Loop.RunSeconds(3f);
			Assert.Equal(0, ObjectPool.CountSpawned(potion));
		}

		[Fact]
		public void HeartsFollowTimsHealthAndBarsShowOnCue()
		{
			Knight tim = MakeKnight("Tim");
			Level(tim, ArcadeCamera(), tim.gameObject);
			Loop.Run(1);
			// With 6 starting points, the three hearts cover two points each. At 3 points the bar
			// reads S0 S1 S2, and at 5 it reads S0 S0 S1, so S0 marks a heart with both points, S1
			// one and S2 none.
			tim.startHitPoints = 6;
			tim.hitPoints = 3;
			GameObject barGo = Off("TimBar");
			TimHealthBar bar = barGo.AddComponent<TimHealthBar>();
			bar.heartImages = new[] { Make<Image>("H0"), Make<Image>("H1"), Make<Image>("H2") };
			bar.heartStateSprites = new Sprite[3];
			for (int i = 0; i < 3; i++) (bar.heartStateSprites[i] = Sprite.Create(null, new Rect(), Vector2.zero)).name = "S" + i;
			barGo.SetActive(true);
			// The bar is read after a PlayerDamageEvent naming the knight's GameObject.
			Say(new PlayerDamageEvent(tim.gameObject));
			Assert.Equal("S0 S1 S2", Sprites(bar));
			tim.hitPoints = 5;
			Say(new PlayerDamageEvent(tim.gameObject));
			Assert.Equal("S0 S0 S1", Sprites(bar));
			// A frame after the manager starts, both bars are hidden. BossBattle shows only the
			// boss bar, and SwitchToTim brings the knight's bar back.
			HealthBarManager m = Make<HealthBarManager>("Bars");
			m.timHealthBar = bar;
			m.bossHealthBar = Make<UIHealthBar>("BossBar");
			Loop.Run(1);
			Assert.False(barGo.activeSelf || m.bossHealthBar.gameObject.activeSelf);
			Say(NarrativeEvents.BossBattle);
			Assert.True(m.bossHealthBar.gameObject.activeSelf && !barGo.activeSelf);
			Say(NarrativeEvents.SwitchToTim);
			Assert.True(barGo.activeSelf);
		}

		[Fact]
		public void ScoreAddsUpOnTheCurrentDisplay()
		{
			// Only the cabinet display gets a Text; the full-screen display is checked through its
			// score field. Both start hidden after a frame.
			ScoreUI cabinet = Make<ScoreUI>("CabinetScore"), full = Make<ScoreUI>("FullScore");
			cabinet.scoreText = Make<Text>("T1");
			ScoreUIManager m = Make<ScoreUIManager>("Score");
			m.inCabinetUI = cabinet;
			m.fullScreenUI = full;
			Loop.Run(1);
			Assert.False(cabinet.gameObject.activeSelf || full.gameObject.activeSelf);
			// Scores accumulate on the cabinet display: 100 + 250 shows "350".
			Say(new ScoreEvent(100));
			Say(new ScoreEvent(250));
			Assert.Equal("350", cabinet.scoreText.text);
			m.ShowScore();
			Assert.True(cabinet.gameObject.activeSelf);
			// The platformer switch swaps to the full-screen display, which carries the running
			// total: 350 + 500 = 850.
			Say(new CameraEvent(CameraEventType.SwitchToPlatformer));
			Assert.True(full.gameObject.activeSelf && !cabinet.gameObject.activeSelf);
			Say(new ScoreEvent(500));
			Assert.Equal(850, full.score);
		}

		class Hold : AC.Action
		{
			/// <summary>
			/// Toggles isRunning on each call: the first call starts the action and returns 1, the
			/// next stops it and returns 0. In the fact below this keeps each cutscene running for
			/// about a second.
			/// </summary>
			public override float Run() { isRunning = !isRunning; return isRunning ? 1f : 0f; }
		}

		[Fact]
		public void NarrativeCutscenesPlayOneAtATime()
		{
			AC.Cutscene a = Make<AC.Cutscene>("TimCutscene"), b = Make<AC.Cutscene>("EndCutscene");
			a.actions.Add(ScriptableObject.CreateInstance<Hold>());
			b.actions.Add(ScriptableObject.CreateInstance<Hold>());
			GameObject go = Off("Narrative");
			go.AddComponent<NarrativeCutsceneManager>().narrativeScenes = new[]
			{
				new NarrativeCutsceneManager.NarrativeCutscene { eventName = NarrativeEvents.SwitchToTim, cutscene = a },
				new NarrativeCutsceneManager.NarrativeCutscene { eventName = NarrativeEvents.EndLevel, cutscene = b }
			};
			go.SetActive(true);
			// Three events arrive together. Only the first cutscene starts, EndLevel's waits until
			// the first finishes, and BossBattle has no entry. After 1.2 s the first has ended and
			// the second is running.
			Say(NarrativeEvents.SwitchToTim);
			Say(NarrativeEvents.EndLevel);
			Say(NarrativeEvents.BossBattle);
			Assert.True(a.AreActionsRunning() && !b.AreActionsRunning());
			Loop.RunSeconds(1.2f);
			Assert.True(!a.AreActionsRunning() && b.AreActionsRunning());
		}

		[Fact]
		public void BeamOfLightLiftsTimAndEndsTheLevel()
		{
			GameObject tim = new GameObject("Tim");
			tim.transform.position = new Vector3(200f, 100f, 0f);
			Level(tim.transform, ArcadeCamera(), tim);
			// The beam's visual child carries a 100×400 sprite at one pixel per unit and is hidden
			// a frame after the beam is added.
			GameObject beam = new GameObject("Beam"), view = Child(beam, "Light");
			view.AddComponent<SpriteRenderer>().sprite = Sprite.Create(null, new Rect(0f, 0f, 100f, 400f), new Vector2(0.5f, 0.5f), 1f);
			beam.AddComponent<BeamOfLight>();
			Loop.Run(1);
			Assert.False(view.activeSelf);
			Listen<NarrativeEvent>();
			// 0.55 s after TimTakeUp the beam sits at (200, 540, 561), its x taken from the
			// player. Its light is just appearing (scale y under 0.1) and reaches full height by
			// about 2.55 s.
			Say(NarrativeEvents.TimTakeUp);
			Loop.RunSeconds(0.55f);
			Assert.Equal(new Vector3(200f, 540f, 561f), beam.transform.position);
			Assert.True(view.activeSelf && view.transform.localScale.y < 0.1f);
			Loop.RunSeconds(2f);
			Assert.Equal(1f, view.transform.localScale.y, 2);
			// After a further 6.1 s the player has been lifted to y 1580, and EndLevel is the
			// second narrative event received.
			Loop.RunSeconds(6.1f);
			Assert.Equal(1580f, tim.transform.position.y, 1);
			Assert.Equal(NarrativeEvents.EndLevel, Got<NarrativeEvent>()[1].name);
		}

		[Fact]
		public void PropsDropInAndTacksFollowEachOther()
		{
			ArcadeCamera();
			GameObject castle = new GameObject("Castle");
			castle.transform.position = new Vector3(100f, 50f, 0f);
			castle.AddComponent<SpriteRenderer>().enabled = false;
			castle.AddComponent<RendererSwitch>();
			// The castle's renderer starts off. Drop turns it on and lifts the castle above y 300,
			// and within 1.1 s the castle lands back at its placed position, (100, 50, 0).
			castle.AddComponent<CastleDrop>().Drop();
			Loop.Run(1);
			Assert.True(castle.GetComponent<Renderer>().enabled && castle.transform.position.y > 300f);
			Loop.RunSeconds(1.1f);
			Assert.Equal(new Vector3(100f, 50f, 0f), castle.transform.position);
			GameObject tacks = new GameObject("Tacks");
			for (int i = 0; i < 3; i++)
			{
				// Three tack children are offset by i * 10.
				GameObject t = Child(tacks, "Tack" + i, i * 10f);
				t.AddComponent<SpriteRenderer>();
				t.AddComponent<RendererSwitch>();
				t.AddComponent<TackDrop>();
			}
			DropTacks dt = tacks.AddComponent<DropTacks>();
			// A frame after DropTacks is added, every tack renderer is off. Drop shows the last
			// child at once but not the first, and all are shown by 0.15 s, so the tacks appear
			// one after another from the end.
			Loop.Run(1);
			Assert.All(tacks.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
			dt.Drop();
			Assert.True(tacks.transform.GetChild(2).GetComponent<Renderer>().enabled && !tacks.transform.GetChild(0).GetComponent<Renderer>().enabled);
			Loop.RunSeconds(0.15f);
			Assert.All(tacks.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
		}

		[Fact]
		public void GroundDisappearsOnItsEvent()
		{
			GameObject go = Off("Bridge");
			go.AddComponent<DisappearingGround>().eventName = "Fireball4";
			go.SetActive(true);
			// Only the event whose name matches eventName deactivates the ground; Fireball5 leaves
			// it in place.
			Say(NarrativeEvents.Fireball5);
			Assert.True(go.activeSelf);
			Say(NarrativeEvents.Fireball4);
			Assert.False(go.activeSelf);
		}

		[Fact]
		public void KeyboardTutorHighlightsAndPulses()
		{
			GameObject go = Off("KeyboardTutor");
			KeyboardControlsTutor t = go.AddComponent<KeyboardControlsTutor>();
			t.leftArrow = Img("Left");
			t.rightArrow = Img("Right");
			t.upArrow = Img("Up");
			t.downArrow = Img("Down");
			t.spaceBar = Img("Space");
			go.SetActive(true);
			// On enable the tutor hides its prompts. TeachMove shows the left arrow at alpha 0.2,
			// and half a second later the right arrow's alpha lies strictly between its ends, so
			// it pulses.
			Assert.False(t.rightArrow.activeSelf || t.spaceBar.activeSelf);
			t.TeachMove();
			Assert.True(t.leftArrow.activeSelf && t.leftArrow.GetComponent<Image>().color.a == 0.2f);
			Loop.RunSeconds(0.5f);
			Assert.InRange(t.rightArrow.GetComponent<Image>().color.a, 0.21f, 0.99f);
			t.TeachAttack();
			Assert.True(t.spaceBar.activeSelf);
			// Hiding the attack prompt also hides the move arrows.
			t.HideControls(ControlPrompt.Attack);
			Assert.False(t.spaceBar.activeSelf || t.rightArrow.activeSelf);
		}

		[Fact]
		public void TouchTutorAnimatesTheStickAndDesktopHidesTouchControls()
		{
			GameObject go = Off("TouchTutor");
			TouchControlsTutor t = go.AddComponent<TouchControlsTutor>();
			t.stickCenter = Img("Center");
			t.stickRight = Img("Right");
			t.stickDown = Img("Down");
			t.jumpButton = Img("Jump");
			t.attackButton = Img("Attack");
			go.SetActive(true);
			// TeachMove flips the stick between centre and right: right at 0.55 s, centre again by
			// 1.05 s.
			t.TeachMove();
			Assert.True(t.stickCenter.activeSelf && !t.stickRight.activeSelf);
			Loop.RunSeconds(0.55f);
			Assert.True(t.stickRight.activeSelf && !t.stickCenter.activeSelf);
			Loop.RunSeconds(0.5f);
			Assert.True(t.stickCenter.activeSelf && !t.stickRight.activeSelf);
			// With game settings present, the touch controls deactivate themselves within one
			// frame in this desktop run.
			Make<SYSAZA.Menu.GameSettings>("GameSettings");
			PlatformerTouchControls touch = Make<PlatformerTouchControls>("TouchControls");
			Loop.Run(1);
			Assert.False(touch.gameObject.activeSelf);
		}

		class Gun : ProjectileWeaponController
		{
			/// <summary>
			/// Makes Fire callable from the fact.
			/// </summary>
			public void Shoot() { Fire(); }
		}

		[Fact]
		public void AmmoCountsDownAndFiringCoolsDown()
		{
			GameObject go = Off("Gun");
			Gun g = go.AddComponent<Gun>();
			g.startAmmoCount = 2;
			g.fireRate = 0.3f;
			go.SetActive(true);
			List<string> log = new List<string>();
			g.OnAmmoEvent += n => log.Add("ammo" + n);
			g.OnAmmoEmptyEvent += () => log.Add("empty");
			g.OnFireEvent += f => log.Add("fire" + f);
			// The first shot spends a round (ammo1) and starts firing. The second shot in the same
			// frame is dropped under the 0.3 s fire rate. Firing ends after 0.35 s. The third shot
			// empties the gun, raising ammo0 and then empty, before its own fireTrue.
			g.Shoot();
			g.Shoot();
			Loop.RunSeconds(0.35f);
			g.Shoot();
			Loop.RunSeconds(0.35f);
			Assert.Equal(new[] { "ammo1", "fireTrue", "fireFalse", "ammo0", "empty", "fireTrue", "fireFalse" }, log);
			// 0 + 3 - 1 leaves 2 rounds, and with unlimitedAmmo a shot keeps the count at 2.
			g.AddAmmo(3);
			g.RemoveAmmo(1);
			g.unlimitedAmmo = true;
			g.Shoot();
			Assert.Equal(2, g.ammoCount);
			// A gun without startAmmoCount set is not firing 0.35 s after a shot.
			Gun bare = new GameObject("Bare").AddComponent<Gun>();
			bare.Shoot();
			Loop.RunSeconds(0.35f);
			Assert.False(bare.isFiring);
		}

		[Fact]
		public void FootstepSurfaceAndLocationFlag()
		{
			JalmeraFootstepsSoundSwitcher s = Make<JalmeraFootstepsSoundSwitcher>("Jalmera");
			s.footstepSounds = Sound("Steps", 4);
			// Colliding with a Grass-tagged collider switches the surface to GRASS and loads the
			// clip named Steps2 from the four-clip sound.
			s.Collide(new GameObject("Meadow") { tag = "Grass" }.AddComponent<BoxCollider2D>());
			Assert.Equal(JalmeraFootstepsSoundSwitcher.Surface.GRASS, s.currentSurface);
			Assert.Equal("Steps2", s.footstepSounds.source.clip.name);
			Location loc = Make<Location>("Cave");
			BoxCollider body = new GameObject("Jalmera") { tag = "Human" }.AddComponent<BoxCollider>();
			// The trigger messages are sent by name. A Human-tagged collider entering sets
			// isAtLocation, and leaving clears it.
			loc.SendMessage("OnTriggerEnter", body);
			Assert.True(loc.isAtLocation);
			loc.SendMessage("OnTriggerExit", body);
			Assert.False(loc.isAtLocation);
		}

		[Fact]
		public void TweenDemosMove()
		{
			Transform a = new GameObject("A").transform, b = new GameObject("B").transform, c = new GameObject("C").transform, d = new GameObject("D").transform;
			Basics basics = Make<Basics>("Basics");
			basics.cubeA = a;
			basics.cubeB = b;
			Make<PathsExample>("Paths").target = c;
			Make<Sequences>("Seq").target = d;
			// Just after 1 s, cubes A and B are both within 0.05 of (-2, 2, 0), the path target
			// has left the origin and the sequence target is at y 2. A second later A is back near
			// the origin, and the sequence target has scale y 0.2 at x 4.
			Loop.RunSeconds(1.01f);
			Assert.True(Vector3.Distance(new Vector3(-2f, 2f, 0f), a.position) < 0.05f && Vector3.Distance(new Vector3(-2f, 2f, 0f), b.position) < 0.05f);
			Assert.True(c.position.magnitude > 1f);
			Assert.Equal(2f, d.position.y, 1);
			Loop.RunSeconds(1f);
			Assert.True(a.position.magnitude < 0.1f);
			Assert.Equal(0.2f, d.localScale.y, 1);
			Assert.Equal(4f, d.position.x, 1);
		}
	}
}
