using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZenteVex;

namespace Game.Tests.Area09
{
	public class CombatTests : Area09Scene
	{
		CameraController2D cam;

		void Stage()
		{
			Floor(0f, 6000f);
			cam = ArcadeCamera();
			Camera c; GameObject o;
			Arcade(cam, out c, out o);
		}

		[Fact]
		public void J5_LanceFliesSparksOnEnemiesAndStopsAtRocks()
		{
			Stage();
			Listen<VfxEvent>(); Listen<ScoreEvent>();
			Projectile lance = Lance().Spawn(new Vector3(0f, 100f, 0f));
			GameObject owner = new GameObject("Knight");
			lance.Init(owner, -Vector2.right);
			Loop.Run(10);
			Assert.Equal(-100f, lance.transform.position.x, 1);
			Assert.True(lance.transform.localScale.x < 0f);
			lance.OnTriggerEnter2D(owner.AddComponent<BoxCollider2D>());
			Assert.True(lance.gameObject.activeSelf);
			Enemy e = Foe(-120f);
			lance.OnTriggerEnter2D(e.GetComponent<Collider2D>());
			Assert.False(lance.gameObject.activeSelf);
			Assert.False(e.isAlive);
			Assert.Equal(VFX.Spark, Got<VfxEvent>()[0].name);
			Assert.Equal(1000, Got<ScoreEvent>()[0].points);
			Loop.RunSeconds(0.15f);
			Assert.False(e.gameObject.activeSelf);

			lance = Lance().Spawn(new Vector3(0f, 100f, 0f));
			lance.Init(owner, Vector2.right);
			GameObject wall = Box("Wall", new Vector2(30f, 100f), new Vector2(10f, 300f)).gameObject;
			wall.AddComponent<Wall>();
			lance.OnTriggerEnter2D(wall.GetComponent<Collider2D>());
			Assert.True(lance.gameObject.activeSelf);
			lance.OnTriggerEnter2D(Box("Rock", new Vector2(30f, 100f), new Vector2(10f, 10f)));
			Assert.False(lance.gameObject.activeSelf);
			Assert.Equal(2, Got<VfxEvent>().Count);
			lance = Lance().Spawn(new Vector3(0f, 100f, 0f));
			lance.Init(owner, Vector2.right);
			Loop.RunSeconds(2.1f);
			Assert.False(lance.gameObject.activeSelf);
		}

		[Fact]
		public void J5_PoisonAndFireballsHitTheKnight()
		{
			Stage();
			Knight k = MakeKnight();
			Loop.Run(5);
			Collider2D hero = k.GetComponent<Collider2D>();
			PoisonProjectile poison = Proj<PoisonProjectile>("Poison");
			poison.gameObject.SetActive(true);
			poison.Init(new GameObject("Plant"), Vector2.right);
			poison.OnTriggerEnter2D(hero);
			Assert.True(k.isPoisoned);
			Assert.False(poison.gameObject.activeSelf);

			ManagedSound s = Sound("FireballSound", 1);
			List<FireBallProjectile> balls = new List<FireBallProjectile>();
			FireBallProjectile prefab = Proj<FireBallProjectile>("Fireball");
			for (int i = 0; i < 4; i++)
			{
				FireBallProjectile fb = prefab.Spawn(new Vector3(300f, 100f, 0f));
				fb.Init(new GameObject("Dragon"), -Vector2.right);
				balls.Add(fb);
			}
			Assert.Equal(3, ObjectPool.CountSpawned(s.gameObject));
			Assert.Same(balls[0].transform, ObjectPool.CountSpawned(s.gameObject) > 0 ? balls[0].GetComponentInChildren<ManagedSound>().transform.parent : null);
			balls[3].OnTriggerEnter2D(Box("Ground", new Vector2(0f, -50f), new Vector2(100f, 100f)));
			Assert.False(balls[3].gameObject.activeSelf);
			int hp = k.hitPoints;
			k.Heal();
			balls[0].OnTriggerEnter2D(hero);
			Assert.Equal(hp - 1, k.hitPoints);
			Assert.False(balls[0].gameObject.activeSelf);
			balls[1].bossFireball = true;
			balls[1].OnTriggerEnter2D(Box("Tree", new Vector2(0f, -50f), new Vector2(10f, 10f)));
			Assert.True(balls[1].gameObject.activeSelf);
			Assert.True(balls[1].GetComponentInChildren<Animator>().GetBool("Explode"));
			Loop.RunSeconds(0.35f);
			Assert.False(balls[1].gameObject.activeSelf);
		}

