/*
 * Runs small visual-effect components for a few frames each and checks what they write to
 * materials, transforms, meshes, lights and agents. Each test builds its objects with the
 * EffectScene helpers, advances Loop by frames or seconds, and reads the results back. Many
 * expected values are worked out from the frame count, such as per-frame UV scrolling, exponential
 * fades and sine waves. Several tests also check the captured logs list.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using IxdaRen.DynamicWaterSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests.VisualEffects
{
	// Material, transform, mesh and small component effects.
	public class EffectsTests : EffectScene
	{
		[Fact]
		public void RainScrollsAndFadesItsAlpha_UVsScrollEveryMaterial()
		{
			Renderer r = Rend<MeshRenderer>("Rain", Mat("Rain"));
			AnimateRain rain = r.gameObject.AddComponent<AnimateRain>();
			rain.velocity = new Vector2(0.1f, 0f); rain.fadeInSeconds = 1f;
			rain.TurnOn();
			// 30 frames at 0.1 per frame scroll the offset to 3. Alpha 0.5 is half of the
			// one-second fade-in, which puts 30 frames at half a second.
			Loop.Run(30);
			Near(r.material.mainTextureOffset.x, 3f);
			Near(r.material.GetColor("_RainAlpha").a, 0.5f);
			rain.TurnOff();
			// A quarter second after TurnOff the alpha reads 0.75.
			Loop.Run(15);
			Near(r.material.GetColor("_RainAlpha").a, 0.75f);
			Renderer u = Rend<MeshRenderer>("Sea", Mat("A"), Mat("B"));
			u.gameObject.AddComponent<AnimateUVs>().velocity = new Vector2(0f, 0.5f);
			// Four frames at 0.5 per frame move every shared material's offset to 2.
			Loop.Run(4);
			foreach (Material m in u.sharedMaterials) Near(m.mainTextureOffset.y, 2f);
		}

		[Fact]
		public void FlickerFadesOffCentreAndBehind_GlowFollowsFacing()
		{
			MainCam();
			Transform lamp = new GameObject("Lamp").transform;
			lamp.position = new Vector3(0f, 0f, 10f);
			Material m = Mat("Glow");
			m.SetColor("_TintColor", new Color(1f, 1f, 1f, 0f));
			Renderer fr = Rend<MeshRenderer>("Flare", m);
			fr.transform.SetParent(lamp, false);
			Flicker f = fr.gameObject.AddComponent<Flicker>();
			Loop.Run(1);
			// Straight ahead and in front of the camera, the flare's tint alpha is 0.9.
			Near(fr.material.GetColor("_TintColor").a, 0.9f);
			lamp.position = new Vector3(3f, 0f, 10f);
			Loop.Run(1);
			// Off centre, the alpha falls linearly to 0 at the screen edge: view.x 0.5 gives 0.9,
			// 0.75 gives 0.45, and 0 or 1 gives 0.
			Near(fr.material.GetColor("_TintColor").a, Mathf.Lerp(0.9f, 0f, Mathf.Abs(f.view.x - 0.5f) * 2f));
			Assert.InRange(fr.material.GetColor("_TintColor").a, 0.1f, 0.85f);
			lamp.position = new Vector3(0f, 0f, -10f);
			Loop.Run(1);
			// Behind the camera the alpha is exactly 0.
			Assert.Equal(0f, fr.material.GetColor("_TintColor").a);
			Renderer g = Rend<MeshRenderer>("Plane", m);
			g.transform.position = new Vector3(0f, 0f, 10f);
			g.gameObject.AddComponent<GlowPlaneFadeOnTurn>();
			Loop.Run(60);
			// The alpha starts at 0 and each frame closes 1/180 of the gap to 1, so after 60
			// frames it is 1 − (179/180)^60 ≈ 0.284.
			Near(g.material.GetColor("_TintColor").a, 1f - Mathf.Pow(1f - 1f / 180f, 60f));
		}

		[Fact]
		public void MaterialLerpTweensAndCutscenesSetSwapAndQueue()
		{
			Material m = Mat("Falls");
			Renderer r = Rend<MeshRenderer>("Falls", m);
			MaterialLerp ml = r.gameObject.AddComponent<MaterialLerp>();
			// A linear tween of _Cutoff toward 1 reads about 0.5 at half a second and exactly 1 by
			// 1.1 seconds, so the tween lasts about a second.
			ml.propertyName = "_Cutoff"; ml.floatTarget = 1f; ml.easeType = EaseType.Linear;
			ml.Interact();
			Loop.RunSeconds(0.5f);
			Near(m.GetFloat("_Cutoff"), 0.5f, 0.03f);
			Loop.RunSeconds(0.6f);
			Assert.Equal(1f, m.GetFloat("_Cutoff"));
			SetShaderProperty sp = r.gameObject.AddComponent<SetShaderProperty>();
			sp.shouldUseSharedMaterials = true; sp.propertyName = "_Fade";
			Loop.Run(1);
			sp.floatValue = 0.4f;
			sp.SetFloat();
			// With shouldUseSharedMaterials the value lands on the shared material, so it is read
			// back from there.
			m = r.sharedMaterial;
			Assert.Equal(0.4f, m.GetFloat("_Fade"));
			// With this flag the float replaces only the alpha of _Color: red stays red, with
			// alpha 0.2.
			sp.shouldUseFloatToChangeColorAlpha = true; sp.propertyName = "_Color"; m.color = Color.red; sp.floatValue = 0.2f;
			sp.SetFloat();
			Assert.Equal(new Color(1f, 0f, 0f, 0.2f), m.color);
			Material mist = Mat("Mist"), spray = Mat("Spray");
			SetShaderProperty both = Rend<MeshRenderer>("Falls2", mist, spray).gameObject.AddComponent<SetShaderProperty>();
			both.shouldUseSharedMaterials = true; both.propertyName = "_Fade"; both.floatValue = 0.6f;
			Loop.Run(1);
			both.SetFloat();
			// The renderer's second material gets the value too.
			Assert.Equal(0.6f, spray.GetFloat("_Fade"));
			Material on = Mat("On"), off = Mat("Off");
			Renderer a = Rend<MeshRenderer>("Door", Mat("x"), Mat("y")), child = Rend<MeshRenderer>("Knob", Mat("z"));
			child.transform.SetParent(a.transform, false);
			SwapMaterials sw = Make<SwapMaterials>();
			sw.includeChildRenderers = true;
			// One swap set names the door; includeChildRenderers extends it to the knob.
			sw.swapSets = new[] { new MaterialSwapSet { material = on, materialRestore = off, renderers = new[] { a.gameObject } } };
			sw.Interact();
			// Every material slot on the door becomes the on material; InteractRestore puts the
			// restore material on the knob.
			Assert.Equal(new[] { on, on }, a.sharedMaterials);
			Assert.Same(on, child.sharedMaterial);
			sw.InteractRestore();
			Assert.Same(off, child.sharedMaterial);
		}

		[Fact]
		public void RenderQueueReappliedOnNewMaterial_ModelsAndShadowsSwitch()
		{
			Renderer r = Rend<MeshRenderer>("Water", Mat("W"));
			SetRenderQueue q = r.gameObject.AddComponent<SetRenderQueue>();
			// Adding SetRenderQueue applies 3000 at once and logs a line.
			Assert.Equal(3000, r.material.renderQueue);
			Assert.Contains("Updated render queue on shared material", logs);
			logs.Clear();
			Loop.Run(3);
			// No log while the material stays the same; assigning a new material gets 3000 again
			// with exactly one log.
			Assert.Empty(logs);
			r.material = Mat("New");
			Loop.Run(1);
			Assert.Equal(3000, r.material.renderQueue);
			Assert.Single(logs);
			Mesh first = new Mesh(), second = new Mesh();
			SwitchModels sm = r.gameObject.AddComponent<SwitchModels>();
			MeshFilter mf = r.gameObject.AddComponent<MeshFilter>();
			sm.firstModel = first; sm.secondModel = second;
			sm.SecondModel();
			Assert.Same(second, mf.sharedMesh);
			SkinnedMeshRenderer body = Make<SkinnedMeshRenderer>("Body");
			body.castShadows = false;
			SkinnedMeshRendererShadows sh = Make<SkinnedMeshRendererShadows>();
			sh.renderers = new[] { body };
			sh.TurnOnShadows();
			Assert.True(body.castShadows);
			// TurnOnShadows turns on shadow casting for each listed renderer and logs a line that
			// starts with "TurnOnShadows: ".
			Assert.Contains(logs, l => l.StartsWith("TurnOnShadows: "));
		}

		[Fact]
		public void GlobalNoiseAboutTwelveTimesASecond_ScriptTimeEveryStep()
		{
			SetShaderRandom s = Make<SetShaderRandom>();
			s.sendScriptTime = true;
			int changes = 0;
			float last = Shader.GetGlobalFloat("_Noise");
			for (int i = 0; i < 60; i++)
			{
				Loop.Run(1);
				float n = Shader.GetGlobalFloat("_Noise");
				// Each new _Noise value stays within about a second of Time.time.
				if (n != last) { changes++; Assert.InRange(n, Time.time - 1.1f, Time.time + 1f); }
				last = n;
			}
			// 9 to 13 changes over 60 frames, about twelve a second.
			Assert.InRange(changes, 9, 13);
			// _ScriptTime equals Time.fixedTime after each step.
			Assert.Equal(Time.fixedTime, Shader.GetGlobalFloat("_ScriptTime"));
		}

		[Fact]
		public void ShadowDistanceFollowsCameraInsideZone_ExitRestores()
		{
			Camera cam = MainCam();
			cam.transform.position = new Vector3(0f, 0f, -8f);
			Sunshine sun = Make<Sunshine>();
			ShadowLightDistanceControl z = Make<ShadowLightDistanceControl>();
			z.distanceFactor = 1.5f;
			BoxCollider player = Make<BoxCollider>("Player");
			player.tag = "Player";
			z.SendMessage("OnTriggerEnter", player);
			z.SendMessage("OnTriggerStay", player);
			// The camera is 8 units from the origin, where the zone and the sun sit; 8 ×
			// distanceFactor 1.5 = 12.
			Assert.Equal(12f, sun.CustomLightDistance, 3);
			sun.gameObject.SetActive(false);
			cam.transform.position = new Vector3(0f, 0f, -2f);
			z.SendMessage("OnTriggerStay", player);
			// With the Sunshine object inactive, the stored length stays 12 even though the camera
			// is now 2 units away.
			Assert.Equal(12f, z.currentLightLength, 3);
			z.SendMessage("OnTriggerExit", player);
			// Leaving the zone sets the light distance to 20.
			Assert.Equal(20f, sun.CustomLightDistance);
		}

		[Fact]
		public void ScaleExploderTweensTargetsAndRestores()
		{
			Renderer piece = Rend<MeshRenderer>("Piece", Mat("P"));
			ScaleExploder x = Make<ScaleExploder>();
			x.targets = new[] { new ScaleTarget { targets = new[] { piece.transform }, scaleTo = Vector3.one * 3f } };
			x.Interact();
			Loop.RunSeconds(0.5f);
			// Scale goes from 1 toward 3 and is about 2 at half a second, so the tween lasts about
			// a second.
			Near(piece.transform.localScale.x, 2f, 0.05f);
			Loop.RunSeconds(0.6f);
			Assert.Equal(Vector3.one * 3f, piece.transform.localScale);
			piece.enabled = false;
			// Restore turns the piece's renderer back on at once and tweens its scale back to one.
			x.InteractRestore();
			Assert.True(piece.enabled);
			Loop.RunSeconds(1.1f);
			Assert.Equal(Vector3.one, piece.transform.localScale);
		}

		[Fact]
		public void SinkTurnsOffBuoyancyAndPullsTheFloatDown()
		{
			Rigidbody body = Make<Rigidbody>("Float");
			body.isKinematic = true; body.useGravity = false;
			BuoyancyForce b = body.gameObject.AddComponent<BuoyancyForce>();
			ManageBuoyancyForce mb = body.gameObject.AddComponent<ManageBuoyancyForce>();
			BoxCollider box = Make<BoxCollider>("Hull", body.transform);
			box.isTrigger = true;
			// Sink turns off buoyancy, sets density 2000 and makes the body dynamic. A second
			// later the body falls and spins about +x. After another 1.1 seconds the hull collider
			// is no longer a trigger.
			mb.Sink();
			Assert.False(b.enabled);
			Assert.Equal(2000f, b.Density);
			Assert.False(body.isKinematic);
			Loop.RunSeconds(1f);
			Assert.True(body.velocity.y < -1f);
			Assert.True(body.angularVelocity.x > 0f);
			Assert.True(box.isTrigger);
			Loop.RunSeconds(1.1f);
			Assert.False(box.isTrigger);
		}

		[Fact]
		public void SineWaveOffsetsVerticesFromTheOriginals_BoundsFollowTransform()
		{
			MeshFilter mf = Make<MeshFilter>("Flag");
			Vector3[] orig = { new Vector3(0f, 1f, 0f), new Vector3(2f, 1f, 0f), new Vector3(0f, 1f, 2f) };
			mf.mesh.vertices = orig;
			mf.mesh.triangles = new[] { 0, 1, 2 };
			MeshAnimSine s = mf.gameObject.AddComponent<MeshAnimSine>();
			s.axisOfWaves = MeshAnimSine.AxisOfEffect.X;
			Loop.Run(1);
			// The first frame leaves the vertices as given.
			Assert.Equal(orig, mf.mesh.vertices);
			for (int f = 0; f < 3; f++)
			{
				Loop.Run(1);
				Vector3[] v = mf.mesh.vertices;
				// Each vertex's y is its original 1 plus 0.015·sin((time + 0.1·x)·3), so the
				// vertex at x 2 runs 0.2 seconds ahead in phase of those at x 0.
				for (int i = 0; i < 3; i++) Near(v[i].y, 1f + Mathf.Sin((Time.time + orig[i].x * 0.1f) * 3f) * 0.015f, 1e-4f);
			}
			SkinnedMeshRenderer skin = Make<SkinnedMeshRenderer>("Hair");
			skin.transform.localPosition = new Vector3(1f, 2f, 3f);
			MeshBoundsCenterForcedToTransformPosition mb = skin.gameObject.AddComponent<MeshBoundsCenterForcedToTransformPosition>();
			mb.cube = new GameObject("Cube").transform;
			Loop.Run(2);
			// The local bounds are centred on the transform's local position with size 2, and the
			// cube follows the world bounds centre.
			Assert.Equal(new Bounds(new Vector3(1f, 2f, 3f), Vector3.one * 2f), skin.localBounds);
			Assert.Equal(skin.bounds.center, mb.cube.localPosition);
		}

		[Fact]
		public void TransformBehavioursTurnAndPlace()
		{
			Camera cam = MainCam();
			cam.transform.position = new Vector3(10f, 5f, 0f);
			Rotate rot = Make<Rotate>();
			RotateLight rl = Make<RotateLight>(); rl.rotSpeed = 30f;
			OVRWaitCursor cur = Make<OVRWaitCursor>();
			RotateTowardsCamera face = Make<RotateTowardsCamera>();
			RotateBasedOnDirectionOfTravel trav = Make<RotateBasedOnDirectionOfTravel>();
			SetElevation el = Make<SetElevation>(); el.transform.position = new Vector3(4f, 9f, 4f); el.elevation = 2f;
			Rigidbody body = Make<Rigidbody>("Boat"); body.useGravity = false;
			TorqueToMatchRot tq = body.gameObject.AddComponent<TorqueToMatchRot>();
			tq.drivingTarget = new GameObject("Cam").transform; tq.drivingTarget.rotation = Quaternion.Euler(0f, 30f, 0f);
			GameObject fpsGo = new GameObject("FPS"); fpsGo.SetActive(false);
			AC.KickStarter.sysazaFPS = fpsGo.AddComponent<TDCFPS>();
			fpsGo.transform.position = new Vector3(1f, 0f, 0f);
			MirrorCamera mirror = Make<MirrorCamera>(); mirror.transform.position = new Vector3(0f, 0f, 1f);
			Loop.Run(1);
			// SetElevation replaces only y: (4,9,4) becomes (4,2,4).
			Assert.Equal(new Vector3(4f, 2f, 4f), el.transform.position);
			trav.transform.position = new Vector3(0f, 0f, -1f);
			Loop.RunSeconds(1f);
			// Rotate turns 2 degrees a second about y, RotateLight turns rotSpeed 30 a second, and
			// the wait cursor turns −60 a second about z.
			Near(rot.transform.eulerAngles.y, 2f * Time.time);
			Near(rl.transform.eulerAngles.y, 30f * Time.time);
			Near(cur.transform.eulerAngles.z, 360f - 60f * Time.time);
			// The camera at (10,5,0) lies along +x from the origin, so turning toward it gives yaw
			// 90.
			Near(face.transform.eulerAngles.y, 90f, 0.01f);
			// Moving from the origin to (0,0,-1) is travel along −z, so the yaw is 180.
			Near(trav.transform.eulerAngles.y, 180f, 0.01f);
			// Yaw 315 matches the direction (−1,0,1) from the FPS rig at (1,0,0) to the mirror at
			// (0,0,1).
			Near(mirror.transform.localEulerAngles.y, 315f, 0.01f);
			Near(mirror.transform.localEulerAngles.x, 10f, 0.01f);
			// Torque turns the body toward the target's 30-degree yaw.
			Assert.True(body.angularVelocity.y > 0.5f);
			RotateWaypoint wp = Make<RotateWaypoint>();
			wp.target = new GameObject("Guide").transform; wp.localRotation = new Vector3(0f, 45f, 0f);
			BoxCollider human = Make<BoxCollider>("Walker");
			wp.SendMessage("OnTriggerEnter", human);
			// An untagged walker leaves the guide alone; a Human-tagged one applies localRotation.
			Assert.Equal(Quaternion.identity, wp.target.localRotation);
			human.tag = "Human";
			wp.SendMessage("OnTriggerEnter", human);
			Near(wp.target.localEulerAngles.y, 45f, 0.01f);
		}

		[Fact]
		public void ProjectorPulse_PoseSample_AgentFlags()
		{
			Projector p = Make<Projector>();
			p.fieldOfView = 40f;
			p.gameObject.AddComponent<ProjecterFOVLerp>();
			Loop.RunSeconds(1f);
			// The field of view dips up to 15% below 40 along a sine of real time; at π/2 seconds
			// it would be 34.
			Near(p.fieldOfView, 40f * (1f - 0.15f * Mathf.Sin(Time.realtimeSinceStartup)), 0.001f);
			Animation anim = Make<Animation>("Sleeper");
			ResetAnimationTime rt = anim.gameObject.AddComponent<ResetAnimationTime>();
			rt.animationClip = new AnimationClip { name = "Lie" }; rt.sampleAt = 0.4f;
			Loop.Run(1);
			// The clip is not in the Animation's list, so a line is logged, yet the state is still
			// sampled at 0.4 and left disabled.
			Assert.Contains(logs, l => l.StartsWith("Trying to play an animation : Lie but it isn't in the animation list"));
			Assert.Equal(0.4f, anim["Lie"].time);
			Assert.False(anim["Lie"].enabled);
			UnityEngine.NavMeshAgent agent = Make<UnityEngine.NavMeshAgent>("Dog");
			SetAgentUpdate su = agent.gameObject.AddComponent<SetAgentUpdate>();
			su.shouldUpdateRotation = false;
			Loop.Run(1);
			// Each flag reaches the agent on the next frame.
			Assert.False(agent.updateRotation);
			Assert.True(agent.updatePosition);
			su.shouldUpdatePosition = false;
			Loop.Run(1);
			Assert.False(agent.updatePosition);
		}
	}
}
