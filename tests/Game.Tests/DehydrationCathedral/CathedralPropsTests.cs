/*
 * Tests the cathedral props: light groups cued and killed by name from cutscene actions, the juice
 * cup's levitate, drop and put-back sequence, and the glow whose tint follows the distance to what
 * the camera sees. It relies on DehydrationScene for the rig, the director and the log list. Each
 * prop is made with Inactive so its fields are set before it starts.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;
using Xunit;
using LM = AC.SYSAZACathedralSceneManager.MessageToSend;

namespace Game.Tests.DehydrationCathedral
{
	public class CathedralPropsTests : DehydrationScene
	{
		/// <summary>
		/// Builds one light-manager action from the message to send, the group name and the fade
		/// length.
		/// </summary>
		static SYSAZACathedralSceneManager LightAct(LM m, string group, float fade)
		{
			SYSAZACathedralSceneManager a = ScriptableObject.CreateInstance<SYSAZACathedralSceneManager>();
			a.messageToSend = m;
			a.groupName = group;
			a.fadeTime = fade;
			return a;
		}

		[Fact]
		public void LightCueFadesItsGroupInWithoutHoldingTheCutscene()
		{
			Light a = Make<Light>("A"), b = Make<Light>("B"), nave = Make<Light>("Nave");
			a.intensity = 1.5f;
			b.intensity = 0.5f;
			Inactive<CathedralLightManager>("Lights", m => m.groups = new[] {
				new CathedralLightManager.LightGroup { name = "Altar", lights = new[] { a, b } },
				new CathedralLightManager.LightGroup { name = "Nave", lights = new[] { nave } } });
			// Starting the manager switches off every grouped light, so none of them are enabled.
			Assert.False(a.enabled || nave.enabled);
			// Choir is not a group, so the second cue only logs its name; the cutscene is expected
			// to finish without waiting for the 2 s fade.
			Cutscene c = List("Cue", LightAct(LM.CueGroupByName, "Altar", 2f), LightAct(LM.CueGroupByName, "Choir", 1f));
			c.Interact();
			Loop.Run(1);
			Assert.False(c.AreActionsRunning());
			Assert.Contains(Logs, l => l.Contains("Choir"));
			Loop.RunSeconds(1f);
			// Halfway through the 2 s fade, A's target of 1.5 gives about 0.75.
			Assert.InRange(a.intensity, 0.6f, 0.9f);
			Loop.RunSeconds(1.1f);
			// After 2.1 s each Altar light is back at its own intensity, while Nave stays at 0.
			Assert.Equal(new[] { 1.5f, 0.5f, 0f }, new[] { a.intensity, b.intensity, nave.intensity });

			// KillGroupByName with a zero fade disables the Altar lights and zeroes their
			// intensity at once.
			List("Kill", LightAct(LM.KillGroupByName, "Altar", 0f)).Interact();
			Loop.Run(1);
			Assert.False(a.enabled || b.enabled);
			Assert.Equal(0f, a.intensity);
		}

		[Fact]
		public void JuiceCupLevitatesDropsAndIsPutBack()
		{
			DehydrationSceneManager d = Director();
			DrinkFirstJuice cup = Inactive<DrinkFirstJuice>("Juice", j =>
			{
				j.transform.position = new Vector3(1, 1, 0);
				j.gameObject.AddComponent<Rigidbody>().isKinematic = true;
				j.dropPoint = new GameObject("DropPoint").transform;
				j.dropPoint.position = new Vector3(2, 0.5f, 0);
				j.dropPoint.rotation = Quaternion.Euler(0, 0, 90);
			});
			Rigidbody rb = cup.GetComponent<Rigidbody>();

			cup.Levitate();
			// Levitate lifts the cup from y = 1 to about 1.3 in 2 s, then it bobs between 1.2 and
			// 1.3 once a second.
			Loop.RunSeconds(2.05f);
			Assert.InRange(cup.transform.position.y, 1.29f, 1.31f);
			Loop.RunSeconds(1f);
			Assert.InRange(cup.transform.position.y, 1.19f, 1.21f);
			Loop.RunSeconds(1f);
			Assert.InRange(cup.transform.position.y, 1.29f, 1.31f);

			// Drop scales the cup to 1.3, hands it to gravity and gives it the drop point's
			// rotation; half a second later it has fallen below 0.4.
			cup.Drop();
			Assert.Equal(Vector3.one * 1.3f, cup.transform.localScale);
			Assert.True(!rb.isKinematic && rb.useGravity);
			Assert.True(Quaternion.Angle(cup.dropPoint.rotation, cup.transform.rotation) < 0.01f);
			Loop.RunSeconds(0.5f);
			Assert.True(cup.transform.position.y < 0.4f);

			rb.isKinematic = true; // it lies on the floor
			// PutDown marks the juice done on the director and takes the cup back to its starting
			// point within 2.1 s.
			cup.PutDown();
			Assert.True(d.IsJuiceDone);
			Loop.RunSeconds(2.1f);
			Assert.True(Vector3.Distance(new Vector3(1, 1, 0), cup.transform.position) < 0.001f);
		}

		[Fact]
		public void GlowFadesWithTheDistanceOfWhatTheCameraSees()
		{
			MakeRig(Vector3.zero);
			LightGlowVis glow = Inactive<LightGlowVis>("Glow", g =>
			{
				g.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Glow"));
				g.gameObject.AddComponent<BoxCollider>();
				g.gameObject.layer = LayerMask.NameToLayer("Special");
				g.transform.position = new Vector3(0, 0.625f, 3f);
			});
			Material m = glow.GetComponent<Renderer>().material;
			Loop.RunSeconds(3f);
			// The collider's front face at z = 2.5 is where the view meets the glow. Its distance
			// from the rig at the origin is √(0.625² + 2.5²) ≈ 2.58, so the alpha should be
			// InverseLerp(1, 4, 2.58) ≈ 0.53.
			float want = Mathf.InverseLerp(1f, 4f, Vector3.Distance(new Vector3(0, 0.625f, 2.5f), fps.transform.position));
			Assert.InRange(m.GetColor("_TintColor").a, want - 0.01f, want + 0.01f);

			// At 30 units the distance is past the 4-unit end of the range, so the alpha reaches
			// 1.
			glow.transform.position = new Vector3(0, 0.625f, 30f);
			Loop.RunSeconds(3f);
			Assert.InRange(m.GetColor("_TintColor").a, 0.99f, 1f);

			// With setColor off and a global direction, the result goes to the material's _Alpha
			// float instead of the tint.
			glow.setColor = false;
			glow.useGlobalDirection = true;
			glow.globalDirection = Vector3.right;
			glow.transform.position = new Vector3(2f, 5f, 9f);
			Loop.RunSeconds(3f);
			Assert.InRange(m.GetFloat("_Alpha"), 0.32f, 0.34f);
		}
	}
}
