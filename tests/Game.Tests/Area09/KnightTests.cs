using UnityEngine;
using Xunit;

namespace Game.Tests.Area09
{
	public class KnightTests : Area09Scene
	{
		CameraController2D cam;

		Knight Ready()
		{
			Floor(0f, 6000f);
			cam = ArcadeCamera();
			Camera c; GameObject o;
			Arcade(cam, out c, out o);
			Knight k = MakeKnight();
			k.cameraController = cam;
			k.EnableControl();
			Loop.Run(10);
			return k;
		}

		[Fact]
		public void J2_RunsJumpsCrouchesAndThrowsTheLance()
		{
			Knight k = Ready();
			Assert.True(k.isGrounded);
			float x0 = k.transform.position.x;
			Input.SetKey(KeyCode.D, true);
			Loop.Run(30);
			Input.SetKey(KeyCode.D, false);
			Assert.InRange(k.transform.position.x - x0, 180f * 25 / 60f, 180f * 30 / 60f + 1f);
			Press(KeyCode.W);
			Loop.Run(5);
			Assert.False(k.isGrounded);
			Assert.True(k.transform.position.y > 110f);
			Loop.Run(60);
			Assert.True(k.isGrounded);
			Input.SetKey(KeyCode.S, true);
			Loop.Run(2);
			Assert.True(k.isCrouching);
			Assert.Equal(153f, k.GetComponent<BoxCollider2D>().size.y);
			Input.SetKey(KeyCode.S, false);
			Loop.Run(2);
			Assert.False(k.isCrouching);

			Projectile lance = Lance();
			k.lancePrefab = lance;
			k.PutArmorOn();
			Press(KeyCode.Space);
			Assert.True(k.platformShooterController.isShooting);
			Assert.Equal(0, ObjectPool.CountSpawned(lance.gameObject));
			k.GetComponentInChildren<AttackListener>().AttackThrow();
			Assert.Equal(1, ObjectPool.CountSpawned(lance.gameObject));
			Loop.RunSeconds(0.65f);
			Assert.False(k.platformShooterController.isShooting);
			Assert.Empty(Errors);
		}

		[Fact]
		public void J2_HeldJumpJumpsOnceAndAirAttackThrowsAtOnce()
		{
			Knight k = Ready();
			Projectile lance = Lance();
			k.lancePrefab = lance;
			k.PutArmorOn();
			Input.SetKey(KeyCode.W, true);
			Loop.Run(70);
			Assert.True(k.isGrounded);
			Loop.Run(10);
			Assert.True(k.isGrounded);
			Input.SetKey(KeyCode.W, false);
			Loop.Run(1);
			Press(KeyCode.W);
			Loop.Run(3);
			Press(KeyCode.Space);
			Assert.Equal(1, ObjectPool.CountSpawned(lance.gameObject));
		}

		[Fact]
		public void J2_PickupAndMovingPlatformAndPause()
		{
			Knight k = Ready();
			GameObject potion = new GameObject("Potion");
			potion.AddComponent<ItemPickup>().pickupType = Pickups.Armor;
			k.platformShooterController.controller2d.OnTriggerEnter2D(potion.AddComponent<BoxCollider2D>());
			Assert.Equal(ArmorStatus.On, k.armor);
			Assert.False(potion.activeSelf);

			BoxCollider2D plat = Box("Platform", new Vector2(5000f, -10f), new Vector2(400f, 20f));
			k.transform.position = new Vector3(5000f, 100f, 0f);
			Loop.Run(2);
			MovingPlatformController mp = plat.gameObject.AddComponent<MovingPlatformController>();
			mp.travel = new Vector3(200f, 0f, 0f);
			k.platformShooterController.controller2d.OnTriggerEnter2D(plat);
			float x0 = k.transform.position.x;
			Loop.RunSeconds(1f);
			Assert.InRange(k.transform.position.x - x0, 40f, 110f);

			Events.instance.Raise(new SYSAZA.Menu.GamePauseEvent());
			Vector3 p = k.transform.position;
			Input.SetKey(KeyCode.D, true);
			Loop.Run(10);
			Assert.Equal(p, k.transform.position);
			Events.instance.Raise(new SYSAZA.Menu.GameResumeEvent());
			Loop.Run(10);
			Assert.NotEqual(p, k.transform.position);
		}

