/*
 * Tests the star effects: whisp particle systems and their attractor driver, LivingParticle's
 * point buffer, and the two star formations. The formation tests step through Void, Explore,
 * Select, shake and Observation using Press and Mouse X. A shared Attractor helper and attractor
 * settings rows built by Row are used by both formations. The tests expect a formation to copy row
 * 0 into the attractor when a star is selected, to push d to 4.7 as shaking builds, and to ease
 * into row 1 after the second press.
 */
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.AstrolabeRadiationStars
{
	public class StarTests : StarScene
	{
		static MeshFilter PointMesh(string name, Transform parent, params Vector3[] verts)
		{
			MeshFilter f = Make<MeshFilter>(name, parent);
			f.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
			// The mesh holds only vertices; the formations read them as star positions.
			f.sharedMesh = new Mesh { vertices = verts };
			return f;
		}

		static StrangeAttractor Attractor()
		{
			GameObject go = Off("Attractor");
			StrangeAttractor a = go.AddComponent<StrangeAttractor>();
			a.particleCount = 20;
			a.material = Mat("attractor");
			go.SetActive(true);
			return a;
		}

		/// <summary>
		/// Only a, d and f differ between rows. The tests check that the attractor takes row 0's a
		/// on select and row 1's a, d and f after the second press.
		/// </summary>
		static StrangeAttractorSettings Row(float a, float d, float f) { return new StrangeAttractorSettings { a = a, b = -2f, c = -1.2f, d = d, e = 0.95f, f = f }; }

		[Fact]
		public void WhispsFollowAttractorDriverOnCameraParticleSystems()
		{
			Camera cam = MainCamera();
			GameObject w = Off("Whisp");
			w.transform.localScale = Vector3.one * 2f;
			WhispSystem ws = w.AddComponent<WhispSystem>();
			ws.whispCountMax = 3;
			ws.lineMat = Mat("whisp");
			ws.thickLineMat = Mat("ribbon");
			ws.thickMoveMode = SpiritParticles2.MoveMode.FollowDriver;
			ws.lineMoveMode = SpiritParticles2.MoveMode.Acceleration;
			ws.attractorTarget = new GameObject("Target").transform;
			ws.attractorTarget.position = new Vector3(5f, 0f, 0f);
			ws.attractorDriver = new GameObject("Driver").transform;
			w.SetActive(true);
			Loop.Run(2);
			SpiritParticles2[] sys = cam.GetComponents<SpiritParticles2>();
			// The whisp system is expected to add four SpiritParticles2 components to the main
			// camera rather than to itself.
			Assert.Equal(4, sys.Length);
			Assert.Equal(0.2f, sys[0].thickLineWidth, 5);
			Loop.Run(30);
			Assert.InRange(ws.attractorDriver.position.x, 0.001f, 5f);
			Assert.Equal(ws.attractorDriver.position, sys[0].driverPos);
			// The second system's driver is expected to appear among the first system's first
			// particle points, chaining the thick line to the lines.
			Assert.Contains(sys[1].driverPos, sys[0].livingParticles[0].points);
			Assert.Contains(sys[1].livingParticles, p => p.isEnabled && p.points.Count == 2);
		}

		[Fact]
		public void LivingParticleKeepsItsLastPoints()
		{
			LivingParticle pair = new LivingParticle();
			pair.Init();
			pair.NewPoint(Vector3.one); pair.NewPoint(Vector3.up); pair.NewPoint(Vector3.right);
			// Only the last two points are kept, so the first point is dropped.
			Assert.Equal(new[] { Vector3.up, Vector3.right }, pair.points.ToArray());
			pair.points.Add(Vector3.zero);
			// A buffer pushed to three points by hand is expected to make NewPoint log "Logic
			// bug".
			pair.NewPoint(Vector3.forward);
			Assert.Contains("Logic bug", Logs);
		}

		[Fact]
		public void ExploreSelectShakeThrowObserve()
		{
			Camera cam = MainCamera();
			Make<PlayerInput>("GameEngine");
			Transform soup = new GameObject("StarSoup").transform;
			PointMesh("Galaxy", soup, new Vector3(2f, 0f, 0f), new Vector3(0f, 0f, 3f));
			PointMesh("GalaxyMask", soup, Vector3.zero, Vector3.zero);
			GameObject sgo = Off("Formation");
			sgo.transform.position = new Vector3(2f, 0f, 0.3f);
			StarFormation sf = sgo.AddComponent<StarFormation>();
			sf.starSoup = soup;
			sf.starPrefab = Prefab("Marker");
			sf.attractor = Attractor();
			sf.attractorSettingses = new[] { Row(-2f, 2f, 1.7f), Row(1f, -1f, 0.5f) };
			sgo.SetActive(true);
			Loop.RunSeconds(2.1f);
			Assert.Equal(StarFormation.FormationState.Void, sf.formationState);
			Loop.RunSeconds(2f);
			Assert.Equal(StarFormation.FormationState.Explore, sf.formationState);
			Assert.Equal(0, sf.selectionID);
			// The formation sits at (2,0,0.3) and the nearest galaxy vertex is (2,0,0), so star 0
			// is expected at distance 0.3.
			Assert.Contains(Logs, l => l.StartsWith("Selecting id 0, distance 0.3"));
			Transform marker = soup.GetChild(0).GetChild(0);
			Assert.True(marker.gameObject.activeSelf);
			Assert.Equal(new Vector3(2f, 0f, 0f), marker.position);

			Press();
			Assert.Equal(StarFormation.FormationState.Select, sf.formationState);
			Assert.Equal(-2f, sf.attractor.a);
			Loop.RunSeconds(1.1f);
			// After selection the attractor is expected to rise 0.5 above the selected marker.
			Assert.Equal(new Vector3(2f, 0.5f, 0f), sf.attractor.transform.position);
			Input.SetAxis("Mouse X", 1f);
			Loop.RunSeconds(1.5f);
			Assert.InRange(sf.nebulaCreationShake, 0.1f, 1.5f);
			// As shaking grows from 0.5 to 2, f is expected to move from 0.01 to 0.67.
			Assert.Equal(Mathf.Lerp(0.01f, 0.67f, Mathf.InverseLerp(0.5f, 2f, sf.nebulaCreationShake)), sf.attractor.f, 4);
			Loop.RunSeconds(5f);
			Assert.True(sf.nebulaCreationShake >= 4f);
			Assert.Equal(4.7f, sf.attractor.d);
			Input.SetAxis("Mouse X", 0f);
			Press();
			Loop.RunSeconds(0.8f);
			Assert.Equal(1f, sf.attractor.a, 4);
			Assert.Equal(0.5f, sf.attractor.f, 4);
			Loop.RunSeconds(1.1f);
			Assert.Equal(StarFormation.FormationState.Observation, sf.formationState);
			Loop.RunSeconds(5.1f);
			Assert.Equal(new Vector3(2f, 1.5f, 0f), sf.attractor.transform.position);
			// In Observation the attractor rests 1.5 above the marker and bobs its y scale by
			// 0.04.
			Assert.Equal(1f + Mathf.Sin(2f * (Time.time + 1.423f)) * 0.04f, sf.attractor.transform.localScale.y, 4);
			LivingParticle lp = cam.GetComponent<SpiritParticles2>().livingParticles[3];
			// The last point of a living particle must stay within 4 units of the attractor, in
			// its local space.
			Assert.True(lp.points.Count > 0 && sf.attractor.transform.InverseTransformPoint(lp.points[lp.points.Count - 1]).magnitude < 4f);
		}

		[Fact]
		public void StardustFadesInThenJalmeraThenNebulaUnrolls()
		{
			MainCamera();
			Make<PlayerInput>("GameEngine");
			MeshFilter dust = PointMesh("Dust", null, new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(-1f, 0f, 0f));
			GameObject jal = new GameObject("Jalmera");
			jal.SetActive(false);
			GameObject sgo = Off("Formation2");
			sgo.transform.position = new Vector3(0f, 1f, 0f);
			StarFormation2 sf = sgo.AddComponent<StarFormation2>();
			sf.stardustMesh = dust;
			sf.jalmera = jal.transform;
			sf.attractor = Attractor();
			sf.attractorSettingses = new[] { Row(-2f, 2f, 1.7f), Row(1f, -1f, 0.5f) };
			sgo.SetActive(true);
			Loop.Run(2);
			Assert.False(dust.GetComponent<Renderer>().enabled);
			Material m = dust.GetComponent<Renderer>().material;
			// The dust is expected to stay hidden and transparent at first, then show and fade in
			// to 0.75 alpha while its vertices drift less than 0.4.
			Assert.Equal(0f, m.GetColor("_TintColor").a);
			Loop.RunSeconds(2.1f);
			Assert.True(dust.GetComponent<Renderer>().enabled);
			Vector3 before = dust.sharedMesh.vertices[0];
			Loop.RunSeconds(2.1f);
			Assert.Equal(0.75f, m.GetColor("_TintColor").a, 3);
			Vector3 moved = dust.sharedMesh.vertices[0] - before;
			Assert.True(moved.magnitude > 0f && moved.magnitude < 0.4f);
			Loop.RunSeconds(1f);
			Assert.True(jal.activeSelf);

			// The formation is driven by messages here instead of by its own timer, one frame
			// apart.
			sgo.SendMessage("GoToFormation");
			Loop.Run(1);
			sgo.SendMessage("GoToNebula");
			Loop.Run(1);
			Assert.True(sf.attractor.enabled);
			Input.SetAxis("Mouse X", 1f);
			Loop.RunSeconds(7f);
			Assert.Equal(4.7f, sf.attractor.d);
			Input.SetAxis("Mouse X", 0f);
			Loop.RunSeconds(8f);
			Press();
			Loop.RunSeconds(0.8f);
			Assert.Equal(1f, sf.attractor.a, 4);
			Assert.Equal(-1f, sf.attractor.d, 4);
			Loop.RunSeconds(5.2f);
			// The formation sits at y 1, and the attractor is expected to end 2 above it, at
			// (0,3,0).
			Assert.Equal(new Vector3(0f, 3f, 0f), sf.attractor.transform.position);
		}
	}
}
