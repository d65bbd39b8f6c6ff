/*
 * Checks the terminal room's two directors and its boat. With the newer director, character time
 * drives the lighting state and storm, and the flood stage floats the toy. That director docks the
 * boat on GoToBoat and launches it on EnableBoat, then runs fog, foghorn, thank-you fade and reset
 * in turn. The older director launches at once. Room builds the storm through
 * StormStethoscopeTests.Storm and adds flood, reverb, mixer and rowing sound; the directors place
 * the Rowboat parent while the child Boat holds the rigidbody. Two more tests drive the boat and
 * the boat nav agent on their own.
 */
using AC;
using IxdaRen.DynamicWaterSystem;
using ThatDragonCancer;
using UnityEngine;
using Xunit;

namespace Game.Tests.HospitalTerminalMoon
{
	public class TerminalSceneTests : ToyScene
	{
		StormManager storm;
		SceneLighting light;
		FloodWater flood;
		GameObject fall, rowboat;
		Boat boat;
		ReverbZoneController reverb;
		AudioSource rowing;

		void BoatRig()
		{
			// The path marker sits 30 units along z, and a launched boat is expected to move
			// toward positive z.
			rowboat = new GameObject("Rowboat");
			GameObject b = new GameObject("Boat");
			b.transform.SetParent(rowboat.transform, false);
			b.AddComponent<Rigidbody>().useGravity = false;
			b.AddComponent<BuoyancyForce>();
			b.AddComponent<MeshRenderer>();
			new GameObject("CameraMount").transform.SetParent(b.transform, false);
			boat = b.AddComponent<Boat>();
			boat.boatPathMarkers = new[] { Make<Marker>("PathMarker") };
			boat.boatPathMarkers[0].transform.position = new Vector3(0f, 0f, 30f);
		}

		// The storm, lighting, flood water with its waterfall, reverb zone, mixer and boat sound of the terminal room.
		void Room()
		{
			storm = StormStethoscopeTests.Storm();
			light = storm.sceneLighting;
			flood = Flood(0.5f, 0f, 1f);
			fall = flood.waterFall;
			GameObject tone = new GameObject("DistantRoomTone");
			tone.AddComponent<AudioReverbZone>().enabled = false;
			reverb = tone.AddComponent<ReverbZoneController>();
			// The mixer is tagged SoundMixer; the ending test finds it by type to read music gain.
			new GameObject("SoundMixer") { tag = "SoundMixer" }.AddComponent<SoundMixer>();
			GameObject bs = new GameObject("BoatSound");
			rowing = bs.AddComponent<AudioSource>();
			rowing.playOnAwake = false;
			// The rowing clip comes from Resources, and GoToBoat is expected to set this source
			// playing on loop.
			rowing.clip = Resources.Load<AudioClip>("Rowing");
			bs.AddComponent<BoatSound>();
			BoatRig();
		}

		/// <summary>
		/// The object stays inactive after FadeToBlack is added, so the ending test can tell that
		/// the fade has started by the object becoming active.
		/// </summary>
		static FadeToBlack Fade(string name)
		{
			GameObject g = new GameObject(name);
			g.SetActive(false);
			g.AddComponent<GUITexture>();
			return g.AddComponent<FadeToBlack>();
		}

		[Fact]
		public void CharacterTimeDrivesStormThenFloodFloatsTheToy()
		{
			Rig();
			Toy();
			toy.gameObject.AddComponent<BoxCollider>();
			Room();
			// Character mode (1) is set before the director exists; after the first frame the
			// lighting is in state 1.
			toy.SetMode(1);
			TerminalScene3 t = Make<TerminalScene3>();
			t.toy = toy; t.sceneLighting = light; t.stormManager = storm; t.floodWater = flood;
			toy.terminalScript = t;
			Camera.main.transform.position = new Vector3(3f, 1f, -4f);
			Loop.Run(1);
			Assert.Equal(1, light.currentStateID);
			// Moving to time 2 makes timeLerp rise over 3 s, and the lightmap lerp and wind
			// intensity must track it to two decimals.
			toy.SetTime(2);
			Loop.RunSeconds(3f);
			Assert.True(toy.timeLerp > 0.03f);
			Assert.Equal(toy.timeLerp, light.lightmapLerp, 2);
			Assert.Equal(toy.timeLerp, storm.stormSound.windIntensity, 2);
			// At the flood stage the lighting switches to state 2 at once and the flood and
			// waterfall are activated.
			toy.SetTime(toy.floodStage);
			Assert.Equal(2, light.currentStateID);
			Assert.True(flood.gameObject.activeSelf && fall.activeSelf);
			Rigidbody body = toy.GetComponent<Rigidbody>();
			// The toy stays kinematic for the first 0.6 s; by 1.8 s the water has reached 0.89 and
			// the toy is released with buoyancy on and a spin about x, later settling 0.2 below
			// the surface at 0.69.
			Loop.RunSeconds(0.6f);
			Assert.True(body.isKinematic);
			Loop.RunSeconds(1.2f);
			Assert.Equal(0.89f, flood.transform.position.y, 3);
			Assert.False(body.isKinematic);
			Assert.True(toy.GetComponent<BuoyancyForce>().enabled);
			Assert.NotEqual(0f, body.angularVelocity.x);
			Loop.RunSeconds(5f);
			Assert.Equal(0.89f - 0.2f, body.position.y, 2);
		}