		[Fact]
		public void J2_LadderClimbsAndLeaves()
		{
			Knight k = Ready();
			GameObject ladder = Box("Ladder", new Vector2(0f, 200f), new Vector2(60f, 400f), true).gameObject;
			ladder.layer = LayerMask.NameToLayer("Ladder");
			k.platformShooterController.controller2d.OnTriggerEnter2D(ladder.GetComponent<Collider2D>());
			Input.SetKey(KeyCode.S, true);
			Loop.Run(1);
			Assert.Same(k.ladderController, k.controller);
			float y0 = k.transform.position.y;
			Loop.Run(30);
			Assert.InRange(k.transform.position.y - y0, 29f, 31f);
			Input.SetKey(KeyCode.S, false);
			Press(KeyCode.W);
			Assert.Same(k.platformShooterController, k.controller);
		}

		[Fact]
		public void J3_ArmourDamageDeathAndRespawn()
		{
			Knight k = Ready();
			Listen<VfxEvent>(); Listen<PlayerDamageEvent>(); Listen<PlayerDeathEvent>(); Listen<PlayerRespawnEvent>();
			k.PutArmorOn();
			GameObject enemy = new GameObject("Enemy");
			k.Damage(1, enemy);
			Assert.Equal(ArmorStatus.Off, k.armor);
			Assert.Equal(VFX.ArmorExplode, Got<VfxEvent>()[0].name);
			Assert.Equal(3, k.hitPoints);
			k.Damage(1, enemy);
			Assert.Equal(2, k.hitPoints);
			Assert.Equal(2, Got<PlayerDamageEvent>().Count);
			k.Damage(2, enemy);
			Assert.False(k.isAlive);
			Assert.Equal(k.transform.position, Got<PlayerDeathEvent>()[0].spawnPosition);
			Assert.Equal(1, k.timesDied);

			k.Respawn(new Vector3(500f, 400f, 7f));
			Assert.Equal(new Vector3(500f, 400f, 0f), k.transform.position);
			Assert.True(k.isInvincible && k.isAlive);
			Assert.Single(Got<PlayerRespawnEvent>());
			k.Damage(1, enemy);
			Assert.True(k.isAlive);
			Loop.RunSeconds(1.1f);
			Assert.False(k.isInvincible);
		}

		[Fact]
		public void J3_BossFireballShakesAndPushes()
		{
			Knight k = Ready();
			GameObject fb = Off("Fireball");
			fb.AddComponent<BoxCollider2D>();
			fb.AddComponent<FireBallProjectile>().bossFireball = true;
			fb.transform.position = new Vector3(300f, 100f, 0f);
			float x0 = k.transform.position.x;
			k.Damage(1, fb);
			Assert.Equal(x0 - 80f, k.transform.position.x);
			Assert.True(cam.isShaking);
		}

		[Fact]
		public void J3_PoisonCrawlsThenHeals()
		{
			Knight k = Ready();
			Listen<PlayerPoisonEvent>(); Listen<PlayerHealEvent>();
			k.Poison(new GameObject("Plant"));
			BoxCollider2D box = k.GetComponent<BoxCollider2D>();
			Assert.True(k.isPoisoned && k.platformShooterController.isCrawling);
			Assert.Equal(new Vector2(220f, 120f), box.size);
			Assert.Equal(new Vector2(0f, -40f), box.offset);
			Assert.Equal(Color.green, k.view.transform.Find("Naked View").GetComponent<SpriteRenderer>().color);
			Assert.Single(Got<PlayerPoisonEvent>());
			float x0 = k.transform.position.x;
			Input.SetKey(KeyCode.D, true);
			Loop.Run(60);
			Assert.InRange(k.transform.position.x - x0, 50f, 61f);
			Input.SetKey(KeyCode.D, false);
			k.Heal();
			Assert.False(k.isPoisoned);
			Assert.Equal(new Vector2(100f, 200f), box.size);
			Assert.Single(Got<PlayerHealEvent>());
			k.PutArmorOn();
			k.Poison(new GameObject("Plant"));
			Assert.False(k.isPoisoned);
			Assert.Equal(ArmorStatus.Off, k.armor);
		}