		[Fact]
		public void J5_SplittingFireballSplitsAfterAThirdOfASecond()
		{
			Stage();
			Sound("FireballSound", 1);
			FireBallProjectile piece = Proj<FireBallProjectile>("Piece");
			SplittingFireball big = Proj<SplittingFireball>("Splitter");
			big.piecePrefab = piece;
			big.splitAngles = new[] { -20f, 0f, 20f };
			big.gameObject.SetActive(true);
			big.Init(new GameObject("Dragon"), -Vector2.right);
			Loop.RunSeconds(0.25f);
			Assert.Equal(0, ObjectPool.CountSpawned(piece.gameObject));
			Loop.RunSeconds(0.1f);
			Assert.Equal(3, ObjectPool.CountSpawned(piece.gameObject));
			Loop.RunSeconds(0.35f);
			Assert.False(big.gameObject.activeSelf);
		}

		Dragon Boss(Knight hero, out FireBallProjectile ball)
		{
			Level(hero, cam);
			GameObject go = Viewed("Dragon", 5000f, 300f);
			go.AddComponent<BoxCollider2D>();
			Dragon d = go.AddComponent<Dragon>();
			d.startHitPoints = 20;
			d.cameraController = cam;
			d.dragonBreath = Sound("Breath", 1);
			Sound("FireballSound", 1);
			ball = Proj<FireBallProjectile>("Fireball");
			d.fireballPrefab = ball;
			d.splittingThreePrefab = d.splittingFivePrefab = d.splittingAreYouKiddingMePrefab = ball;
			d.fireballSpawnPoint = Child(go, "Mouth", -100f, 0f).transform;
			d.beacons = new[] { Child(new GameObject("B"), "Beacon0", -500f).transform, Child(new GameObject("B"), "Beacon1", 1500f).transform };
			List<AttackLocation> locs = new List<AttackLocation>();
			for (int i = 0; i < 4; i++)
			{
				AttackLocation l = new GameObject("Loc" + i).AddComponent<AttackLocation>();
				l.direction = i % 2 == 0 ? Direction.Right : Direction.Left;
				l.transform.position = new Vector3(i < 2 ? -500f : 1500f, 400f, 0f);
				l.gameObject.SendMessage("Awake");
				locs.Add(l);
			}
			d.attackLocations = locs.ToArray();
			go.SetActive(true);
			return d;
		}

