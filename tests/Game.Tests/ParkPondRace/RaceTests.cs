/*
 * Runs the park go-kart race end to end on a square track built by hand. Track builds the race
 * manager, four trigger checkpoints, a four-slot stoplight, the HUD and a kinematic kart. Each
 * test then calls StartRace, the kart's start-up calls and OnTriggerEnter directly while Loop
 * advances frames or seconds. Lit and Pass read the shared race and kart fields, so Track must run
 * first in every test. The three tests cover the countdown, driving, bananas, boosts, wrong-way
 * warnings and laps, then gem and animal spawning, then how the kart's sounds follow its speed.
 */
using DG.Tweening;
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class RaceTests : ParkScene
	{
		/// <summary>
		/// Set by Track and read by Lit, Pass and every test.
		/// </summary>
		RaceManager race;
		GoKart kart;
		Material on;
		/// <summary>
		/// Parent for prefab templates: the banana peel, and in the gem test also the gem and the
		/// chicken.
		/// </summary>
		GameObject shelf;

		// A square track of four checkpoints facing along it, the stoplight, the HUD and the kart.
		void Track()
		{
			Rig(new Vector3(0, 0, -3));
			GameObject rm = Off("RaceManager");
			race = rm.AddComponent<RaceManager>();
			race.totalLaps = 2;
			race.gui = Hud();
			// Every public Cutscene field of RaceManager gets Cut called with its own field name,
			// which is the name the later Logged("ran cutscene…") checks look for.
			foreach (System.Reflection.FieldInfo f in typeof(RaceManager).GetFields())
				if (f.FieldType == typeof(AC.Cutscene)) f.SetValue(race, Cut(f.Name));
			// Corners of a 20-unit square, listed in driving order.
			Vector3[] at = { new Vector3(0, 0, 0), new Vector3(0, 0, 20), new Vector3(20, 0, 20), new Vector3(20, 0, 0) };
			for (int i = 0; i < 4; i++)
			{
				GameObject cp = Off("Checkpoint" + i);
				cp.tag = "Checkpoint";
				cp.transform.position = at[i];
				// Each checkpoint faces the next one, wrapping with % 4. Checkpoint 0 at (0,0,0)
				// looks toward (0,0,20) along +z. Checkpoint 1 at (0,0,20) looks along +x.
				// Checkpoint 3 looks back to checkpoint 0 along -x.
				cp.transform.rotation = Quaternion.LookRotation(at[(i + 1) % 4] - at[i]);
				// Four units wide across the track along local x, one unit deep.
				cp.transform.localScale = new Vector3(4, 1, 1);
				cp.AddComponent<BoxCollider>().isTrigger = true;
				RaceGemGenerator g = cp.AddComponent<RaceGemGenerator>();
				// Empty prefab and slot arrays give the checkpoint nothing to spawn; the gem test
				// fills checkpoint 1 itself.
				g.gemPrefabs = new GameObject[0];
				g.animalPrefabs = new GameObject[0];
				g.gemSlots = new float[0];
				cp.SetActive(true);
				race.checkpoints.Add(g);
			}
			RaceStoplight light = Add<RaceStoplight>("Stoplight");
			light.target = light.gameObject.AddComponent<MeshRenderer>();
			light.materialLightOff = new Material(Shader.Find("Off")) { name = "Off" };
			light.materialLightOn = on = new Material(Shader.Find("On")) { name = "On" };
			// All four slots start unlit; Lit reads them by index.
			light.target.materials = new[] { light.materialLightOff, light.materialLightOff, light.materialLightOff, light.materialLightOff };
			// The one-second step is why the first test waits just over a second between light
			// checks.
			light.secondsBetweenLights = 1f;
			race.stopLight = light;

			GameObject k = Off("Wagon");
			k.tag = "Wagon";
			k.transform.position = new Vector3(1, 0, -2);
			Rigidbody rb = k.AddComponent<Rigidbody>();
			rb.isKinematic = true;
			k.AddComponent<CapsuleCollider>();
			race.goKart = kart = k.AddComponent<GoKart>();
			kart.frontAxle = Add<Transform>("Axle", k.transform);
			// Each wheel collider field is found by name on GoKart and given its own child object.
			foreach (string w in new[] { "frontWheelLeftCollider", "frontWheelRightCollider", "backWheelLeftCollider", "backWheelRightCollider" })
				typeof(GoKart).GetField(w).SetValue(kart, Add<WheelCollider>(w, k.transform));
			kart.cameraMountPivot = Add<Transform>("CamPivot", Add<Transform>("CamMount", k.transform));
			kart.points = Add<TMPro.TextMeshPro>("Points", k.transform);
			kart.wagonBody = Add<Transform>("Body", k.transform);
			kart.amy = Add<Animator>("Amy", k.transform);
			kart.jalmera = Add<Animator>("JalmeraKart", k.transform);
			kart.wagon = Add<Animator>("WagonAnim", k.transform);
			kart.bananaDropPoint = Add<Transform>("BananaDrop", k.transform);
			shelf = Off("Prefabs");
			GameObject peel = new GameObject("BananaPeel") { tag = "Banana" };
			peel.transform.SetParent(shelf.transform);
			peel.AddComponent<Rigidbody>().isKinematic = true;
			// The template's collider starts disabled; the first test expects the dropped clone's
			// collider to be enabled about a second after the drop.
			peel.AddComponent<SphereCollider>().enabled = false;
			kart.bananaPeelPrefab = peel;
			kart.enabled = false;
			k.SetActive(true);
			rm.SetActive(true);
			Loop.Run(1);
		}

		/// <summary>
		/// StartsWith rather than equality, because Unity appends " (Instance)" to the names of
		/// materials read through renderer.materials.
		/// </summary>
		bool Lit(int slot) { return race.stopLight.target.materials[slot].name.StartsWith("On"); }

		/// <summary>
		/// Drives the kart through checkpoint i by handing that checkpoint's collider straight to
		/// the kart's trigger handler.
		/// </summary>
		void Pass(int i) { kart.OnTriggerEnter(race.checkpoints[i].GetComponent<Collider>()); }

		[Fact]
		public void StoplightStartsTheRaceTheKartFollowsThePathSpinsOnBananasAndFinishes()
		{
			Track();
			race.StartRace();
			// The countdown lights slot 3 first, then slot 2 and slot 1 one second apart.
			Assert.True(Lit(3) && !Lit(2));
			Loop.RunSeconds(1.02f);
			Assert.True(Lit(2) && !Lit(3) && Logged("ran cutsceneReady"));
			Loop.RunSeconds(1.05f);
			// Once slot 1 is lit the race is on: the racing flag is set, the first checkpoint is
			// active, the first-place label shows and the lap is 1.
			Assert.True(Lit(1) && race.isRacing && race.checkpoints[0].isActive && race.gui.label1st.enabled);
			Assert.Equal(1, race.currentLap);
			// The kart is started with these four calls, in this order, before it is left to
			// drive.
			kart.Ignition();
			kart.CarMode();
			kart.Ready();
			kart.Go();
			Loop.RunSeconds(1f);
			Vector3 start = kart.transform.position;
			Loop.RunSeconds(3f);
			// After three seconds the kart has moved more than three units along +z and stays
			// within three units of x = 0, the line toward checkpoint 1.
			Assert.True(kart.transform.position.z > start.z + 3f);
			Assert.InRange(kart.transform.position.x, -3f, 3f);
			Input.SetAxis("CursorHorizontal", 1f);
			Loop.RunSeconds(1f);
			Assert.True(kart.amy.GetFloat("leanLeftRight") > 0.5f);
			Input.SetAxis("CursorHorizontal", 0f);
			kart.DropBanana();
			Loop.RunSeconds(1.1f);
			GameObject peel = GameObject.Find("BananaPeel(Clone)");
			Assert.True(peel.GetComponent<Collider>().enabled);
			// Hitting the fresh peel right away does not spin the kart out; the same hit 1.1
			// seconds later does.
			kart.OnTriggerEnter(peel.GetComponent<Collider>());
			Assert.False(kart.spinningOut);
			Loop.RunSeconds(1.1f);
			kart.OnTriggerEnter(peel.GetComponent<Collider>());
			Assert.True(kart.spinningOut);
			GameObject chevron = new GameObject("Chevron") { tag = "Chevron" };
			// A Chevron-tagged collider sets the boost to its maximum. Half a second later the
			// boost is above 0.3 and the spinning body is turned roughly backward, between 150 and
			// 210 degrees.
			kart.OnTriggerEnter(chevron.AddComponent<BoxCollider>());
			Assert.Equal(kart.maxSpeedBoost, kart.speedBoost);
			Loop.RunSeconds(0.5f);
			Assert.True(kart.currentBoost > 0.3f);
			Assert.InRange(kart.wagonBody.localEulerAngles.y, 150f, 210f);
			// Facing -z, away from the next checkpoint, shows the wrong-way label and runs its
			// cutscene; disabling the kart and waiting clears the label.
			kart.transform.rotation = Quaternion.LookRotation(Vector3.back);
			Loop.Run(1);
			Assert.True(race.gui.wrongWay.enabled && Logged("ran cutsceneWrongWay"));
			kart.enabled = false;
			Loop.RunSeconds(1.1f);
			Assert.False(race.gui.wrongWay.enabled);
			// Four passes make one lap and move the race to lap 2, the final lap with totalLaps 2.
			Pass(0); Pass(1); Pass(2); Pass(3);
			Assert.Equal(2, race.currentLap);
			Assert.True(race.gui.lap2.enabled && Logged("ran cutsceneFinalLap"));
			Pass(0); Pass(1); Pass(2); Pass(3);
			Assert.Equal(3, race.currentLap);
			// Lap 3 is past totalLaps, so crossing checkpoint 0 finishes the race: steering turns
			// off, the finish cutscene runs and the star flag shows. A frame later every banana
			// clone is gone.
			Pass(0);
			Assert.True(!race.steeringEnabled && Logged("ran cutsceneFinishLine") && race.gui.star.flag.enabled);
			Loop.Run(1);
			Assert.Null(GameObject.Find("BananaPeel(Clone)"));
			Loop.RunSeconds(1f);
			// One more circuit after the finish runs the close-finish cutscene and ends racing.
			Pass(1); Pass(2); Pass(3); Pass(0);
			Assert.True(Logged("ran cutsceneFinishLineClose") && !race.isRacing);
			Loop.RunSeconds(2.6f);
			Assert.False(race.gui.label1st.enabled);
			// A second StartRace brings the first-place label back at zero local position.
			race.StartRace();
			Loop.RunSeconds(2.7f);
			Assert.True(race.gui.label1st.enabled && race.gui.label1st.transform.localPosition == Vector3.zero);
		}

		[Fact]
		public void NearingACheckpointSpawnsAGemAndAnAnimalThatTheKartCollectsAndHits()
		{
			Track();
			GameObject gem = new GameObject("Gem");
			gem.transform.SetParent(shelf.transform);
			RaceGem rg = gem.AddComponent<RaceGem>();
			rg.gemMaterials = new[] { new Material(Shader.Find("Gem")) { name = "GemGlowBanana" } };
			Add<MeshRenderer>("Plane", gem.transform);
			gem.AddComponent<SphereCollider>().isTrigger = true;
			GameObject chicken = new GameObject("Chicken");
			chicken.transform.SetParent(shelf.transform);
			chicken.AddComponent<Rigidbody>().useGravity = false;
			chicken.AddComponent<BoxCollider>();
			chicken.AddComponent<RaceTrackAnimal>();
			RaceGemGenerator cp = race.checkpoints[1];
			cp.gemPrefabs = new[] { gem };
			cp.animalPrefabs = new[] { chicken };
			// Checkpoint 1 faces +x, so its local right axis is -z. With slots -1 and 1 the gem
			// lands at x 0 and z 19 or 21, and the animal lands one unit ahead at (1,0,20).
			cp.gemSlots = new[] { -1f, 1f };
			ManagedSound pickup = Sound("GemPickupSounds");
			ManagedSound hit = Sound("AnimalHitSounds", "h0", "h1", "h2", "h3");
			GoKartSounds voice = kart.gameObject.AddComponent<GoKartSounds>();
			voice.jalmeraLaugh = Sound("Laugh");
			race.StartRace();
			Loop.RunSeconds(2.1f);
			Transform player = AC.KickStarter.player.transform;
			// Two units from checkpoint 1 is close enough to make it generate; moving back to z 10
			// later clears hasGenerated.
			player.position = new Vector3(0, 0, 18);
			Loop.Run(2);
			Assert.True(cp.hasGenerated);
			// FindObjectsOfType can also return the template gem, so whichever one is not rg is
			// taken as the spawned copy.
			RaceGem spawned = Object.FindObjectsOfType<RaceGem>()[0] == rg ? Object.FindObjectsOfType<RaceGem>()[1] : Object.FindObjectsOfType<RaceGem>()[0];
			// The spawned gem takes the name of the material it picked.
			Assert.Equal("GemGlowBanana", spawned.name);
			Assert.Equal(0f, spawned.transform.position.x, 3);
			Assert.Equal(1f, Mathf.Abs(spawned.transform.position.z - 20f), 3);
			RaceTrackAnimal animal = GameObject.Find("Chicken(Clone)").GetComponent<RaceTrackAnimal>();
			Assert.True(Vector3.Distance(new Vector3(1, 0, 20), animal.transform.position) < 1e-4f);
			Loop.RunSeconds(1f);
			Assert.Equal(1f, spawned.transform.localScale.x, 2);
			player.position = new Vector3(0, 0, 10);
			Loop.Run(2);
			Assert.False(cp.hasGenerated);
			// A pickup shows a random multiple of 1000 from 1000 to 9000 over the kart, plays the
			// pickup sound, fades that text to clear and drops a banana peel clone.
			spawned.OnTriggerEnter(kart.GetComponent<Collider>());
			int pts = int.Parse(kart.points.text);
			Assert.True(spawned.shrink && pts >= 1000 && pts <= 9000 && pts % 1000 == 0);
			Loop.Run(2);
			Assert.True(pickup.source.isPlaying);
			Loop.RunSeconds(1.1f);
			Assert.Equal(0f, kart.points.color.a, 2);
			Assert.NotNull(GameObject.Find("BananaPeel(Clone)"));
			Loop.RunSeconds(1f);
			Assert.True(spawned == null);
			Collider kc = kart.GetComponent<Collider>();
			// The collision is built by hand with one contact at the animal's position and the
			// kart as the other collider.
			animal.OnCollisionEnter(new Collision(kc, new[] { new ContactPoint(animal.transform.position, Vector3.up, animal.GetComponent<Collider>(), kc) }));
			Loop.Run(2);
			// The hit throws the animal along +z faster than 10 and plays the third or fourth hit
			// clip; the driver laughs within 0.8 seconds.
			Assert.True(animal.GetComponent<Rigidbody>().velocity.z > 10f);
			Assert.Contains(hit.source.clip.name, new[] { "h2", "h3" });
			Loop.RunSeconds(0.8f);
			Assert.True(voice.jalmeraLaugh.source.isPlaying);
			// Ending the race removes the animal and deactivates the checkpoint within two
			// seconds.
			Events.instance.Raise(new RaceEndedEvent());
			Loop.RunSeconds(2f);
			Assert.True(animal == null && !cp.isActive);
		}

		[Fact]
		public void KartSoundsFollowSpeedBoostAndSpinOutAndCrashFadesThemAll()
		{
			Track();
			GoKartSounds s = kart.gameObject.AddComponent<GoKartSounds>();
			// Every ManagedSound field on GoKartSounds gets a sound named after the field.
			foreach (System.Reflection.FieldInfo f in typeof(GoKartSounds).GetFields())
				if (f.FieldType == typeof(ManagedSound)) f.SetValue(s, Sound(f.Name));
			// These four loop so they keep playing through the long drive.
			foreach (ManagedSound m in new[] { s.engineIdle, s.engineRun, s.tires, s.raceCheer }) m.looped = true;
			Loop.Run(1);
			s.SoundsIgnition();
			// 180 frames of 4/60 units each, a steady four units per 60 frames along +z.
			for (int i = 0; i < 180; i++) { kart.transform.position += new Vector3(0, 0, 4f / 60f); Loop.Run(1); }
			Assert.True(s.engineRun.source.isPlaying && s.raceCheer.source.isPlaying);
			float v = s.engineRun.externalVolumeFactor;
			Assert.InRange(v, 0.15f, 0.4f);
			// Recovers the speed from a volume rule of speed^0.7 / 8. For v = 0.33, 8v = 2.64 and
			// 2.64^(1/0.7) ≈ 4, the driven speed.
			float speed = Mathf.Pow(v * 8f, 1f / 0.7f);
			// Run pitch goes from 0.8 to 1.1 with speed²/8, clamped to 1, so at speed 4 it is 1.1.
			// Idle pitch goes from 1 to 1.2 with speed/8, so at speed 4 it is also 1.1.
			Assert.Equal(Mathf.Lerp(0.8f, 1.1f, Mathf.Clamp01(speed * speed / 8f)), s.engineRun.source.pitch, 2);
			Assert.Equal(Mathf.Lerp(1f, 1.2f, speed / 8f), s.engineIdle.source.pitch, 2);
			Assert.Equal(v, s.raceCheer.externalVolumeFactor);
			for (int i = 1; i <= 60; i++) { kart.transform.position += new Vector3(2f * i / 3600f, 0, 4f / 60f); Loop.Run(1); }
			Assert.Equal(0.5f, s.tires.externalVolumeFactor, 2); // sideways acceleration 2, between 1 and 3
			// Maximum boost and a spin-out together start the boost sound and the driver's laugh.
			kart.speedBoost = kart.maxSpeedBoost;
			kart.spinningOut = true;
			Loop.RunSeconds(0.5f);
			Assert.True(s.carBoostSound.source.isPlaying && s.jalmeraLaugh.source.isPlaying);
			// A crash plays the crash and gasp sounds, and within 1.2 seconds it stops the engine,
			// tire and boost sounds.
			s.CrashCar();
			Loop.Run(2);
			Assert.True(s.crashSound.source.isPlaying && s.raceGasp.source.isPlaying);
			Loop.RunSeconds(1.2f);
			Assert.False(s.engineRun.source.isPlaying || s.engineIdle.source.isPlaying || s.tires.source.isPlaying || s.carBoostSound.source.isPlaying);
		}
	}
}
