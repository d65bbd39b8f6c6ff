/*
 * Tests standalone Adrift props: the faceted ocean mesh, the ocean intro, the lighthouse, the buoy
 * and reflection, the underwater sphere, hand IK, the singing fade and the house fire. Each prop
 * is built on its own GameObject and run for a known number of frames or seconds through Loop.
 * Wave computes, from the ocean's public settings, the height the test expects for one vertex.
 * Ocean places a tagged Player before adding the ocean component. Most checks read material
 * properties, transforms or sound volumes afterwards.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.AdriftUnderwater
{
	public class PropTests : AdriftScene
	{
		static float Wave(float x, float lx, float t, FacetedOcean o)
		{
			// Height is the sine of phase, plus time times speed, plus x times scale. That is
			// multiplied by xDepth, then by flatSpread*lx^2+minDepth with a floor of 1, and
			// finally by 1e-5.
			return Mathf.Sin(o.xPhase + t * o.xSpeed + x * o.xScale) * o.xDepth * Mathf.Max(o.flatSpread * lx * lx + o.minDepth, 1) * 0.00001f;
		}

		static FacetedOcean Ocean(Vector3 player)
		{
			new GameObject("Player") { tag = "Player" }.transform.position = player;
			// MeshFilter and FacetedNormalMeshHelper are created with the object, so both exist
			// before FacetedOcean is added.
			GameObject ocean = new GameObject("Ocean", typeof(MeshFilter), typeof(FacetedNormalMeshHelper));
			return ocean.AddComponent<FacetedOcean>();
		}

		[Fact]
		public void FacetedOceanBuildsPlaneWavesAndFollowsPlayer()
		{
			FacetedOcean fo = Ocean(new Vector3(5f, 0f, 7f));
			GameObject ocean = fo.gameObject;
			Loop.Run(2);
			Mesh mesh = ocean.GetComponent<MeshFilter>().mesh;
			// The mesh is expected to have 60000 vertices, and both log lines confirm the helper
			// ran.
			Assert.Equal(60000, mesh.vertexCount);
			Assert.Contains("start mesh helper", Logs);
			Assert.Contains("Verts; 60000", Logs);
			// The ocean moves to the player's position (5,0,7).
			Assert.Equal(new Vector3(5f, 0f, 7f), ocean.transform.position);
			Vector3 v = mesh.vertices[0];
			// The first vertex sits at local x -100. Its wave is sampled at -95, the local x plus
			// the ocean's x of 5, while the spread term uses -100.
			Assert.Equal(-100f, v.x, 3);
			Assert.Equal(Wave(-95f, -100f, Time.time, fo), v.y, 6);
		}

		[Fact]
		public void NoWavesAroundPlayerFlattensNearbyVertices()
		{
			FacetedOcean fo = Ocean(Vector3.zero);
			// An xDepth of 1000 makes waves large enough that the far vertex 0 clearly leaves y 0.
			fo.xDepth = 1000f;
			fo.noWavesAroundPlayer = true;
			Loop.Run(2);
			Vector3[] v = fo.GetComponent<MeshFilter>().mesh.vertices;
			// With the player at the origin, vertex 30300 is expected exactly at the origin with
			// no wave.
			Assert.Equal(Vector3.zero, v[30300]);
			Assert.NotEqual(0f, v[0].y);
		}

		[Fact]
		public void OceanIntroScalesOceanAndDampensFrequency()
		{
			GameObject camGo = new GameObject("Camera") { tag = "MainCamera" };
			camGo.AddComponent<Camera>();
			camGo.transform.position = new Vector3(1f, 2f, 3f);
			GameObject ocean = new GameObject("Ocean");
			ocean.transform.position = new Vector3(0f, -4f, 0f);
			// MatchCameraPos starts disabled. The test expects OceanIntro to enable it on
			// activation.
			MatchCameraPos mcp = camGo.AddComponent<MatchCameraPos>();
			mcp.target = ocean.transform;
			// Y is not followed, so the ocean keeps y -4 and takes the camera's x and z, giving
			// (1,-4,3).
			mcp.shouldFollowY = false;
			mcp.enabled = false;
			Mat(ocean.AddComponent<MeshRenderer>()).SetVector("_freq", new Vector4(4f, 4f, 4f, 4f));
			// The ocean stays inactive while the intro fields are set, so its startup sees a 1 s
			// wait and a 2 s lerp.
			ocean.SetActive(false);
			OceanIntro intro = ocean.AddComponent<OceanIntro>();
			intro.waitBeforeScale = 1f;
			intro.lerpTime = 2f;
			ocean.SetActive(true);
			Assert.True(mcp.enabled);
			Loop.Run(1);
			Assert.Equal(new Vector3(1f, -4f, 3f), ocean.transform.position);
			Assert.Equal(Vector3.one, ocean.transform.localScale);
			// After the 1 s wait plus the 2 s lerp (3.2 s with slack), scale x reaches 5 and _freq
			// x falls from 4 to 2.
			Loop.RunSeconds(3.2f);
			Assert.Equal(5f, ocean.transform.localScale.x, 4);
			Assert.Equal(2f, ocean.GetComponent<Renderer>().material.GetVector("_freq").x, 4);
		}

		[Fact]
		public void LighthouseRotatesWhileOnAndDims()
		{
			GameObject go = new GameObject("Lighthouse");
			MeshRenderer r = go.AddComponent<MeshRenderer>();
			Mat(r).SetColor("_TintColor", Color.white);
			go.SetActive(false);
			LighthouseRotateLight l = go.AddComponent<LighthouseRotateLight>();
			l.lightRenderer = r;
			go.SetActive(true);
			// One second of rotation turns the lighthouse 30 degrees about Y.
			Loop.RunSeconds(1f);
			Assert.Equal(30f, go.transform.eulerAngles.y, 1);
			// DimLight(1) logs and, within about 1.1 s, brings the tint alpha from 1 down to 0.3.
			l.DimLight(1);
			Assert.Contains("DimLight: 1", Logs);
			Loop.RunSeconds(1.1f);
			Assert.Equal(0.3f, r.sharedMaterial.GetColor("_TintColor").a, 4);
			// After TurnOff, the Y angle stays unchanged over ten frames.
			l.TurnOff();
			float y = go.transform.eulerAngles.y;
			Loop.Run(10);
			Assert.Equal(y, go.transform.eulerAngles.y);
		}

		[Fact]
		public void BuoyBlinksAndReflectionFadesIn()
		{
			GameObject buoy = new GameObject("Buoy");
			Material m = Mat(buoy.AddComponent<MeshRenderer>());
			buoy.AddComponent<TsunamiBuoyBlink>();
			Loop.Run(15);
			// _LightMapLerp follows an ease-in-out of PingPong(time,1): -0.5*(cos(pi*p)-1), which
			// gives 0.5 when p is 0.5.
			float p = Mathf.PingPong(Time.time, 1f);
			Assert.Equal(-0.5f * (Mathf.Cos(Mathf.PI * p) - 1f), m.GetFloat("_LightMapLerp"), 3);

			GameObject refl = new GameObject("Reflection");
			MeshRenderer child = new GameObject("Mesh", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			child.transform.SetParent(refl.transform);
			Material rm = Mat(child);
			ReflectionOfBoys rb = refl.AddComponent<ReflectionOfBoys>();
			// The reflection material sits on a child renderer, and its echo alpha starts at 0.
			Assert.Equal(0f, rm.GetColor("_echoRGBA").a);
			rb.reflectionFadeInSeconds = 1f;
			// With a 1 s fade, alpha is between 0.1 and 0.25 halfway through and 0.26 at the end.
			// Dim then lowers it to 0.16 within about a second.
			rb.TurnOn();
			Loop.RunSeconds(0.5f);
			Assert.InRange(rm.GetColor("_echoRGBA").a, 0.1f, 0.25f);
			Loop.RunSeconds(0.6f);
			Assert.Equal(0.26f, rm.GetColor("_echoRGBA").a, 4);
			rb.Dim();
			Loop.RunSeconds(1.1f);
			Assert.Equal(0.16f, rm.GetColor("_echoRGBA").a, 4);
		}

		[Fact]
		public void UnderwaterSphereSetsSharedAmplitude()
		{
			ControlUnderwaterSphere s = Make<ControlUnderwaterSphere>();
			Material m = Mat(s.gameObject.AddComponent<MeshRenderer>());
			// BigWaves sets _Amplitude to 1 and LittleWaves sets it to 0.3.
			s.BigWaves();
			Assert.Equal(1f, m.GetFloat("_Amplitude"));
			s.LittleWaves();
			Assert.Equal(0.3f, m.GetFloat("_Amplitude"));
		}

		[Fact]
		public void HandIKWeightFollowsWaterHeight()
		{
			GameObject go = new GameObject("Fisher");
			Animator anim = go.AddComponent<Animator>();
			MecanimMatcher mm = go.AddComponent<MecanimMatcher>();
			Rigidbody left = new GameObject("L").AddComponent<Rigidbody>();
			Rigidbody right = new GameObject("R").AddComponent<Rigidbody>();
			// Gravity is off, so the nonzero left velocity checked later comes from the matcher.
			left.useGravity = right.useGravity = false;
			left.transform.position = new Vector3(-1f, 1f, 0f);
			right.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			mm.leftHandTarget = left.transform;
			mm.rightHandTarget = right.transform;
			mm.water = new GameObject("Water").transform;
			mm.water.position = new Vector3(0f, 0.25f, 0f);
			// Water at height 0.25 against a blendEndHeight of 1 gives a weight of 0.25 for both
			// position and rotation. The IK goals take the targets' pose.
			mm.blendEndHeight = 1f;
			Loop.Run(3);
			Assert.Equal(0.25f, anim.GetIKPositionWeight(AvatarIKGoal.LeftHand), 4);
			Assert.Equal(0.25f, anim.GetIKRotationWeight(AvatarIKGoal.RightHand), 4);
			Assert.Equal(left.transform.position, anim.GetIKPosition(AvatarIKGoal.LeftHand));
			Assert.Equal(right.transform.rotation, anim.GetIKRotation(AvatarIKGoal.RightHand));
			Assert.NotEqual(Vector3.zero, left.velocity);
			// With no water set, the IK weight is 1.
			mm.water = null;
			Loop.Run(1);
			Assert.Equal(1f, anim.GetIKPositionWeight(AvatarIKGoal.LeftHand));
			// With the left target cleared, the water at the actor's own height 0 and a start
			// height of -1, the right-hand weight is 0.5, halfway from -1 to 1.
			mm.leftHandTarget = null;
			mm.water = go.transform;
			mm.blendStartHeight = -1f;
			Loop.Run(1);
			Assert.Equal(0.5f, anim.GetIKPositionWeight(AvatarIKGoal.RightHand), 4);
		}

		[Fact]
		public void AmySingFadeBloomsInAndCrossfades()
		{
			GameObject go = new GameObject("AmySing");
			// The object stays inactive while the sounds and bloom are wired, so the fade starts
			// with them in place.
			go.SetActive(false);
			ManagedSound close = Sound("Close", "c"), distant = Sound("Distant", "d");
			close.transform.SetParent(go.transform);
			distant.transform.SetParent(go.transform);
			FastBloom bloom = new GameObject("Cam").AddComponent<FastBloom>();
			bloom.intensity = 1f;
			bloom.threshhold = 0.5f;
			AmySingFade f = go.AddComponent<AmySingFade>();
			f.bloom = bloom;
			f.bloomFadeTime = 2f;
			go.SetActive(true);
			Loop.Run(2);
			// Two frames after activation, bloom intensity has risen from 1 to between 2.4 and
			// 2.5.
			Assert.InRange(bloom.intensity, 2.4f, 2.5f);
			// Crossfade(2) leaves both sounds near half volume after 1 s. By 2.2 s, bloom is back
			// at 1 with threshold 0.5.
			f.Crossfade(2);
			Loop.RunSeconds(1f);
			Assert.InRange(close.externalVolumeFactor, 0.45f, 0.55f);
			Assert.InRange(distant.externalVolumeFactor, 0.45f, 0.55f);
			Loop.RunSeconds(1.2f);
			Assert.Equal(1f, bloom.intensity, 4);
			Assert.Equal(0.5f, bloom.threshhold, 4);
			// FadeOut over 2 s leaves the close sound paused.
			f.FadeOut();
			Loop.RunSeconds(2f);
			Assert.True(close.isPaused);
		}

		[Fact]
		public void HouseFireIgnitesFlamesInTurn()
		{
			// Each fire starts inactive with its renderer disabled and a child crackle sound.
			GameObject[] fires = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				fires[i] = new GameObject("Fire" + i, typeof(MeshRenderer));
				fires[i].GetComponent<Renderer>().enabled = false;
				Sound("Crackle" + i, "fire").transform.SetParent(fires[i].transform);
				fires[i].SetActive(false);
			}
			HouseFire h = Make<HouseFire>();
			h.fires = fires;
			// Interact lights fire 0 at once. The next fires follow roughly every 0.5 s, and each
			// becomes active in turn.
			h.Interact();
			Assert.True(fires[0].activeSelf && fires[0].GetComponent<Renderer>().enabled);
			Assert.False(fires[1].activeSelf);
			Loop.RunSeconds(0.55f);
			Assert.True(fires[1].activeSelf);
			Assert.False(fires[2].activeSelf);
			Loop.RunSeconds(0.5f);
			Assert.True(fires[2].activeSelf);
			Assert.Equal("fire", Clip(fires[2].GetComponentInChildren<ManagedSound>()));
		}
	}
}
