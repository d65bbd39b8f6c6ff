/*
 * Tests hospital props on the AC engine: RockChair rocking and its timeout cutscene,
 * AnimatorParameterEngine button mashing, TextureLoader's shared-texture counting,
 * MaterialBatchTextureUtil's blits and TimeToy's easing. Cutscenes made by Cut are CountCut
 * instances that record how often they were started. The tests read that count to check a cutscene
 * fires exactly once.
 */
using System.Linq;
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.HospitalTerminalMoon
{
	public class HospitalPropTests : HospitalScene
	{
		[Fact]
		public void RockingPushesChairDrivesAnimatorsAndTimesOut()
		{
			Engine();
			RockChair c = Make<RockChair>();
			Rigidbody rb = c.gameObject.AddComponent<Rigidbody>();
			rb.useGravity = false;
			c.rockForce = 1f; c.minRockDistance = c.maxRockDistance = 1f; c.minNormalizedTime = 0.1f;
			c.pin = new GameObject("Pin").transform;
			c.chairAnimator = Make<Animator>("A1");
			c.chairAnimator2 = Make<Animator>("A2");
			c.animationStateName = "Rock";
			c.rockedTimeout = 3f;
			c.cutsceneTimeout = Cut();
			Loop.Run(1);
			c.TurnOn();
			Input.SetButton("InteractionA", true);
			// Holding InteractionA for two frames counts one rock and pushes the chair toward +z.
			Loop.Run(2);
			Input.SetButton("InteractionA", false);
			Loop.RunSeconds(1f);
			Assert.Equal(1f, c.rockCount);
			Assert.True(rb.velocity.z > 0f);
			float expect = Mathf.Clamp(1f - c.rockValue, 0.1f, 0.9f);
			// rockValue maps z from 1 to −1 onto 0 to 1, so z 0 gives 0.5. The second animator's
			// normalized time is 1 − rockValue clamped to 0.1..0.9.
			Assert.Equal(Mathf.InverseLerp(1f, -1f, c.transform.position.z), c.rockValue, 2);
			Assert.Equal(expect, c.chairAnimator2.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
			Loop.RunSeconds(2.5f);
			// The 3 s rockedTimeout starts the timeout cutscene once, and two more idle seconds do
			// not start it again.
			Assert.Equal(1, ((CountCut)c.cutsceneTimeout).runs);
			Loop.RunSeconds(2f);
			Assert.Equal(1, ((CountCut)c.cutsceneTimeout).runs);
			c.SendRockCount();
			Assert.Contains(Logs, l => l.Contains("HospitalTime") && l.Contains("RockCount"));
		}

		[Fact]
		public void MashingRaisesParameterToPeakThenDecays()
		{
			Engine();
			AnimatorParameterEngine e = Make<AnimatorParameterEngine>();
			e.animator = Make<Animator>("A");
			e.secondAnimator = Make<Animator>("B");
			e.parameter = "Push";
			e.buttonFactor = 2f;
			e.cutsceneAtPeakValue = Cut("peak");
			e.cutsceneUsed = Cut("used");
			e.resetValue = 0.2f;
			Loop.Run(1);
			e.TurnOn();
			for (int i = 0; i < 14; i++)
			{
				// Fourteen frames alternating down and up make seven presses, enough to mark the
				// engine used and to reach the peak cutscene 0.6 s later. Both animators carry the
				// same value, which decays afterwards and reads 0 after TurnOff.
				Input.SetButton("InteractionA", i % 2 == 0);
				Loop.Run(1);
			}
			Assert.True(e.hasUsed);
			Assert.Equal(1, ((CountCut)e.cutsceneUsed).runs);
			Loop.RunSeconds(0.6f);
			Assert.Equal(1, ((CountCut)e.cutsceneAtPeakValue).runs);
			Assert.Equal(e.animator.GetFloat("Push"), e.secondAnimator.GetFloat("Push"));
			Loop.RunSeconds(2f);
			Assert.True(e.animator.GetFloat("Push") < 1f);
			e.TurnOff();
			Assert.Equal(0f, e.animator.GetFloat("Push"));
		}

		[Fact]
		public void SharedTextureIsCountedAndUnloadedWithItsLastUser()
		{
			TextureLoader tl = Make<TextureLoader>();
			tl.blank = new Texture2D(1, 1) { name = "blank" };
			tl.items = new TextureLoadItem[0];
			Material a = new Material(Shader.Find("A")), b = new Material(Shader.Find("B"));
			foreach (Material m in new[] { a, b }) { m.SetTexture("_LightMap", new Texture2D(1, 1) { name = "lm" }); tl.AddMaterial(m); }
			// AddMaterial swaps each texture for the blank and records its path as a new item, the
			// second material's at index 1. FillMaterial loads both into one shared texture, which
			// is unloaded only when the last material using it is cleared.
			Assert.Equal(tl.blank, a.GetTexture("_LightMap"));
			Assert.Equal("lm", tl.items[1].slots[0].texturePath);
			tl.FillMaterial(a);
			tl.FillMaterial(b);
			Loop.Run(3);
			Assert.Equal("lm", a.GetTexture("_LightMap").name);
			Assert.Same(a.GetTexture("_LightMap"), b.GetTexture("_LightMap"));
			tl.ClearMaterial(a);
			Assert.DoesNotContain(Logs, l => l.StartsWith("Unload Texture"));
			tl.ClearMaterial(b);
			Assert.Contains(Logs, l => l.StartsWith("Unload Texture: lm"));
			Assert.Equal(tl.blank, b.GetTexture("_LightMap"));
		}

		[Fact]
		public void BatchBlitsTexturesIntoRenderTexturesPastAMaterialWithout()
		{
			MaterialBatchTextureUtil u = Make<MaterialBatchTextureUtil>();
			u.conversionMaterial = new Material(Shader.Find("Gamma"));
			Material bare = new Material(Shader.Find("A")), lit = new Material(Shader.Find("B"));
			lit.SetTexture("_MainTex", new Texture2D(1, 1));
			// The material without a _MainTex comes first, and the batch still goes on to replace
			// the second one's texture with a RenderTexture.
			u.items = new[] { new MaterialBatchItem { material = new[] { bare } }, new MaterialBatchItem { material = new[] { lit } } };
			Loop.Run(1);
			Assert.IsType<RenderTexture>(lit.GetTexture("_MainTex"));
		}

		[Fact]
		public void TimeToyEasesBlockToStage()
		{
			TimeToy t = Make<TimeToy>();
			t.block = new GameObject("Block").transform;
			t.blockEndPos = new Vector3(0f, 0f, 12f);
			Loop.Run(1);
			t.SetStage(4);
			// After ten seconds of easing, stage 4 leaves the block at z 3 on the way to the
			// 12-unit end position.
			Loop.RunSeconds(10f);
			Near(new Vector3(0f, 0f, 3f), t.block.localPosition, 0.01f);
		}
	}
}
