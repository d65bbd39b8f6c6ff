using System.Collections.Generic;
using Steer2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Area09
{
	public class LevelTests : Area09Scene
	{
		[Fact]
		public void J1_FirstSwapSendsThePlatformCameraToTheScreen()
		{
			CameraController2D cc = ArcadeCamera();
			Camera plat = cc.GetComponent<Camera>();
			plat.enabled = false;
			plat.targetTexture = new RenderTexture(256, 256, 0);
			Camera cabinet; GameObject cabinetObj;
			Arcade(cc, out cabinet, out cabinetObj);
			Events.instance.Raise(new CameraEvent(CameraEventType.SwitchToPlatformer));
			Assert.Equal(0, cabinet.cullingMask);
			Assert.Equal(CameraClearFlags.Nothing, cabinet.clearFlags);
			Assert.Equal(-10f, cabinet.depth);
			Assert.False(cabinetObj.activeSelf);
			Assert.True(plat.enabled);
			Assert.Null(plat.targetTexture);
			Loop.RunSeconds(0.2f);
			Assert.Equal(new Vector3(0f, 400f, 260f), cc.offsetPosition);
			cabinet.depth = 3f;
			Events.instance.Raise(new CameraEvent(CameraEvents.SwapCameraRequested));
			Assert.Equal(3f, cabinet.depth);
		}

		[Fact]
		public void CameraFollowsNeverBacksUpAndWallsKeepTheHeroInView()
		{
			CameraController2D cc = ArcadeCamera();
			GameObject hero = new GameObject("Hero");
			cc.SetTarget(hero);
			cc.offsetPosition = new Vector3(0f, 100f, -10f);
			hero.transform.position = new Vector3(500f, 0f, 0f);
			Loop.Run(1);
			Assert.Equal(new Vector3(500f, 100f, -10f), cc.transform.position);
			cc.limitBackwardsMovement = true;
			hero.transform.position = new Vector3(-500f, 0f, 0f);
			Loop.Run(1);
			Assert.Equal(500f, cc.transform.position.x);
			Assert.Equal(cc.viewBounds.min.x, hero.transform.position.x, 2);
			cc.DisableWalls();
			hero.transform.position = new Vector3(-500f, 0f, 0f);
			Loop.Run(1);
			Assert.Equal(-500f, hero.transform.position.x);
			Assert.True(cc.viewBounds.Contains(new Vector3(500f, 100f, 561f)));
			cc.Shake(10f, 0.5f);
			Loop.Run(3);
			Assert.NotEqual(500f, cc.transform.position.x);
			Loop.RunSeconds(0.5f);
			Assert.Equal(500f, cc.transform.position.x);
			Assert.Equal(new Vector2(500f - 640f, 100f - 360f), cc.GetComponent<Camera>().GetMinBounds());
			Assert.Equal(1280f, cc.GetComponent<Camera>().OrthographicBounds().size.x, 1);
		}

		[Fact]
		public void J11_EaglePicksUpTheHeroAndFliesThePath()
		{
			GameObject path = new GameObject("EaglePath");
			Child(path, "P0", 600f, 600f);
			Child(path, "P1", 1200f, 800f);
			GameObject hero = new GameObject("Hero");
			hero.transform.position = new Vector3(300f, 100f, 0f);
			hero.AddComponent<BoxCollider2D>().size = new Vector2(100f, 200f);
			GameObject go = Off("Eagle");
			go.transform.position = new Vector3(0f, 600f, 0f);
			go.AddComponent<SteeringAgent>().MaxVelocity = 400f;
			Eagle eagle = go.AddComponent<Eagle>();
			go.SetActive(true);
			Listen<NarrativeEvent>();
			eagle.PickupHero(hero);
			Loop.RunSeconds(0.5f);
			Assert.Null(hero.transform.parent);
			Loop.RunSeconds(3f);
			Assert.Same(go.transform, hero.transform.parent);
			Assert.Equal(NarrativeEvents.EaglePickedup, Got<NarrativeEvent>()[0].name);
			Assert.Null(go.GetComponent<Arrive>());
			Loop.RunSeconds(6f);
			Assert.False(go.activeSelf);
			Assert.True(Vector2.Distance(go.transform.position, new Vector2(1200f, 800f)) <= 8f);
			eagle.DropHero(hero);
			Assert.Null(hero.transform.parent);
		}

		[Fact]
		public void J12_SteeringVectorsAndClickTarget()
		{
			SteeringAgent agent = Make<SteeringAgent>("Agent");
			agent.MaxVelocity = 2f;
			Seek seek = agent.gameObject.AddComponent<Seek>();
			seek.TargetPoint = new Vector2(10f, 0f);
			Assert.Equal(new Vector2(2f, 0f), seek.GetVelocity());
			Flee flee = agent.gameObject.AddComponent<Flee>();
			flee.FleeRadius = 5f;
			flee.TargetPoint = new Vector2(10f, 0f);
			Assert.Equal(Vector2.zero, flee.GetVelocity());
			flee.TargetPoint = new Vector2(0f, 3f);
			Assert.Equal(new Vector2(0f, -2f), flee.GetVelocity());
			SteeringAgent other = Make<SteeringAgent>("Other");
			other.MaxVelocity = 1f;
			other.transform.position = new Vector3(4f, 0f, 0f);
			other.CurrentVelocity = new Vector2(0f, 1f);
			Pursue pursue = agent.gameObject.AddComponent<Pursue>();
			pursue.TargetAgent = other;
			Assert.Equal(new Vector2(2f, 2f).normalized * 2f, pursue.GetVelocity());
			Steer2D.Evade evade = agent.gameObject.AddComponent<Steer2D.Evade>();
			evade.TargetAgent = other;
			evade.FleeRadius = 3f;
			Assert.Equal(Vector2.zero, evade.GetVelocity());
			evade.FleeRadius = 5f;
			Assert.Equal(-new Vector2(2f, 2f).normalized * 2f, evade.GetVelocity());

			Camera c = Make<Camera>("Main");
			c.tag = "MainCamera";
			c.orthographic = true;
			c.orthographicSize = 360f;
			c.transform.position = new Vector3(0f, 0f, -10f);
			Target t = Make<Target>("Target");
			t.AgentSeek = seek;
			Loop.Run(1);
			Input.SetMousePosition(new Vector3(1280f, 720f, 0f));
			Input.SetMouseButton(0, true);
			Loop.Run(1);
			Assert.Equal(new Vector3(640f, 360f, 0f), t.transform.position);
			Assert.Equal(new Vector2(640f, 360f), seek.TargetPoint);
		}

		Knight GraceScene(out Grace grace, out GameObject potion)
		{
			Floor(0f, 6000f);
			CameraController2D cam = ArcadeCamera();
			Knight k = MakeKnight();
			k.gameObject.layer = 8;
			Level(k, cam);
			potion = Off("Potion");
			potion.layer = 2;
			potion.AddComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
			DroppableItemPickup d = potion.AddComponent<DroppableItemPickup>();
			d.pickupType = Pickups.Potion;
			d.terrainMask = 1;
			d.dropSpeed = 20f;
			GameObject go = Off("Grace");
			grace = go.AddComponent<Grace>();
			grace.graceItems = new[] { new Grace.GraceItem { pickupType = Pickups.Potion, prefab = potion } };
			grace.minSecondsBetweenDrops = 5f;
			grace.armorDropSoundPrefab = Sound("ArmorDrop", 1).gameObject;
			go.SetActive(true);
			Loop.Run(2);
			return k;
		}

		[Fact]
		public void J13_GraceDropsAPotionOnPoisonAndItHeals()
		{
			Grace g; GameObject potion;
			Knight k = GraceScene(out g, out potion);
			Listen<ItemPickupEvent>();
			k.Poison(new GameObject("Plant"));
			Loop.RunSeconds(1.4f);
			Assert.Equal(0, ObjectPool.CountSpawned(potion));
			Loop.RunSeconds(0.2f);
			Assert.Equal(1, ObjectPool.CountSpawned(potion));
			Loop.RunSeconds(1f);
			DroppableItemPickup drop = Object.FindObjectOfType<DroppableItemPickup>();
			Assert.Equal(new Vector3(0f, 10f, 0f), drop.transform.position);
			k.platformShooterController.controller2d.OnTriggerEnter2D(drop.GetComponent<Collider2D>());
			Assert.False(k.isPoisoned);
			Assert.False(drop.gameObject.activeSelf);
			Assert.Equal(Pickups.Potion, Got<ItemPickupEvent>()[0].pickupType);
		}

		[Fact]
		public void J13_HealCancelsAndPitsSwallowDrops()
		{
			Grace g; GameObject potion;
			Knight k = GraceScene(out g, out potion);
			k.Poison(new GameObject("Plant"));
			Loop.RunSeconds(1f);
			k.Heal();
			Loop.RunSeconds(1f);
			Assert.Equal(0, ObjectPool.CountSpawned(potion));
			Box("Pit", new Vector2(3000f, 0f), new Vector2(200f, 100f)).gameObject.AddComponent<DeathTrigger>();
			k.transform.position = new Vector3(3000f, 300f, 0f);
			k.Poison(new GameObject("Plant"));
			Loop.RunSeconds(3f);
			Assert.Equal(0, ObjectPool.CountSpawned(potion));
		}

		[Fact]
		public void J14_HeartsFollowTimsHealthAndBarsShowOnCue()
		{
			CameraController2D cam = ArcadeCamera();
			GameObject hero = new GameObject("Hero");
			Knight tim = MakeKnight("Tim");
			Level(hero.transform, cam, tim.gameObject);
			Loop.Run(1);
			tim.startHitPoints = 6;
			tim.hitPoints = 3;
			Sprite[] states = new Sprite[3];
			for (int i = 0; i < 3; i++) { states[i] = Sprite.Create(null, new Rect(), Vector2.zero); states[i].name = "S" + i; }
			GameObject barGo = Off("TimBar");
			TimHealthBar bar = barGo.AddComponent<TimHealthBar>();
			bar.heartImages = new[] { Make<Image>("H0"), Make<Image>("H1"), Make<Image>("H2") };
			bar.heartStateSprites = states;
			barGo.SetActive(true);
			Events.instance.Raise(new PlayerDamageEvent(tim.gameObject));
			Assert.Equal("S0 S1 S2", string.Join(" ", System.Array.ConvertAll(bar.heartImages, i => i.sprite.name)));
			tim.hitPoints = 5;
			Events.instance.Raise(new PlayerDamageEvent(tim.gameObject));
			Assert.Equal("S0 S0 S1", string.Join(" ", System.Array.ConvertAll(bar.heartImages, i => i.sprite.name)));

			UIHealthBar boss = Make<UIHealthBar>("BossBar");
			HealthBarManager m = Make<HealthBarManager>("Bars");
			m.timHealthBar = bar;
			m.bossHealthBar = boss;
			Loop.Run(1);
			Assert.False(barGo.activeSelf || boss.gameObject.activeSelf);
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.BossBattle, Vector3.zero));
			Assert.True(boss.gameObject.activeSelf && !barGo.activeSelf);
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.SwitchToTim, Vector3.zero));
			Assert.True(barGo.activeSelf);
		}

		[Fact]
		public void J15_ScoreAddsUpOnTheCurrentDisplay()
		{
			ScoreUI cabinet = Make<ScoreUI>("CabinetScore"), full = Make<ScoreUI>("FullScore");
			cabinet.scoreText = Make<Text>("T1");
			ScoreUIManager m = Make<ScoreUIManager>("Score");
			m.inCabinetUI = cabinet;
			m.fullScreenUI = full;
			Loop.Run(1);
			Assert.False(cabinet.gameObject.activeSelf || full.gameObject.activeSelf);
			Events.instance.Raise(new ScoreEvent(100));
			Events.instance.Raise(new ScoreEvent(250));
			Assert.Equal(350, cabinet.score);
			Assert.Equal("350", cabinet.scoreText.text);
			m.ShowScore();
			Assert.True(cabinet.gameObject.activeSelf);
			Events.instance.Raise(new CameraEvent(CameraEventType.SwitchToPlatformer));
			Assert.True(full.gameObject.activeSelf && !cabinet.gameObject.activeSelf);
			Events.instance.Raise(new ScoreEvent(500));
			Assert.Equal(850, full.score);
			Assert.Equal(850, m.GetScore());
		}

		class Hold : AC.Action
		{
			public override float Run()
			{
				if (!isRunning) { isRunning = true; return 1f; }
				isRunning = false;
				return 0f;
			}
		}

		[Fact]
		public void J17_NarrativeCutscenesPlayOneAtATime()
		{
			AC.Cutscene a = Make<AC.Cutscene>("TimCutscene"), b = Make<AC.Cutscene>("EndCutscene");
			a.actions.Add(ScriptableObject.CreateInstance<Hold>());
			b.actions.Add(ScriptableObject.CreateInstance<Hold>());
			GameObject go = Off("Narrative");
			NarrativeCutsceneManager m = go.AddComponent<NarrativeCutsceneManager>();
			m.narrativeScenes = new[]
			{
				new NarrativeCutsceneManager.NarrativeCutscene { eventName = NarrativeEvents.SwitchToTim, cutscene = a },
				new NarrativeCutsceneManager.NarrativeCutscene { eventName = NarrativeEvents.EndLevel, cutscene = b }
			};
			go.SetActive(true);
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.SwitchToTim, Vector3.zero));
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.EndLevel, Vector3.zero));
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.BossBattle, Vector3.zero));
			Assert.True(a.AreActionsRunning());
			Assert.False(b.AreActionsRunning());
			Loop.RunSeconds(1.2f);
			Assert.False(a.AreActionsRunning());
			Assert.True(b.AreActionsRunning());
		}

		[Fact]
		public void J18_BeamOfLightLiftsTimAndEndsTheLevel()
		{
			CameraController2D cam = ArcadeCamera();
			GameObject tim = new GameObject("Tim");
			tim.transform.position = new Vector3(200f, 100f, 0f);
			Level(new GameObject("Hero").transform, cam, tim);
			GameObject beam = new GameObject("Beam");
			GameObject view = Child(beam, "Light");
			view.AddComponent<SpriteRenderer>().sprite = Sprite.Create(null, new Rect(0f, 0f, 100f, 400f), new Vector2(0.5f, 0.5f), 1f);
			beam.AddComponent<BeamOfLight>();
			Loop.Run(1);
			Assert.False(view.activeSelf);
			Listen<NarrativeEvent>();
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.TimTakeUp, Vector3.zero));
			Loop.RunSeconds(0.55f);
			Assert.Equal(new Vector3(200f, 540f, 561f), beam.transform.position);
			Assert.True(view.activeSelf);
			Loop.RunSeconds(2f);
			Assert.Equal(1f, view.transform.localScale.y, 2);
			Loop.RunSeconds(6.1f);
			Assert.Equal(1580f, tim.transform.position.y, 1);
			Assert.Equal(NarrativeEvents.EndLevel, Got<NarrativeEvent>()[1].name);
		}

		[Fact]
		public void J19_PropsDropInAndTacksFollowEachOther()
		{
			ArcadeCamera();
			GameObject castle = new GameObject("Castle");
			castle.transform.position = new Vector3(100f, 50f, 0f);
			castle.AddComponent<SpriteRenderer>().enabled = false;
			castle.AddComponent<RendererSwitch>();
			CastleDrop drop = castle.AddComponent<CastleDrop>();
			drop.Drop();
			Loop.Run(1);
			Assert.True(castle.GetComponent<Renderer>().enabled);
			Assert.True(castle.transform.position.y > 300f);
			Loop.RunSeconds(1.1f);
			Assert.Equal(new Vector3(100f, 50f, 0f), castle.transform.position);

			GameObject tacks = new GameObject("Tacks");
			for (int i = 0; i < 3; i++)
			{
				GameObject t = Child(tacks, "Tack" + i, i * 10f);
				t.AddComponent<SpriteRenderer>();
				t.AddComponent<RendererSwitch>();
				t.AddComponent<TackDrop>();
			}
			DropTacks dt = tacks.AddComponent<DropTacks>();
			Loop.Run(1);
			Assert.All(tacks.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
			dt.Drop();
			Assert.True(tacks.transform.GetChild(2).GetComponent<Renderer>().enabled);
			Assert.False(tacks.transform.GetChild(0).GetComponent<Renderer>().enabled);
			Loop.RunSeconds(0.15f);
			Assert.All(tacks.GetComponentsInChildren<Renderer>(), r => Assert.True(r.enabled));
		}

		[Fact]
		public void J20_GroundDisappearsOnItsEvent()
		{
			GameObject go = Off("Bridge");
			go.AddComponent<DisappearingGround>().eventName = "Fireball4";
			go.SetActive(true);
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.Fireball5, Vector3.zero));
			Assert.True(go.activeSelf);
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.Fireball4, Vector3.zero));
			Assert.False(go.activeSelf);
		}

		[Fact]
		public void J21_KeyboardTutorHighlightsAndPulses()
		{
			GameObject go = Off("KeyboardTutor");
			KeyboardControlsTutor t = go.AddComponent<KeyboardControlsTutor>();
			t.leftArrow = Make<Image>("Left").gameObject;
			t.rightArrow = Make<Image>("Right").gameObject;
			t.upArrow = Make<Image>("Up").gameObject;
			t.downArrow = Make<Image>("Down").gameObject;
			t.spaceBar = Make<Image>("Space").gameObject;
			go.SetActive(true);
			Assert.False(t.rightArrow.activeSelf || t.spaceBar.activeSelf);
			t.TeachMove();
			Assert.True(t.leftArrow.activeSelf && t.rightArrow.activeSelf);
			Assert.Equal(0.2f, t.leftArrow.GetComponent<Image>().color.a, 3);
			Loop.RunSeconds(0.5f);
			float a = t.rightArrow.GetComponent<Image>().color.a;
			Assert.InRange(a, 0.21f, 0.99f);
			t.TeachAttack();
			Assert.True(t.spaceBar.activeSelf);
			t.HideControls(ControlPrompt.Attack);
			Assert.False(t.spaceBar.activeSelf || t.rightArrow.activeSelf);
		}

		[Fact]
		public void J21_TouchTutorAnimatesTheStickAndDesktopHidesTouchControls()
		{
			GameObject go = Off("TouchTutor");
			TouchControlsTutor t = go.AddComponent<TouchControlsTutor>();
			t.stickCenter = Make<Image>("Center").gameObject;
			t.stickRight = Make<Image>("Right").gameObject;
			t.stickDown = Make<Image>("Down").gameObject;
			t.jumpButton = Make<Image>("Jump").gameObject;
			t.attackButton = Make<Image>("Attack").gameObject;
			go.SetActive(true);
			t.TeachMove();
			Assert.True(t.stickCenter.activeSelf && !t.stickRight.activeSelf);
			Loop.RunSeconds(0.55f);
			Assert.True(t.stickRight.activeSelf && !t.stickCenter.activeSelf);
			Loop.RunSeconds(0.5f);
			Assert.True(t.stickCenter.activeSelf && !t.stickRight.activeSelf);
			t.HideControls(ControlPrompt.Move);
			Loop.RunSeconds(1f);
			Assert.False(t.stickCenter.activeSelf || t.stickRight.activeSelf);

			Make<SYSAZA.Menu.GameSettings>("GameSettings");
			PlatformerTouchControls touch = Make<PlatformerTouchControls>("TouchControls");
			Loop.Run(1);
			Assert.False(touch.gameObject.activeSelf);
		}

		class Gun : ProjectileWeaponController
		{
			public void Shoot() { Fire(); }
		}

		[Fact]
		public void J23_AmmoCountsDownAndFiringCoolsDown()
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
			g.Shoot();
			g.Shoot();
			Loop.RunSeconds(0.35f);
			g.Shoot();
			Loop.RunSeconds(0.35f);
			Assert.Equal(new[] { "ammo1", "fireTrue", "fireFalse", "ammo0", "empty", "fireTrue", "fireFalse" }, log);
			g.AddAmmo(3);
			g.RemoveAmmo(1);
			Assert.Equal(2, g.ammoCount);
			g.unlimitedAmmo = true;
			g.Shoot();
			Assert.Equal(2, g.ammoCount);
		}

		[Fact]
		public void J24_J25_FootstepSurfaceAndLocationFlag()
		{
			JalmeraFootstepsSoundSwitcher s = Make<JalmeraFootstepsSoundSwitcher>("Jalmera");
			s.footstepSounds = Sound("Steps", 4);
			GameObject grass = new GameObject("Meadow") { tag = "Grass" };
			s.Collide(grass.AddComponent<BoxCollider2D>());
			Assert.Equal(JalmeraFootstepsSoundSwitcher.Surface.GRASS, s.currentSurface);
			Assert.Equal("Steps2", s.footstepSounds.source.clip.name);

			Location loc = Make<Location>("Cave");
			GameObject human = new GameObject("Jalmera") { tag = "Human" };
			BoxCollider body = human.AddComponent<BoxCollider>();
			loc.SendMessage("OnTriggerEnter", body);
			Assert.True(loc.isAtLocation);
			loc.SendMessage("OnTriggerExit", body);
			Assert.False(loc.isAtLocation);
		}

		[Fact]
		public void J26_TweenDemosMove()
		{
			Transform a = new GameObject("A").transform, b = new GameObject("B").transform, c = new GameObject("C").transform, d = new GameObject("D").transform;
			Basics basics = Make<Basics>("Basics");
			basics.cubeA = a;
			basics.cubeB = b;
			PathsExample paths = Make<PathsExample>("Paths");
			paths.target = c;
			Sequences seq = Make<Sequences>("Seq");
			seq.target = d;
			Loop.RunSeconds(1.01f);
			Assert.True(Vector3.Distance(new Vector3(-2f, 2f, 0f), a.position) < 0.05f);
			Assert.True(Vector3.Distance(new Vector3(-2f, 2f, 0f), b.position) < 0.05f);
			Assert.True(Vector3.Distance(Vector3.zero, c.position) > 1f);
			Assert.Equal(2f, d.position.y, 1);
			Loop.RunSeconds(1f);
			Assert.True(a.position.magnitude < 0.05f);
			Assert.Equal(0.2f, d.localScale.y, 1);
			Assert.Equal(4f, d.position.x, 1);
		}
	}
}