		[Fact]
		public void J7_DragonFliesInShootsAndTakesDamage()
		{
			Stage();
			Knight k = MakeKnight();
			FireBallProjectile ball;
			Dragon d = Boss(k, out ball);
			Listen<BossDamageEvent>(); Listen<ScoreEvent>();
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.TimReadyToFight, Vector3.zero));
			Assert.Equal(-4500f, d.transform.position.x);
			Loop.RunSeconds(2.1f);
			Assert.Equal(new Vector3(-500f, 400f, 0f), d.transform.position);
			Loop.RunSeconds(2.6f);
			Assert.True(ObjectPool.CountSpawned(ball.gameObject) >= 1);
			Assert.True(cam.isShaking || ObjectPool.CountSpawned(ball.gameObject) >= 1);
			d.Damage(6, k.gameObject);
			d.Damage(20, k.gameObject);
			Assert.Equal(new[] { 14, 5 }, Got<BossDamageEvent>().ConvertAll(e => e.health).ToArray());
			Assert.Equal(500, Got<ScoreEvent>()[1].points);
			Events.instance.Raise(new PlayerDeathEvent(k.gameObject, Vector3.zero));
			Vector3 p = d.transform.position;
			int shots = ObjectPool.CountSpawned(ball.gameObject);
			Loop.RunSeconds(3f);
			Assert.Equal(p, d.transform.position);
		}

		[Fact]
		public void J8_ScriptedFireballsComeFromTheRightEdge()
		{
			Stage();
			Knight k = MakeKnight();
			Level(k, cam);
			Sound("FireballSound", 1);
			FireBallProjectile ball = Proj<FireBallProjectile>("Fireball");
			DragonFireManager m = new GameObject("Fire").AddComponent<DragonFireManager>();
			m.fireBallPrefab = ball;
			Loop.Run(1);
			Events.instance.Raise(new NarrativeEvent(NarrativeEvents.Fireball4, Vector3.zero));
			FireBallProjectile fb = null;
			foreach (FireBallProjectile f in Object.FindObjectsOfType<FireBallProjectile>()) if (f.gameObject.activeSelf) fb = f;
			Assert.Equal(new Vector3(640f, 320f, 0f), fb.transform.position);
			Assert.Equal(-Vector2.right, fb.direction);
			Assert.Same(m.gameObject, fb.owner);
			Loop.Run(6);
			Assert.Equal(570f, fb.transform.position.x, 0);
		}

		[Fact]
		public void J9_BabyDragonLandsDecidesAndAttacks()
		{
			Stage();
			Knight k = MakeKnight("Hero", 300f);
			Level(k, cam);
			Sound("FireballSound", 1);
			FireBallProjectile ball = Proj<FireBallProjectile>("Fireball");
			GameObject go = Viewed("Baby", 0f, 50f);
			go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 100f);
			go.AddComponent<CharacterController2D>().platformMask = 1;
			BabyDragonAI ai = go.AddComponent<BabyDragonAI>();
			ai.closeDistance = 800f;
			go.AddComponent<FlyingPlayerController>();
			go.AddComponent<BabyDragonView>();
			BabyDragon b = go.AddComponent<BabyDragon>();
			b.fireBallPrefab = ball;
			b.projectileSpawnPoint = Child(go, "Mouth", 40f, 0f).transform;
			go.SetActive(true);
			Loop.RunSeconds(6f);
			Assert.True(b.view.GetComponent<Animator>().GetBool("Landed"));
			Assert.True(b.isFacingRight);
			Assert.True(ObjectPool.CountSpawned(ball.gameObject) + Object.FindObjectsOfType<FireBallProjectile>().Length > 1);
		}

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
			WeightedStateMachine m = new WeightedStateMachine(new Dictionary<string, WeightedState> { { "A", a }, { "B", b } }, "A");
			Assert.Equal(1, a.entered);
			m.Run();
			Assert.Equal(1, a.ran);
			m.SetWeight("A", 0f);
			m.SetWeight("B", 5f);
			for (int i = 0; i < 20; i++) Assert.Equal("B", m.GetWeightedDecision());
			m.SetState("B");
			m.Run();
			Assert.Equal(1, b.ran);
		}

		[Fact]
		public void J10_WalkerTurnsToTheHeroStopsAtEdgesAndHurts()
		{
			Box("Ledge", new Vector2(0f, -50f), new Vector2(1000f, 100f));
			cam = ArcadeCamera();
			Knight k = MakeKnight("Hero", 2000f, 5000f);
			Level(k, cam);
			GameObject go = Viewed("Walker", 0f, 50f);
			go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 100f);
			WalkingEnemy w = go.AddComponent<WalkingEnemy>();
			w.horizontalSpeed = 120f;
			w.platformMask = 1;
			w.gameObject.SetActive(true);
			w.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
			typeof(Enemy).GetField("_isActive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(w, true);
			Loop.Run(2);
			Assert.True(w.isFacingRight);
			Loop.RunSeconds(2f);
			Assert.InRange(w.transform.position.x, 200f, 250f);
			Assert.True(w.animator.GetFloat("Speed") > 0f);
			Loop.RunSeconds(5f);
			Assert.InRange(w.transform.position.x, 400f, 500f);
			Assert.Equal(0f, w.animator.GetFloat("Speed"));
			int hp = k.hitPoints;
			w.SendMessage("OnTriggerEnter2D", k.GetComponent<Collider2D>());
			Assert.Equal(hp - 1, k.hitPoints);
		}

		[Fact]
		public void J10_ZombieRisesWhenTouched()
		{
			Stage();
			Knight k = MakeKnight("Hero", 2000f);
			Level(k, cam);
			GameObject go = Viewed("Zombie", 0f, 50f);
			go.AddComponent<BoxCollider2D>().size = new Vector2(80f, 100f);
			Zombie z = go.AddComponent<Zombie>();
			z.horizontalSpeed = 60f;
			go.SetActive(true);
			Loop.Run(5);
			Assert.False(z.view.GetComponent<SpriteRenderer>().enabled);
			Assert.Equal(0f, z.transform.position.x);
			int hp = k.hitPoints;
			z.SendMessage("OnTriggerEnter2D", k.GetComponent<Collider2D>());
			Assert.True(z.view.GetComponent<SpriteRenderer>().enabled);
			Assert.Equal(hp, k.hitPoints);
			Loop.Run(30);
			Assert.Equal(0f, z.transform.position.x);
			z.animator.Play("Walk");
			Loop.RunSeconds(0.5f);
			z.SendMessage("OnTriggerEnter2D", k.GetComponent<Collider2D>());
			Assert.Equal(hp - 1, k.hitPoints);
		}

		[Fact]
		public void J10_PlantShootsAtALiveUnpoisonedHero()
		{
			Stage();
			Knight k = MakeKnight("Hero", 1500f);
			Level(k, cam);
			PoisonProjectile pea = Proj<PoisonProjectile>("Pea");
			GameObject sounds = Off("SeaMonsterSounds");
			ManagedSound gurgle = Sound("Gurgle", 1);
			gurgle.transform.SetParent(sounds.transform, false);
			gurgle.gameObject.AddComponent<TwoDSoundControlRelativeToCharacter>();
			GameObject go = Viewed("Plant", 0f, 50f);
			go.AddComponent<BoxCollider2D>();
			Plant p = go.AddComponent<Plant>();
			p.projectilePrefab = pea;
			p.spawnPoint = Child(go, "Mouth", -40f, 20f).transform;
			p.seaMonsterSoundsPrefab = sounds;
			go.SetActive(true);
			Loop.Run(70);
			Assert.True(p.isFacingRight);
			Assert.Equal(40f, p.spawnPoint.localPosition.x);
			Assert.True(ObjectPool.CountSpawned(pea.gameObject) >= 1);
			k.Poison(go);
			int n = Object.FindObjectsOfType<PoisonProjectile>().Length;
			Loop.Run(120);
			Assert.Equal(n, Object.FindObjectsOfType<PoisonProjectile>().Length);
		}

		[Fact]
		public void J10_PitKillsTheHeroAtItsSpawnPoint()
		{
			Stage();
			Knight k = MakeKnight();
			Loop.Run(2);
			Listen<PlayerDeathEvent>();
			DeathTrigger pit = Box("Pit", new Vector2(0f, -200f), new Vector2(300f, 100f), true).gameObject.AddComponent<DeathTrigger>();
			pit.spawnPoint = new GameObject("Spawn").transform;
			pit.spawnPoint.position = new Vector3(-400f, 0f, 0f);
			pit.SendMessage("OnTriggerEnter2D", k.GetComponent<Collider2D>());
			Assert.False(k.isAlive);
			Assert.Equal(new Vector3(-400f, 0f, 0f), Got<PlayerDeathEvent>()[0].spawnPosition);
		}

		[Fact]
		public void J16_HitEffectsSpawnAndExpire()
		{
			GameObject spark = Off("SparkFx");
			spark.AddComponent<Vfx>().timeToLive = 0.5f;
			GameObject go = Off("Vfx");
			VfxManager m = go.AddComponent<VfxManager>();
			m.vfxEntries = new[] { new VfxManager.VfxEntry { name = VFX.Spark, prefab = spark } };
			go.SetActive(true);
			Events.instance.Raise(new VfxEvent(VFX.Spark, new Vector2(10f, 20f), null));
			Events.instance.Raise(new VfxEvent(VFX.ArmorExplode, new Vector2(10f, 20f), null));
			Assert.Equal(1, ObjectPool.CountSpawned(spark));
			Loop.RunSeconds(0.4f);
			Assert.Equal(1, ObjectPool.CountSpawned(spark));
			Loop.RunSeconds(0.2f);
			Assert.Equal(0, ObjectPool.CountSpawned(spark));
		}
	}
}