		[Fact]
		public void J3_TimRunsToJalmeraThenDiesIntoTheLight()
		{
			Knight k = Ready();
			Listen<NarrativeEvent>();
			k.SpawnTim(new Vector3(-200f, 100f, 0f), new Vector3(0f, 100f, 0f));
			Assert.Equal(ArmorStatus.On, k.armor);
			Loop.RunSeconds(2f);
			Assert.Equal(NarrativeEvents.TimReadyToFight, Got<NarrativeEvent>()[0].name);
			Assert.InRange(k.transform.position.x, -10f, 10f);
			k.isTim = true;
			k.Kill(new GameObject("Dragon"));
			Assert.Equal(NarrativeEvents.TimTakeUp, Got<NarrativeEvent>()[1].name);
			Assert.False(k.isActive);
			k.input.DisableInput();
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.EagleDropOff, Vector3.zero));
			Assert.True(k.isActive && k.input.isEnabled);
		}

		[Fact]
		public void J4_ViewFollowsArmourTurnsAndFootstepsMatchTheGround()
		{
			Knight k = Ready();
			GameObject floor = GameObject.Find("Floor");
			floor.AddComponent<Ground>().surface = Surface.GRASS;
			GameObject naked = k.view.transform.Find("Naked View").gameObject, armor = k.view.transform.Find("Armor View").gameObject;
			Assert.True(naked.activeSelf && !armor.activeSelf);
			k.PutArmorOn();
			Assert.True(armor.activeSelf && !naked.activeSelf);
			Input.SetKey(KeyCode.A, true);
			Loop.Run(20);
			Assert.True(k.view.transform.localScale.x < 0f);
			Assert.True(Anim(k).GetFloat("Speed") > 0.9f);
			Assert.True(Anim(k).GetBool("Grounded"));
			Assert.Equal("Footsteps2", k.audioController.footstepSound.source.clip.name);
			Assert.InRange(k.audioController.footstepSound.source.pitch, 1.19f, 1.2f);
			Input.SetKey(KeyCode.A, false);
			Loop.RunSeconds(1.1f);
			Press(KeyCode.W);
			Loop.Run(2);
			Assert.Equal(0f, Anim(k).GetFloat("JumpProgress"));
			Assert.Equal("Jump0", k.audioController.jumpSound.source.clip.name);
			Loop.Run(60);
			Assert.Equal(0f, k.audioController.jumpFlyingSound.fadeVolumeFactor, 1);
		}

		[Fact]
		public void J6_DeathContinueAndRespawn()
		{
			Knight k = Ready();
			LevelManager lm = Level(k, cam);
			Vector3 respawned = Vector3.zero;
			Events.EventDelegate<PlayerRespawnEvent> grab = e => respawned = e.player.transform.position;
			Events.instance.AddListener(grab);
			Listen<CameraEvent>();
			k.transform.position = new Vector3(100f, 100f, 0f);
			k.Kill(new GameObject("Spikes"));
			Loop.RunSeconds(2.1f);
			Assert.True(lm.continueScreen.activeSelf);
			Assert.Single(Got<CameraEvent>());
			Loop.RunSeconds(0.3f);
			Press(KeyCode.Return);
			Assert.False(lm.continueScreen.activeSelf);
			Loop.RunSeconds(2.1f);
			Assert.Equal(new Vector3(100f, 313f, 0f), respawned);
			Assert.True(k.isAlive && k.input.isEnabled);
			Assert.Same(k.transform, cam.target);
			Events.instance.RemoveListener(grab);
		}

		[Fact]
		public void J6_ReadyForTimSwitchesHeroes()
		{
			Knight k = Ready();
			Knight tim = MakeKnight("Tim");
			tim.gameObject.SetActive(false);
			GameObject dragon = new GameObject("Dragon");
			dragon.transform.position = new Vector3(2000f, 0f, 0f);
			LevelManager lm = Level(k, cam, tim.gameObject, dragon);
			Listen<NarrativeEvent>();
			k.SetReadyToSwitchToTim();
			k.Kill(new GameObject("Spikes"));
			Assert.True(tim.gameObject.activeSelf);
			Loop.RunSeconds(2.4f);
			Press(KeyCode.Return);
			Loop.RunSeconds(2.1f);
			Assert.Equal(NarrativeEvents.SwitchToTim, Got<NarrativeEvent>()[0].name);
			Assert.False(cam.wallsEnabled);
			Assert.Same(tim.gameObject, lm.GetHero());
			Assert.True(tim.transform.position.x < cam.viewBounds.min.x);
		}

		[Fact]
		public void J22_KJumpsToTheDragon()
		{
			Knight k = Ready();
			new GameObject("Cave4SpawnPoint").transform.position = new Vector3(9000f, 500f, 0f);
			GameObject fader = new GameObject("Fader"), title = new GameObject("TitleScreen");
			AC.Cutscene intro = new GameObject("Intro").AddComponent<AC.Cutscene>();
			new GameObject("Dev").AddComponent<JumpToDragon>();
			Listen<CameraEvent>();
			k.input.DisableInput();
			Loop.Run(1);
			Press(KeyCode.K);
			Assert.Equal(9000f, k.transform.position.x);
			Assert.Equal(ArmorStatus.On, k.armor);
			Assert.True(k.input.isEnabled && cam.limitBackwardsMovement);
			Assert.Single(Got<CameraEvent>());
			Assert.False(fader.activeSelf || title.activeSelf);
			Loop.Run(10);
			Assert.Equal(2000f, cam.GetComponent<Camera>().orthographicSize);
			Press(KeyCode.K);
			Assert.Single(Got<CameraEvent>());
		}
	}
}
