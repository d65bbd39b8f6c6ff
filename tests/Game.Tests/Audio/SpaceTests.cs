/*
 * Tests the spatial audio components: occlusion that moves an emitter toward a portal or along a
 * path, clip unloading by listener distance, muffling by room size, reverb zones, crossfading when
 * the listener dives underwater, and wind layers. Each test builds walls, a camera and emitters,
 * sets their fields before activating them, then steps the loop by frames or seconds and asserts
 * on component fields. Wall and Emitter are the shared builders; every emitter gets its own
 * AudioSource with a clip loaded by name, so the tests only position objects and tune fields.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Audio
{
	public class SpaceTests : AudioScene
	{
		/// <summary>
		/// Adds only a BoxCollider, with no renderer, so the wall matters to physics queries alone;
		/// pos is its centre and size its full extent.
		/// </summary>
		static void Wall(Vector3 pos, Vector3 size)
		{
			GameObject w = new GameObject("Wall");
			w.transform.position = pos;
			w.AddComponent<BoxCollider>().size = size;
		}

		/// <summary>
		/// Adds the AudioSource before T, so T's own setup can find the source. The object is not
		/// activated here: the caller sets T's fields and then calls SetActive(true). The clip is
		/// loaded from Resources under the emitter's name.
		/// </summary>
		static T Emitter<T>(string name, Vector3 pos, float maxDistance, out AudioSource src) where T : Component
		{
			// Every call parents the emitter under a new "Sounds" object, so emitters never share
			// a parent.
			GameObject go = Off(name, new GameObject("Sounds").transform);
			go.transform.position = pos;
			src = go.AddComponent<AudioSource>();
			src.playOnAwake = false;
			src.clip = Resources.Load<AudioClip>(name);
			src.maxDistance = maxDistance;
			return go.AddComponent<T>();
		}

		[Fact]
		public void OccludedEmitterSlidesToThePortal_DisabledSnapsBack()
		{
			Mixer();
			Camera cam = Cam(Vector3.zero);
			// The wall spans x from -5 to 5 at z 5. It stands between the camera at the origin and
			// the fan at z 10, while the door at x 8 lies beyond its edge.
			Wall(new Vector3(0, 0, 5), new Vector3(10, 10, 0.5f));
			Transform portal = new GameObject("Door").transform;
			portal.position = new Vector3(8, 0, 5);
			AudioSource src;
			SoundPropagation sp = Emitter<SoundPropagation>("Fan", new Vector3(0, 0, 10), 40f, out src);
			sp.occlusionPortals = new[] { portal };
			sp.gameObject.SetActive(true);
			Assert.NotNull(sp.GetComponent<AudioLowPassFilter>());
			VariableGain vg = sp.GetComponent<VariableGain>();
			Loop.Run(2);
			// Moving the camera to z 1 keeps the wall in the way. Within 0.3 s the fan must slide
			// sideways toward the door and pick up the occlusion gain and low-pass values.
			cam.transform.position = new Vector3(0, 0, 1);
			Loop.RunSeconds(0.3f);
			Assert.True(sp.occluded);
			Assert.True(sp.transform.position.x > 0.5f);
			Assert.InRange(vg.occlusionGain, 0.8f, 0.9f);
			Assert.True(sp.GetComponent<AudioLowPassFilter>().cutoffFrequency < 2500f);
			// listDis is expected to be 9, the straight distance from the camera at z 1 to the
			// fan's start at z 10.
			Assert.Equal(1f, sp.listDis - 8f, 3);
			sp.occlusionEnabled = false;
			Loop.Run(1);
			Assert.Equal(new Vector3(0, 0, 10), sp.transform.position);
			Assert.Equal(1f, vg.occlusionGain);
			// Turning occlusion on for one frame and off again checks that the emitter still snaps
			// home and restores unit gain after a short occluded spell.
			sp.occlusionEnabled = true;
			cam.transform.position = new Vector3(0, 0, 2);
			Loop.Run(1);
			sp.occlusionEnabled = false;
			Loop.Run(3);
			Assert.Equal(new Vector3(0, 0, 10), sp.transform.position);
			Assert.Equal(1f, vg.occlusionGain);
		}

		[Fact]
		public void OccludedPathEmitterStopsInSight_WalksHome_DisabledSnapsBack()
		{
			Mixer();
			Camera cam = Cam(Vector3.zero);
			Wall(new Vector3(0, 0, 5), new Vector3(10, 10, 0.5f));
			AudioSource src;
			SoundPath sp = Emitter<SoundPath>("Engine", new Vector3(0, 0, 10), 40f, out src);
			sp.gameObject.SetActive(true);
			VariableGain vg = sp.GetComponent<VariableGain>();
			Loop.RunSeconds(1.5f);
			Vector3 stopped = sp.transform.position;
			// With no portal, the path emitter has to stop on the camera's side of the wall (z <
			// 5). It is flagged occluded while sOccluded stays false.
			Assert.True(stopped.z < 5f && sp.occluded && !sp.sOccluded);
			Loop.Run(30);
			Assert.Equal(stopped, sp.transform.position);
			// At x 20 the camera is past the wall's x extent of ±5, so the path back toward the
			// home point is open. distanceSoundTraveled must drop to within 1.
			cam.transform.position = new Vector3(20, 0, 0);
			Loop.RunSeconds(1.5f);
			Assert.InRange(sp.distanceSoundTraveled, 0f, 1f);
			sp.occlusionEnabled = false;
			Loop.Run(2);
			Assert.Equal(new Vector3(0, 0, 10), sp.transform.position);
			Assert.Equal(1f, vg.occlusionGain);
			sp.occlusionEnabled = true;
			cam.transform.position = Vector3.zero;
			Loop.RunSeconds(1.5f);
			Assert.True(sp.transform.position.z < 5f);
		}

		[Fact]
		public void ClipsUnloadAtStartAndFollowTheListenersDistance()
		{
			// The camera starts 20 units from both sources, twice their maxDistance of 10, so the
			// unload manager should strip or disable them on start.
			Cam(new Vector3(0, 0, 20));
			GameObject um = Off("UnloadManager");
			SoundUnloadManager unload = um.AddComponent<SoundUnloadManager>();
			unload.sourcesPlayingNow = new List<AudioSource>();
			um.SetActive(true);
			AudioSource src;
			SoundPropagation sp = Emitter<SoundPropagation>("Pump", Vector3.zero, 10f, out src);
			sp.occlusionPortals = new Transform[0];
			// The propagation emitter gets a SoundResourceManager as an extra component, while the
			// Drip emitter uses SoundResourceManager as its main component. Both paths have to
			// react to distance in the same way.
			sp.gameObject.AddComponent<SoundResourceManager>();
			sp.gameObject.SetActive(true);
			AudioSource own;
			Emitter<SoundResourceManager>("Drip", Vector3.zero, 10f, out own).gameObject.SetActive(true);
			Loop.Run(2);
			Assert.Null(src.clip);
			Assert.False(src.enabled || own.enabled);
			// At distance 6, which is inside the range of 10, both sources must be enabled again
			// within two frames.
			Camera.main.transform.position = new Vector3(0, 0, 6);
			Loop.Run(2);
			Assert.True(src.enabled && own.enabled);
			src.clip = Resources.Load<AudioClip>("pump");
			src.Play();
			// At distance 14, which is beyond the range, both sources are disabled and the one the
			// test started must also stop playing.
			Camera.main.transform.position = new Vector3(0, 0, 14);
			Loop.Run(2);
			Assert.False(src.enabled || own.enabled);
			Assert.False(src.isPlaying);
		}

		[Fact]
		public void EnclosedRoomMuffles_OpenSpaceOpensUp()
		{
			Camera cam = Cam(Vector3.zero);
			for (int i = 0; i < 4; i++)
			{
				// Rotating forward by 0, 90, 180 and 270 degrees gives the four axis directions.
				// Each wall sits 2.5 units out, is 11 units long along its face and 1 unit thick.
				// Mathf.Abs keeps the sizes positive on the negative axes.
				Vector3 d = Quaternion.Euler(0, 90 * i, 0) * Vector3.forward;
				Wall(d * 2.5f, new Vector3(Mathf.Abs(d.z) * 10 + 1, 5, Mathf.Abs(d.x) * 10 + 1));
			}
			ManagedSound ms = Sound("hum");
			ms.gameObject.AddComponent<AudioLowPassFilter>();
			RoomSound room = ms.gameObject.AddComponent<RoomSound>();
			// A layer mask of -1 has every bit set, so the room probe counts walls on all layers.
			room.layerMask = -1;
			Loop.RunSeconds(12f);
			Assert.InRange(room.averagedArea, 3f, 15f);
			Assert.InRange(ms.GetComponent<AudioLowPassFilter>().cutoffFrequency, 500f, 1000f);
			Assert.InRange(ms.externalVolumeFactor, 0.25f, 0.3f);
			cam.transform.position = new Vector3(100, 0, 0);
			Loop.RunSeconds(12f);
			// In open space the averaged area settles at π·400, the area of a circle with radius
			// 20.
			Assert.Equal(Mathf.PI * 400f, room.averagedArea, 1);
			Assert.True(ms.GetComponent<AudioLowPassFilter>().cutoffFrequency > 20000f);
		}

		[Fact]
		public void ReverbByDistance_ToggleSwapsZonesAndFadesVoices()
		{
			SoundMixer mixer = Mixer();
			Gain("voice", VariableGain.SoundType.Vocal);
			GameObject z = Off("Reverb");
			AudioReverbZone zone = z.AddComponent<AudioReverbZone>();
			ReverbZoneController rc = z.AddComponent<ReverbZoneController>();
			rc.singleControlMode = true;
			rc.distance = 0.5f;
			rc.fadeVocals = true;
			rc.otherReverbZone = new GameObject("Other").AddComponent<AudioReverbZone>();
			z.SetActive(true);
			Loop.Run(2);
			// d = 0.5^0.7 ≈ 0.6156, so roomHF is round(0.3844·-10000) = -3844 and reflections is
			// round(0.6156·-2602) = -1602.
			float d = Mathf.Pow(0.5f, 0.7f);
			Assert.Equal(Mathf.RoundToInt((1 - d) * -10000f), zone.roomHF);
			Assert.Equal(Mathf.RoundToInt(d * -2602f), zone.reflections);
			// ToggleReverb swaps the two zones: false turns this zone off and the other on, and
			// true reverses that. Both calls take effect without a frame step.
			rc.ToggleReverb(false);
			Assert.False(zone.enabled);
			Assert.True(rc.otherReverbZone.enabled);
			rc.ToggleReverb(true);
			Assert.True(zone.enabled);
			Assert.False(rc.otherReverbZone.enabled);
			// With fadeVocals set, the mixer's vocal gain has to reach 0 within 1.1 s of turning
			// the reverb on.
			Loop.RunSeconds(1.1f);
			Assert.Equal(0f, mixer.vocalGain);

			Cam(Vector3.zero);
			RoomSoundController rooms = new GameObject("Rooms").AddComponent<RoomSoundController>();
			rooms.atriumSounds = new[] { Sound("atrium") };
			rooms.sanctuarySounds = new[] { Sound("sanctuary") };
			rooms.TurnOnAtrium();
			Loop.RunSeconds(1f);
			rooms.TurnOnSanctuary();
			Loop.RunSeconds(3.5f);
			Assert.True(rooms.sanctuarySounds[0].source.isPlaying);
			Assert.False(rooms.atriumSounds[0].source.isPlaying);
			Assert.True(rooms.isOnSanctuary && !rooms.isOnAtrium);
		}

		[Fact]
		public void DivingCrossfadesSurfaceAndUnderwater()
		{
			// The camera starts 5 units above the water plane at y 5.
			Camera cam = Cam(new Vector3(0, 10, 0));
			GameObject go = Off("Water");
			WaterSoundControl w = go.AddComponent<WaterSoundControl>();
			w.waterPlane = new GameObject("Plane").transform;
			w.waterPlane.position = new Vector3(0, 5, 0);
			w.surfaceWater = Sound("surface");
			w.surfaceSounds = new[] { Sound("gulls") };
			w.underWaterSounds = new[] { Sound("under") };
			w.goDown = Sound("goDown");
			w.comeUp = Sound("comeUp", null, false);
			w.surfaceHP = w.surfaceWater.gameObject.AddComponent<AudioHighPassFilter>();
			w.surfaceLP = w.surfaceWater.gameObject.AddComponent<AudioLowPassFilter>();
			w.underwaterLP = w.underWaterSounds[0].gameObject.AddComponent<AudioLowPassFilter>();
			w.bodyHP = w.underWaterSounds[0].gameObject.AddComponent<AudioHighPassFilter>();
			go.SetActive(true);
			Loop.RunSeconds(2.2f);
			Assert.Equal(500f, w.surfaceHP.cutoffFrequency, 1);
			cam.transform.position = new Vector3(0, 16, 0);
			Loop.Run(1);
			// At y 16 the camera is 11 units above the water, and the surface high-pass cutoff
			// must reach 2000·1.2 = 2400 Hz within one frame.
			Assert.Equal(2000f * 1.2f, w.surfaceHP.cutoffFrequency, 1);
			cam.transform.position = Vector3.zero;
			Loop.RunSeconds(1.2f);
			Assert.True(w.goDown.source.isPlaying);
			Assert.Equal(0f, w.surfaceSounds[0].externalVolumeFactor);
			Assert.Equal(1f, w.underWaterSounds[0].externalVolumeFactor);
			Assert.Equal(0.3f, w.surfaceWater.externalVolumeFactor, 2);
			// After diving to 5 units below the plane, the underwater low-pass is expected at 200
			// + 0.25·6500 = 1825 Hz and the surface low-pass at 6500 − √0.5·6400 ≈ 1974.5 Hz.
			Assert.Equal(200f + 0.25f * 6500f, w.underwaterLP.cutoffFrequency, 1);
			Assert.Equal(6500f - Mathf.Sqrt(0.5f) * 6400f, w.surfaceLP.cutoffFrequency, 1);
		}

		[Fact]
		public void WindMachineDrivesTheTwoWindLayers()
		{
			Cam(Vector3.zero);
			WindMachine machine = Off("WindMachine").AddComponent<WindMachine>();
			// A first change delay of 1 s means that at 0.5 s the machine still holds its starting
			// intensity of 0.2.
			machine.delayToFirstChange = 1f;
			machine.gameObject.SetActive(true);
			ManagedSound w1 = Sound("wind1"), w2 = Sound("wind2");
			w1.gameObject.AddComponent<AudioLowPassFilter>();
			WindSound ws = Off("Wind").AddComponent<WindSound>();
			ws.windSource1 = w1.source;
			ws.windSource2 = w2.source;
			ws.gameObject.SetActive(true);
			Loop.RunSeconds(0.5f);
			Assert.Equal(0.2f, machine.windIntensity);
			Assert.Equal(0.4f, w1.externalVolumeFactor, 3);
			Assert.Equal(0f, w2.externalVolumeFactor);
			Assert.Equal(12000f, w1.GetComponent<AudioLowPassFilter>().cutoffFrequency);
			// Disabling the machine freezes the intensity at the 0.8 set here. One frame later the
			// layers must read 0.4 and 0.6.
			machine.windIntensity = 0.8f;
			machine.enabled = false;
			Loop.Run(1);
			Assert.Equal(0.4f, w1.externalVolumeFactor, 3);
			Assert.Equal(0.6f, w2.externalVolumeFactor, 3);
		}
	}
}
