/*
 * Tests projectiles, enemies, the dragon boss, scripted fireballs, the weighted state machine and
 * hit effects. Stage builds the shared level: floor, arcade camera and manager, a "FireballSound"
 * object, an inactive fireball prefab, the knight and the LevelManager. It then runs two frames.
 * Copies are made with Spawn and counted through ObjectPool.CountSpawned. Collisions are driven by
 * calling OnTriggerEnter2D directly or through SendMessage, and outcomes are read from object
 * activity, hit points and events recorded with Listen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZenteVex;

namespace Game.Tests.ArcadePlatformer
{
	public class CombatTests : ArcadeScene
	{
		/// <summary>
		/// Set by Stage; ball is the inactive fireball prefab that later spawns copy.
		/// </summary>
		CameraController2D cam;
		FireBallProjectile ball;

		Knight Stage(float heroX = 0f)
		{
			Floor();
			cam = ArcadeCamera();
			Arcade(cam);
			// A one-clip "FireballSound" must exist; the poison test counts its spawned copies.
			Sound("FireballSound", 1);
			ball = Proj<FireBallProjectile>("Fireball");
			Knight k = MakeKnight("Hero", heroX);
			Level(k, cam);
			Loop.Run(2);
			return k;
		}

		[Fact]
		public void LanceFliesSparksOnEnemiesAndStopsAtRocks()
		{
			Stage();
			Listen<VfxEvent>(); Listen<ScoreEvent>();
			// The owner is a separate bare object, used to check that a lance ignores its own
			// thrower.
			GameObject lanceGo = Proj<LanceProjectile>("Lance", 600f).gameObject, owner = new GameObject("Knight");
			Projectile lance = lanceGo.Spawn(new Vector3(0f, 100f, 0f)).GetComponent<Projectile>();
			lance.Init(owner, -Vector2.right);
			Loop.Run(10);
			Assert.Equal(-100f, lance.transform.position.x, 2);
			// Negative x scale shows the lance turned to face its leftward direction.
			Assert.True(lance.transform.localScale.x < 0f);
			// Touching its owner leaves the lance active.
			lance.OnTriggerEnter2D(owner.AddComponent<BoxCollider2D>());
			Assert.True(lance.gameObject.activeSelf);
			Enemy e = Foe<Enemy>("Enemy", -120f);
			e.gameObject.SetActive(true);
			// Hitting an enemy deactivates the lance, kills the enemy, sends a Spark effect and
			// awards 1000 points.
			lance.OnTriggerEnter2D(e.GetComponent<Collider2D>());
			Assert.False(lance.gameObject.activeSelf || e.isAlive);
			Assert.Equal(VFX.Spark, Got<VfxEvent>()[0].name);
			Assert.Equal(1000, Got<ScoreEvent>()[0].points);
			// The killed enemy's object is expected to be gone within 0.15 s.
			Loop.RunSeconds(0.15f);
			Assert.False(e.gameObject.activeSelf);
			lance = lanceGo.Spawn(Vector3.zero).GetComponent<Projectile>();
			lance.Init(owner, Vector2.right);
			// A collider with a Wall component does not stop the lance; the plain "Rock" box does,
			// and adds the second spark.
			Box("Wall", 30f, 0f, 10f, 300f).gameObject.AddComponent<Wall>();
			lance.OnTriggerEnter2D(GameObject.Find("Wall").GetComponent<Collider2D>());
			Assert.True(lance.gameObject.activeSelf);
			lance.OnTriggerEnter2D(Box("Rock", 30f, 0f, 10f, 10f));
			Assert.False(lance.gameObject.activeSelf);
			Assert.Equal(2, Got<VfxEvent>().Count);
		}

		[Fact]
		public void PoisonAndFireballsHitTheKnight()
		{
			Knight k = Stage();
			Collider2D hero = k.GetComponent<Collider2D>();
			PoisonProjectile poison = Proj<PoisonProjectile>("Poison");
			poison.gameObject.SetActive(true);
			poison.Init(new GameObject("Plant"), Vector2.right);
			poison.OnTriggerEnter2D(hero);
			// Poison removes the pea and poisons the knight; Heal clears it so the fireball damage
			// below can be counted from full health.
			Assert.True(k.isPoisoned && !poison.gameObject.activeSelf);
			k.Heal();
			List<FireBallProjectile> balls = new List<FireBallProjectile>();
			for (int i = 0; i < 4; i++)
			{
				balls.Add(ball.Spawn(new Vector3(300f, 100f, 0f)));
				balls[i].Init(new GameObject("Dragon"), -Vector2.right);
			}
			// Four fireballs are spawned, but the test expects only three active "FireballSound"
			// copies.
			Assert.Equal(3, ObjectPool.CountSpawned(GameObject.Find("FireballSound")));
			Assert.NotNull(balls[0].GetComponentInChildren<ManagedSound>());
			// Ground stops a normal fireball at once.
			balls[3].OnTriggerEnter2D(Box("Ground", 0f, -50f, 100f, 100f));
			Assert.False(balls[3].gameObject.activeSelf);
			balls[0].OnTriggerEnter2D(hero);
			// A fireball hitting the unarmoured knight costs one of his three points and is
			// removed.
			Assert.True(k.hitPoints == 2 && !balls[0].gameObject.activeSelf);
			// other comes from a second fireball prefab; it is still expected to get a
			// ManagedSound child after again hits a rock.
			FireBallProjectile other = Proj<FireBallProjectile>("Fireball2").Spawn(Vector3.zero), again = ball.Spawn(Vector3.zero);
			other.Init(new GameObject("Dragon"), Vector2.right);
			again.Init(new GameObject("Dragon"), Vector2.right);
			again.OnTriggerEnter2D(Box("Rock", 0f, -50f, 10f, 10f));
			Assert.NotNull(other.GetComponentInChildren<ManagedSound>());
			// A boss fireball hitting scenery stays active while its view plays "Explode", then
			// disappears within 0.35 s.
			balls[1].bossFireball = true;
			balls[1].OnTriggerEnter2D(Box("Tree", 0f, -50f, 10f, 10f));
			Assert.True(balls[1].gameObject.activeSelf && balls[1].GetComponentInChildren<Animator>().GetBool("Explode"));
			Loop.RunSeconds(0.35f);
			Assert.False(balls[1].gameObject.activeSelf);
		}

		[Fact]
		public void SplittingFireballSplitsAfterAThirdOfASecond()
		{
			Stage();
			SplittingFireball big = Proj<SplittingFireball>("Splitter");
			big.piecePrefab = ball;
			big.splitAngles = new[] { -20f, 0f, 20f };
			big.gameObject.SetActive(true);
			big.Init(new GameObject("Dragon"), -Vector2.right);
			// No pieces at 0.25 s and three at 0.35 s, one per split angle, so the split falls
			// about a third of a second after Init.
			Loop.RunSeconds(0.25f);
			Assert.Equal(0, ObjectPool.CountSpawned(ball.gameObject));
			Loop.RunSeconds(0.1f);
			Assert.Equal(3, ObjectPool.CountSpawned(ball.gameObject));
			Loop.RunSeconds(0.35f);
			Assert.False(big.gameObject.activeSelf);
		}

		[Fact]
		public void DragonFliesInShootsTakesDamageAndStopsAtDeath()
		{
			Knight k = Stage();
			// The dragon waits far off at x 5000, and all four fireball prefab slots share the
			// test fireball.
			Dragon d = Foe<Dragon>("Dragon", 5000f, 300f);
			d.startHitPoints = 20;
			d.cameraController = cam;
			d.dragonBreath = Sound("Breath", 1);
			d.fireballPrefab = d.splittingThreePrefab = d.splittingFivePrefab = d.splittingAreYouKiddingMePrefab = ball;
			d.fireballSpawnPoint = Child(d.gameObject, "Mouth", -100f).transform;
			d.beacons = new[] { new GameObject("B0").transform, new GameObject("B1").transform };
			d.beacons[1].position = new Vector3(1500f, 0f, 0f);
			d.attackLocations = new AttackLocation[4];
			// Locations 0 and 1 sit at x -500 and locations 2 and 3 at x 1500; even indices face
			// right and odd indices face left.
			for (int i = 0; i < 4; i++)
			{
				GameObject l = Off("Loc" + i);
				l.transform.position = new Vector3(i < 2 ? -500f : 1500f, 400f, 0f);
				d.attackLocations[i] = l.AddComponent<AttackLocation>();
				d.attackLocations[i].direction = i % 2 == 0 ? Direction.Right : Direction.Left;
				l.SetActive(true);
			}
			d.gameObject.SetActive(true);
			Listen<BossDamageEvent>(); Listen<ScoreEvent>();
			k.Respawn(k.transform.position);
			Assert.Equal(new Vector3(5000f, 300f, 0f), d.transform.position);
			Say(NarrativeEvents.TimReadyToFight);
			// TimReadyToFight moves the dragon to x -4500 at once; within 2.1 s it is expected at
			// the first attack location (-500, 400).
			Assert.Equal(-4500f, d.transform.position.x);
			Loop.RunSeconds(2.1f);
			Assert.Equal(new Vector3(-500f, 400f, 0f), d.transform.position);
			Loop.RunSeconds(2.6f);
			Assert.True(ObjectPool.CountSpawned(ball.gameObject) >= 1);
			d.Damage(6, k.gameObject);
			d.Damage(20, k.gameObject);
			// Health goes from 20 to 14 after 6 damage, then is expected to read 5 after 20 more;
			// the second score event is worth 500.
			Assert.Equal(new[] { 14, 5 }, Got<BossDamageEvent>().ConvertAll(e => e.health).ToArray());
			Assert.Equal(500, Got<ScoreEvent>()[1].points);
			// After the player dies the dragon must stay exactly where it was for three seconds.
			Say(new PlayerDeathEvent(k.gameObject, Vector3.zero));
			Vector3 p = d.transform.position;
			Loop.RunSeconds(3f);
			Assert.Equal(p, d.transform.position);
		}

		[Fact]
		public void ScriptedFireballsComeFromTheRightEdge()
		{
			Stage();
			DragonFireManager m = new GameObject("Fire").AddComponent<DragonFireManager>();
			m.fireBallPrefab = ball;
			Loop.Run(1);
			Say(NarrativeEvents.Fireball4);
			FireBallProjectile fb = System.Array.Find(Object.FindObjectsOfType<FireBallProjectile>(), f => f.gameObject.activeSelf);
			// x 640 is the right edge of the arcade camera's view (±640), so scripted fireball 4
			// starts there heading left.
			Assert.Equal(new Vector3(640f, 320f, 0f), fb.transform.position);
			Assert.True(fb.direction == -Vector2.right && fb.owner == m.gameObject);
			Loop.Run(6);
			Assert.Equal(570f, fb.transform.position.x, 0);
		}

		[Fact]
		public void BabyDragonLandsFacesTheHeroAndAttacks()
		{
			Knight k = Stage(300f);
			BabyDragon b = Baby();
			// The long lifetime keeps spawned fireballs alive through the six-second wait; Stage
			// put the hero at x 300.
			ball.timeToLive = 100f;
			Loop.RunSeconds(6f);
			Assert.True(b.view.GetComponent<Animator>().GetBool("Landed"));
			Assert.Equal(k.transform.position.x > b.transform.position.x, b.isFacingRight);
			Assert.True(ObjectPool.CountSpawned(ball.gameObject) >= 1);
		}

		[Fact]
		public void BabyDragonAimsItsFireballAtTheHero()
		{
			Knight k = Stage(300f);
			BabyDragon b = Baby();
			// Steps one frame at a time, up to 600 frames, until the first fireball copy appears.
			for (int i = 0; i < 600 && ObjectPool.CountSpawned(ball.gameObject) == 0; i++) Loop.Run(1);
			Vector3 aim = k.transform.position - b.transform.position;
			// Excludes the prefab so only a spawned copy is measured.
			FireBallProjectile fb = System.Array.Find(Object.FindObjectsOfType<FireBallProjectile>(), f => f.gameObject.activeSelf && f != ball);
			Vector3 p = fb.transform.position;
			Loop.Run(10);
			Vector3 moved = fb.transform.position - p;
			// Compares the movement heading with the dragon-to-hero angle, in radians to two
			// decimal places.
			Assert.Equal(Mathf.Atan2(aim.y, aim.x), Mathf.Atan2(moved.y, moved.x), 2);
		}

		BabyDragon Baby()
		{
			GameObject go = Viewed("Baby", 0f, 50f);
			go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 100f);
			go.AddComponent<CharacterController2D>().platformMask = 1;
			go.AddComponent<BabyDragonAI>().closeDistance = 800f;
			go.AddComponent<FlyingPlayerController>();
			go.AddComponent<BabyDragonView>();
			BabyDragon b = go.AddComponent<BabyDragon>();
			b.fireBallPrefab = ball;
			b.projectileSpawnPoint = Child(go, "Mouth", 40f).transform;
			go.SetActive(true);
			return b;
		}

		/// <summary>
		/// Counts Enter and Run calls so the test can see what the machine did with its states.
		/// </summary>
		class Probe : WeightedState
		{
			public int entered, ran;
			public Probe() : base(null) { }
			public override void Enter() { entered++; }
			public override void Run() { ran++; }
		}

		[Fact]
		public void WeightedMachineEntersInitialAndPicksOnlyWeightedStates()
		{
			Probe a = new Probe(), b = new Probe();
			// "A" is the initial state; the first Run is expected to enter it and run it once.
			WeightedStateMachine m = new WeightedStateMachine(new Dictionary<string, WeightedState> { { "A", a }, { "B", b } }, "A");
			m.Run();
			Assert.True(a.entered == 1 && a.ran == 1);
			m.SetWeight("A", 0f);
			m.SetWeight("B", 5f);
			// With A weighted 0 and B weighted 5, all twenty draws must pick B.
			for (int i = 0; i < 20; i++) Assert.Equal("B", m.GetWeightedDecision());
		}

		[Fact]
		public void WalkerTurnsToTheHeroStopsAtEdgesAndHurts()
		{
			Knight k = Stage(2000f);
			// Scaling the 6000-wide floor by 1/6 leaves it 1000 wide, x -500 to 500, so the walker
			// reaches an edge.
			GameObject.Find("Floor").transform.localScale = new Vector3(1000f / 6000f, 1f, 1f);
			WalkingEnemy w = Foe<WalkingEnemy>("Walker");
			w.horizontalSpeed = 120f;
			w.platformMask = 1;
			w.gameObject.SetActive(true);
			// Sets Enemy's private "_isActive" field directly by reflection, so this line depends
			// on that field name.
			typeof(Enemy).GetField("_isActive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(w, true);
			Loop.Run(2);
			Assert.True(w.isFacingRight);
			Loop.RunSeconds(2f);
			// At 120 units per second the walker is expected between x 200 and 250 after about two
			// seconds.
			Assert.InRange(w.transform.position.x, 200f, 250f);
			Assert.True(w.animator.GetFloat("Speed") > 0f);
			Loop.RunSeconds(5f);
			// Later it is expected to be stopped near the floor's right edge (x 500), with its
			// animator speed at 0.
			Assert.InRange(w.transform.position.x, 400f, 500f);
			Assert.Equal(0f, w.animator.GetFloat("Speed"));
			w.SendMessage("OnTriggerEnter2D", k.GetComponent<Collider2D>());
			Assert.Equal(2, k.hitPoints);
		}

		[Fact]
		public void ZombieRisesWhenTouched()
		{
			Knight k = Stage(2000f);
			Zombie z = Foe<Zombie>("Zombie");
			z.horizontalSpeed = 60f;
			z.platformMask = 1;
			z.gameObject.SetActive(true);
			Loop.Run(5);
			// The zombie stays hidden until touched; the first touch reveals it without costing
			// the hero a point.
			Assert.False(z.view.GetComponent<SpriteRenderer>().enabled);
			z.SendMessage("OnTriggerEnter2D", k.GetComponent<Collider2D>());
			Assert.True(z.view.GetComponent<SpriteRenderer>().enabled && k.hitPoints == 3);
			Loop.Run(30);
			Assert.Equal(0f, z.transform.position.x);
			// It only starts moving once its animator plays "Walk"; the second touch then costs a
			// point.
			z.animator.Play("Walk");
			Loop.RunSeconds(0.5f);
			Assert.True(z.transform.position.x > 0f);
			z.SendMessage("OnTriggerEnter2D", k.GetComponent<Collider2D>());
			Assert.Equal(2, k.hitPoints);
		}

		[Fact]
		public void PlantShootsAtALiveUnpoisonedHero()
		{
			Knight k = Stage(1500f);
			PoisonProjectile pea = Proj<PoisonProjectile>("Pea");
			// The sea-monster sounds prefab is an inactive parent holding one gurgle sound.
			GameObject sounds = Off("SeaMonsterSounds");
			ManagedSound gurgle = Sound("Gurgle", 1);
			gurgle.transform.SetParent(sounds.transform, false);
			gurgle.gameObject.AddComponent<TwoDSoundControlRelativeToCharacter>();
			Plant p = Foe<Plant>("Plant");
			p.projectilePrefab = pea;
			p.spawnPoint = Child(p.gameObject, "Mouth", -40f, 20f).transform;
			p.seaMonsterSoundsPrefab = sounds;
			p.gameObject.SetActive(true);
			Loop.Run(70);
			// With the hero at x 1500 the plant turns right, mirroring its mouth from x -40 to 40.
			Assert.True(p.isFacingRight && p.spawnPoint.localPosition.x == 40f);
			Assert.True(ObjectPool.CountSpawned(pea.gameObject) >= 1);
			// Once the hero is poisoned no new peas appear, and those already flying expire within
			// 2.5 s (their lifetime is 2 s).
			k.Poison(p.gameObject);
			Loop.RunSeconds(2.5f);
			Assert.Equal(0, ObjectPool.CountSpawned(pea.gameObject));
		}

		[Fact]
		public void PitKillsTheHeroAtItsSpawnPoint()
		{
			Knight k = Stage();
			Listen<PlayerDeathEvent>();
			// A trigger pit; the death event is expected to carry the pit's spawn point rather
			// than the hero's position.
			DeathTrigger pit = Box("Pit", 0f, -200f, 300f, 100f, true).gameObject.AddComponent<DeathTrigger>();
			pit.spawnPoint = new GameObject("Spawn").transform;
			pit.spawnPoint.position = new Vector3(-400f, 0f, 0f);
			pit.SendMessage("OnTriggerEnter2D", k.GetComponent<Collider2D>());
			Assert.False(k.isAlive);
			Assert.Equal(new Vector3(-400f, 0f, 0f), Got<PlayerDeathEvent>()[0].spawnPosition);
		}

		[Fact]
		public void HitEffectsSpawnAndExpire()
		{
			GameObject spark = Off("SparkFx");
			spark.AddComponent<Vfx>().timeToLive = 0.5f;
			GameObject go = Off("Vfx");
			// Only Spark is registered, so the ArmorExplode event spawns nothing; the spark copy
			// lives 0.5 s, alive at 0.4 s and gone by 0.6 s.
			go.AddComponent<VfxManager>().vfxEntries = new[] { new VfxManager.VfxEntry { name = VFX.Spark, prefab = spark } };
			go.SetActive(true);
			Say(new VfxEvent(VFX.Spark, new Vector2(10f, 20f), null));
			Say(new VfxEvent(VFX.ArmorExplode, new Vector2(10f, 20f), null));
			Assert.Equal(1, ObjectPool.CountSpawned(spark));
			Loop.RunSeconds(0.4f);
			Assert.Equal(1, ObjectPool.CountSpawned(spark));
			Loop.RunSeconds(0.2f);
			Assert.Equal(0, ObjectPool.CountSpawned(spark));
		}
	}
}
