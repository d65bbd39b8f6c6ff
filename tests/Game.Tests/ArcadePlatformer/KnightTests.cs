/*
 * Tests the knight's movement, combat, status changes and level-flow events. Ready builds the
 * floor and arcade camera, creates the knight, hands it the camera, enables control and runs ten
 * frames. Input goes through Input.SetKey and Press: D and A run, W jumps, S crouches or climbs,
 * Space attacks, Return continues and K triggers JumpToDragon. Results are read from the knight's
 * state, its collider and view, the camera and events recorded with Listen.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.ArcadePlatformer
{
	public class KnightTests : ArcadeScene
	{
		/// <summary>
		/// Set by Ready and read by tests checking shake, target and bounds.
		/// </summary>
		CameraController2D cam;

		Knight Ready()
		{
			Floor();
			cam = ArcadeCamera();
			Arcade(cam);
			Knight k = MakeKnight();
			k.cameraController = cam;
			k.EnableControl();
			// Ten frames let the knight's components start and settle on the floor before any
			// input.
			Loop.Run(10);
			return k;
		}

		[Fact]
		public void RunsJumpsCrouchesAndThrowsTheLance()
		{
			Knight k = Ready();
			Input.SetKey(KeyCode.D, true);
			Loop.Run(30);
			Input.SetKey(KeyCode.D, false);
			// Holding D for 30 frames is expected to move the knight 75 to 91 units right.
			Assert.InRange(k.transform.position.x, 75f, 91f);
			Press(KeyCode.W);
			Loop.Run(5);
			Assert.True(!k.isGrounded && k.transform.position.y > 110f);
			Loop.Run(60);
			Assert.True(k.isGrounded);
			Input.SetKey(KeyCode.S, true);
			Loop.Run(2);
			Assert.True(k.isCrouching);
			// Crouching shrinks the collider height from 200 to 153.
			Assert.Equal(153f, k.GetComponent<BoxCollider2D>().size.y);
			Input.SetKey(KeyCode.S, false);
			Loop.Run(2);
			Assert.False(k.isCrouching);
			Projectile lance = Proj<LanceProjectile>("Lance");
			k.lancePrefab = lance;
			k.PutArmorOn();
			Press(KeyCode.Space);
			Assert.True(k.platformShooterController.isShooting);
			// Space starts the attack, but on the ground the lance only spawns when the "Attack
			// Animation" child's AttackListener receives AttackThrow.
			Assert.Equal(0, ObjectPool.CountSpawned(lance.gameObject));
			Vector3 point = k.view.transform.Find("Standing Projectile Point").position;
			k.GetComponentInChildren<AttackListener>().AttackThrow();
			Assert.Equal(1, ObjectPool.CountSpawned(lance.gameObject));
			Projectile thrown = Object.FindObjectOfType<LanceProjectile>();
			// The thrown lance starts at the standing projectile point, faces right and belongs to
			// the knight.
			Assert.True(thrown.transform.position == point && thrown.direction == Vector2.right && thrown.owner == k.gameObject);
			Loop.RunSeconds(0.65f);
			Assert.False(k.platformShooterController.isShooting);
		}

		[Fact]
		public void HeldJumpJumpsOnceAndAirAttackThrowsAtOnce()
		{
			Knight k = Ready();
			k.lancePrefab = Proj<LanceProjectile>("Lance");
			k.PutArmorOn();
			// Holding W for 80 frames gives one jump and a landing; W must be released before the
			// next press jumps again.
			Input.SetKey(KeyCode.W, true);
			Loop.Run(80);
			Assert.True(k.isGrounded);
			Input.SetKey(KeyCode.W, false);
			Loop.Run(1);
			Press(KeyCode.W);
			Loop.Run(3);
			// In the air, Space spawns the lance immediately without waiting for AttackThrow.
			Press(KeyCode.Space);
			Assert.Equal(1, ObjectPool.CountSpawned(k.lancePrefab.gameObject));
		}

		[Fact]
		public void ControlTakenInTheAirAndGivenBackStays()
		{
			Knight k = Ready();
			Press(KeyCode.W);
			Loop.Run(3);
			// Taking and returning control mid-jump must still let the knight land and stay
			// active.
			k.DisableControl();
			k.EnableControl();
			Loop.Run(60);
			Assert.True(k.isGrounded && k.isActive);
		}

		[Fact]
		public void PickupRidesPlatformsAndPauses()
		{
			Knight k = Ready();
			CharacterController2D cc = k.platformShooterController.controller2d;
			GameObject armor = new GameObject("Armor");
			armor.AddComponent<ItemPickup>().pickupType = Pickups.Armor;
			// Touching the pickup through the controller's trigger puts armour on and deactivates
			// the pickup.
			cc.OnTriggerEnter2D(armor.AddComponent<BoxCollider2D>());
			Assert.True(k.armor == ArmorStatus.On && !armor.activeSelf);
			// A separate platform at x 5000 with its top at y 0 travels 200 in x; after one second
			// the rider is expected between 5040 and 5110.
			BoxCollider2D plat = Box("Platform", 5000f, -10f, 400f, 20f);
			plat.gameObject.AddComponent<MovingPlatformController>().travel = new Vector3(200f, 0f, 0f);
			k.transform.position = new Vector3(5000f, 100f, 0f);
			Loop.Run(2);
			cc.OnTriggerEnter2D(plat);
			Loop.RunSeconds(1f);
			Assert.InRange(k.transform.position.x, 5040f, 5110f);
			// While paused, holding D must not move the knight; after resume it moves again.
			Say(new SYSAZA.Menu.GamePauseEvent());
			Vector3 p = k.transform.position;
			Input.SetKey(KeyCode.D, true);
			Loop.Run(10);
			Assert.Equal(p, k.transform.position);
			Say(new SYSAZA.Menu.GameResumeEvent());
			Loop.Run(10);
			Assert.NotEqual(p, k.transform.position);
		}

		[Fact]
		public void LadderClimbsAndJumpsOff()
		{
			Knight k = Ready();
			BoxCollider2D ladder = Box("Ladder", 0f, 200f, 60f, 400f, true);
			// The "Ladder" layer is what lets the trigger switch the knight to its ladder
			// controller.
			ladder.gameObject.layer = LayerMask.NameToLayer("Ladder");
			k.platformShooterController.controller2d.OnTriggerEnter2D(ladder);
			Input.SetKey(KeyCode.S, true);
			Loop.Run(1);
			Assert.Same(k.ladderController, k.controller);
			float y0 = k.transform.position.y;
			Loop.Run(30);
			// Thirty frames on the ladder change height by 29 to 31, about one unit per frame.
			Assert.InRange(k.transform.position.y - y0, 29f, 31f);
			Input.SetKey(KeyCode.S, false);
			Press(KeyCode.W);
			Assert.Same(k.platformShooterController, k.controller);
		}

		[Fact]
		public void ArmourDamageDeathAndRespawn()
		{
			Knight k = Ready();
			Listen<VfxEvent>(); Listen<PlayerDamageEvent>(); Listen<PlayerDeathEvent>(); Listen<PlayerRespawnEvent>();
			k.PutArmorOn();
			FireBallProjectile boss = Proj<FireBallProjectile>("Fireball");
			boss.bossFireball = true;
			boss.transform.position = new Vector3(300f, 100f, 0f);
			// A boss fireball to the right knocks the knight back to x -80 and shakes the camera;
			// armour absorbs the hit, so it explodes and hit points stay at 3.
			k.Damage(1, boss.gameObject);
			Assert.True(k.transform.position.x == -80f && cam.isShaking);
			GameObject enemy = new GameObject("Enemy");
			Assert.Equal(ArmorStatus.Off, k.armor);
			Assert.Equal(VFX.ArmorExplode, Got<VfxEvent>()[0].name);
			Assert.Equal(3, k.hitPoints);
			// Hits of 1 and 2 take him from 3 to 0; the three damage events include the armoured
			// hit.
			k.Damage(1, enemy);
			k.Damage(2, enemy);
			Assert.Equal(3, Got<PlayerDamageEvent>().Count);
			Assert.False(k.isAlive);
			Assert.Equal(k.transform.position, Got<PlayerDeathEvent>()[0].spawnPosition);
			// Respawn drops z to 0; the knight stays invincible, ignoring hits, for about one
			// second.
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
		public void PoisonCrawlsThenHeals()
		{
			Knight k = Ready();
			Listen<PlayerPoisonEvent>(); Listen<PlayerHealEvent>();
			// Poison makes him crawl with a 220x120 collider offset 40 down, and the naked view is
			// tinted green.
			k.Poison(new GameObject("Plant"));
			BoxCollider2D box = k.GetComponent<BoxCollider2D>();
			Assert.True(k.isPoisoned && k.platformShooterController.isCrawling);
			Assert.Equal(new Vector2(220f, 120f), box.size);
			Assert.Equal(new Vector2(0f, -40f), box.offset);
			Assert.Equal(Color.green, k.view.transform.Find("Naked View").GetComponent<SpriteRenderer>().color);
			Assert.Single(Got<PlayerPoisonEvent>());
			Input.SetKey(KeyCode.D, true);
			Loop.Run(60);
			// Crawling is slower: 60 frames give 50 to 61 units, against 75 to 91 for 30 frames of
			// running.
			Assert.InRange(k.transform.position.x, 50f, 61f);
			k.Heal();
			Assert.False(k.isPoisoned);
			Assert.Equal(new Vector2(100f, 200f), box.size);
			Assert.Single(Got<PlayerHealEvent>());
			// Poisoned while crouching, he still gets the crawl offset.
			Input.SetKey(KeyCode.S, true);
			Loop.Run(2);
			k.Poison(new GameObject("Plant"));
			Assert.Equal(new Vector2(0f, -40f), box.offset);
			Input.SetKey(KeyCode.S, false);
			k.Heal();
			k.PutArmorOn();
			// With armour on, poison strips the armour instead of poisoning him.
			k.Poison(new GameObject("Plant"));
			Assert.True(!k.isPoisoned && k.armor == ArmorStatus.Off);
		}

		[Fact]
		public void TimRunsToJalmeraThenIsTakenUp()
		{
			Knight k = Ready();
			Listen<NarrativeEvent>();
			// SpawnTim puts armour on; running from x -200 to 0 within two seconds raises
			// TimReadyToFight.
			k.SpawnTim(new Vector3(-200f, 100f, 0f), new Vector3(0f, 100f, 0f));
			Assert.Equal(ArmorStatus.On, k.armor);
			Loop.RunSeconds(2f);
			Assert.Equal(NarrativeEvents.TimReadyToFight, Got<NarrativeEvent>()[0].name);
			Assert.InRange(k.transform.position.x, -10f, 10f);
			// As Tim, a boss fireball makes him invincible, and a kill raises TimTakeUp and
			// deactivates him; EagleDropOff reactivates him and restores input.
			k.isTim = true;
			FireBallProjectile boss = Proj<FireBallProjectile>("Fireball");
			boss.bossFireball = true;
			k.Damage(1, boss.gameObject);
			Assert.True(k.isInvincible);
			k.Kill(new GameObject("Dragon"));
			Assert.Equal(NarrativeEvents.TimTakeUp, Got<NarrativeEvent>()[1].name);
			Assert.False(k.isActive);
			k.input.DisableInput();
			Say(NarrativeEvents.EagleDropOff);
			Assert.True(k.isActive && k.input.isEnabled);
		}

		[Fact]
		public void ViewFollowsArmourTurnsAndFootstepsMatchTheGround()
		{
			Knight k = Ready();
			// With grass under him the running footstep is expected to use clip index 2, pitched
			// 1.19 to 1.2.
			GameObject.Find("Floor").AddComponent<Ground>().surface = Surface.GRASS;
			GameObject naked = k.view.transform.Find("Naked View").gameObject, armor = k.view.transform.Find("Armor View").gameObject;
			Assert.True(naked.activeSelf && !armor.activeSelf);
			k.PutArmorOn();
			Assert.True(armor.activeSelf && !naked.activeSelf);
			Input.SetKey(KeyCode.A, true);
			Loop.Run(20);
			// Running left flips the view's x scale negative.
			Assert.True(k.view.transform.localScale.x < 0f);
			Assert.True(Anim(k).GetFloat("Speed") > 0.9f && Anim(k).GetBool("Grounded"));
			Assert.Equal("Footsteps2", k.audioController.footstepSound.source.clip.name);
			Assert.InRange(k.audioController.footstepSound.source.pitch, 1.19f, 1.2f);
			Input.SetKey(KeyCode.A, false);
			Loop.RunSeconds(1.1f);
			Press(KeyCode.W);
			Loop.Run(2);
			// The first frames of the jump show JumpProgress 0 and the Jump0 clip.
			Assert.Equal(0f, Anim(k).GetFloat("JumpProgress"));
			Assert.Equal("Jump0", k.audioController.jumpSound.source.clip.name);
		}

		[Fact]
		public void DeathContinueAndRespawn()
		{
			Knight k = Ready();
			LevelManager lm = Level(k, cam);
			Vector3 respawned = Vector3.zero;
			// Records the respawned player's position directly, apart from Raised.
			Events.instance.AddListener<PlayerRespawnEvent>(e => respawned = e.player.transform.position);
			Listen<CameraEvent>();
			k.transform.position = new Vector3(100f, 100f, 0f);
			k.Kill(new GameObject("Spikes"));
			// The continue screen shows within 2.1 s with one camera event; Return is pressed 0.3
			// s later.
			Loop.RunSeconds(2.1f);
			Assert.True(lm.continueScreen.activeSelf);
			Assert.Single(Got<CameraEvent>());
			Loop.RunSeconds(0.3f);
			Press(KeyCode.Return);
			Assert.False(lm.continueScreen.activeSelf);
			Loop.RunSeconds(2.1f);
			// The respawn keeps the death x of 100 and is expected at y 313.
			Assert.Equal(new Vector3(100f, 313f, 0f), respawned);
			Assert.True(k.isAlive && k.input.isEnabled);
			Assert.Same(k.transform, cam.target);
		}

		[Fact]
		public void ReadyForTimSwitchesHeroes()
		{
			Knight k = Ready();
			Knight tim = MakeKnight("Tim");
			tim.gameObject.SetActive(false);
			GameObject dragon = new GameObject("Dragon");
			dragon.transform.position = new Vector3(2000f, 0f, 0f);
			LevelManager lm = Level(k, cam, tim.gameObject, dragon);
			Listen<NarrativeEvent>();
			// Once marked ready to switch, a kill activates Tim at once; after continuing,
			// SwitchToTim is raised, camera walls turn off and the LevelManager's hero becomes
			// Tim.
			k.SetReadyToSwitchToTim();
			k.Kill(new GameObject("Spikes"));
			Assert.True(tim.gameObject.activeSelf);
			Loop.RunSeconds(2.4f);
			Press(KeyCode.Return);
			Loop.RunSeconds(2.1f);
			Assert.Equal(NarrativeEvents.SwitchToTim, Got<NarrativeEvent>()[0].name);
			Assert.False(cam.wallsEnabled);
			Assert.Same(tim.gameObject, lm.GetHero());
			// Tim is expected to start left of the camera's visible bounds.
			Assert.True(tim.transform.position.x < cam.viewBounds.min.x);
		}

		[Fact]
		public void KJumpsToTheDragonOnce()
		{
			Knight k = Ready();
			// JumpToDragon is expected to move the knight to the "Cave4SpawnPoint" x, put armour
			// on, re-enable input and hide the "Fader" and "TitleScreen" objects.
			new GameObject("Cave4SpawnPoint").transform.position = new Vector3(9000f, 500f, 0f);
			GameObject fader = new GameObject("Fader"), title = new GameObject("TitleScreen");
			new GameObject("Intro").AddComponent<AC.Cutscene>();
			new GameObject("Dev").AddComponent<JumpToDragon>();
			Listen<CameraEvent>();
			k.input.DisableInput();
			Loop.Run(1);
			Press(KeyCode.K);
			Assert.True(k.transform.position.x == 9000f && k.armor == ArmorStatus.On);
			Assert.True(k.input.isEnabled && cam.limitBackwardsMovement);
			Assert.False(fader.activeSelf || title.activeSelf);
			Loop.Run(10);
			// Ten frames later the camera is expected to be zoomed out to orthographic size 2000.
			Assert.Equal(2000f, cam.GetComponent<Camera>().orthographicSize);
			// A second K press must not raise another camera event.
			Press(KeyCode.K);
			Assert.Single(Got<CameraEvent>());
		}
	}
}