		[Fact]
		public void BoatLaunchesIntoFogAndTheEndingFadesAndOffersReset()
		{
			Rig();
			Toy();
			Room();
			AudioListener.volume = 1f;
			// A 1 s foghorn transition lets the 1.1 s wait below see it finish.
			storm.lightningFoghornTransitionLength = 1f;
			boat.GetComponent<Rigidbody>().isKinematic = false;
			TerminalScene3 t = Make<TerminalScene3>();
			t.toy = toy; t.sceneLighting = light; t.stormManager = storm; t.floodWater = flood;
			t.rowboat = rowboat; t.boatScript = boat; t.boatSpawnPos = new Vector3(1f, 0f, 2f); t.lighting5Length = 2f;
			t.thankYouFade = Fade("ThankYou"); t.resetFade = Fade("ResetFade"); t.resetFade.waitTime = 1f;
			t.reset = Make<ResetScene>();
			Loop.Run(1);
			// GoToBoat docks the boat. Physics is switched off with a log, rowing loops, the
			// rowboat moves to boatSpawnPos and the boat mesh stays hidden until EnableBoat.
			t.GoToBoat();
			Assert.Contains("Disabled physics in Dock()", Logs);
			Assert.True(boat.isDocked && boat.GetComponent<Rigidbody>().isKinematic && !boat.GetComponent<BuoyancyForce>().enabled);
			Assert.True(rowing.isPlaying && rowing.loop);
			Near(new Vector3(1f, 0f, 2f), rowboat.transform.position);
			Assert.False(boat.GetComponent<Renderer>().enabled);
			t.EnableBoat();
			Assert.True(boat.isLaunched && !boat.GetComponent<Rigidbody>().isKinematic && boat.GetComponent<BuoyancyForce>().enabled);
			Assert.True(boat.GetComponent<Renderer>().enabled && reverb.GetComponent<AudioReverbZone>().enabled);
			// 4.1 s after launch the reverb distance is 1 and music gain is 0; 6 s later fog has
			// started, lighting is in state 3 and the boat has travelled over 2 units.
			Loop.RunSeconds(4.1f);
			Assert.Equal(1f, reverb.distance);
			Assert.Equal(0f, Object.FindObjectOfType<SoundMixer>().musicGain);
			Loop.RunSeconds(6f);
			Assert.Contains("StartFog()", Logs);
			Assert.Equal(3, light.currentStateID);
			Assert.True(boat.boatTravelDistance > 2f);
			// The foghorn driver reaches 1 as vocals fade, and the 1 s transition then finishes. 5
			// s later the thank-you fade starts and the listener volume falls to 0 within 1.1 s,
			// by which time reset is enabled and the camera fade is past half.
			Loop.RunSeconds(2.1f);
			Assert.Equal(1f, storm.foghornDriverValue);
			Assert.Contains("Fading out vocals", Logs);
			Loop.RunSeconds(1.1f);
			Assert.True(storm.hasFinishedFoghornTransition);
			Loop.RunSeconds(5f);
			Assert.True(t.thankYouFade.gameObject.activeSelf);
			Assert.True(AudioListener.volume < 1f);
			Loop.RunSeconds(1.1f);
			Assert.True(AudioListener.volume <= 0f);
			Assert.True(t.reset.canResetOnButton);
			Assert.True(KickStarter.mainCamera.fadeAlpha > 0.5f);
		}

		[Fact]
		public void OlderDirectorLaunchesAtOnceAndLogsMissingResetInput()
		{
			Rig();
			Room();
			TerminalScene2 t = Make<TerminalScene2>();
			t.sceneLighting = light; t.stormManager = storm; t.rowboat = rowboat; t.boatScript = boat;
			t.groupCenter = new GameObject("Group").transform;
			// The spawn point is 1.45 from the origin, so with the boat there the reverb distance
			// is InverseLerp(0.4, 2.5, 1.45) = 1.05 / 2.1 = 0.5.
			t.boatSpawnPos = new Vector3(0f, 0f, 1.45f);
			t.thankYouFade = Fade("ThankYou");
			Loop.Run(1);
			// This director launches inside GoToBoat yet keeps the mesh hidden until EnableBoat.
			t.GoToBoat();
			Assert.True(boat.isLaunched && rowing.isPlaying);
			Assert.False(boat.GetComponent<Renderer>().enabled);
			Loop.Run(1);
			Assert.Equal(Mathf.InverseLerp(0.4f, 2.5f, boat.transform.position.magnitude), reverb.distance, 3);
			// EnableBoat logs that a reset input is not implemented; 10.1 s later the lighting is
			// in state 5 and the foghorn driver has started rising.
			t.EnableBoat();
			Assert.Contains("OUYA reset input not implemented", Logs);
			Loop.RunSeconds(10.1f);
			Assert.Equal(5, light.currentStateID);
			Assert.True(storm.foghornDriverValue > 0f);
		}

		[Fact]
		public void LaunchedBoatTurnsToCameraDrivesAndIsRepelledByWalls()
		{
			Rig();
			BoatRig();
			Rigidbody body = boat.GetComponent<Rigidbody>();
			body.isKinematic = true;
			Transform cam = Camera.main.transform;
			// The camera faces +x (yaw 90). After launch the boat must turn with positive angular
			// velocity about y while moving along +z, and the Player object follows the camera
			// mount.
			cam.rotation = Quaternion.Euler(0f, 90f, 0f);
			boat.SetCameraTransform(cam);
			Loop.Run(1);
			boat.Launch();
			Loop.RunSeconds(1f);
			Assert.True(body.angularVelocity.y > 0f);
			Assert.True(body.velocity.z > 0f);
			Assert.True(boat.boatTravelDistance > 0.1f);
			Near(boat.cameraMount.position, GameObject.FindWithTag("Player").transform.position, 0.05f);
			BoxCollider wall = Make<BoxCollider>("Wall");
			wall.tag = "Wall";
			wall.transform.position = boat.transform.position + new Vector3(-3f, 2f, 0f);
			Collider own = boat.gameObject.AddComponent<BoxCollider>();
			// A wall contact with normal +x sets repelForce to that normal and raises velocity x
			// over 0.5 s; OnCollisionExit clears it to zero.
			boat.SendMessage("OnCollisionEnter", new Collision(wall, new[] { new ContactPoint(boat.transform.position, Vector3.right, own, wall) }));
			Near(Vector3.right, boat.repelForce);
			float vx = body.velocity.x;
			Loop.RunSeconds(0.5f);
			Assert.True(body.velocity.x > vx);
			boat.SendMessage("OnCollisionExit", new Collision(wall));
			Assert.Equal(Vector3.zero, boat.repelForce);
			// Dock disables physics with the same log as GoToBoat and clears isLaunched.
			boat.Dock();
			Assert.Contains("Disabled physics in Dock()", Logs);
			Assert.True(body.isKinematic && boat.isDocked && !boat.isLaunched);
		}

		[Fact]
		public void BoatAgentTurnsInPlaceBeforeHeadingToHitHotspot()
		{
			GameObject a = new GameObject("BoatAgent");
			NavMeshAgent nav = a.AddComponent<NavMeshAgent>();
			a.AddComponent<BoatAgent>();
			ThatDragonCancer.Hotspot spot = Make<ThatDragonCancer.Hotspot>("Spot");
			spot.transform.position = new Vector3(0f, 0f, -10f);
			Loop.Run(1);
			// The hotspot lies 10 units along -z. For the first 0.5 s the agent turns over 30
			// degrees in place with updatePosition off; by 3 s position updates are on and it is
			// past z -3.
			a.SendMessage("Hit", spot.gameObject);
			Loop.RunSeconds(0.5f);
			Assert.False(nav.updatePosition);
			Assert.True(a.transform.position.z > -0.1f);
			Assert.True(Mathf.Abs(Mathf.DeltaAngle(0f, a.transform.eulerAngles.y)) > 30f);
			Loop.RunSeconds(2.5f);
			Assert.True(nav.updatePosition);
			Assert.True(a.transform.position.z < -3f);
		}
	}
}
