/*
 * Tests CameraLook's drag limits and styles, SceneCamera's hop between hotspot camera spots, and
 * picking up, rotating and dropping an InspectableItem. Look builds the main camera inactive with
 * two styles, so CameraLook wakes with them already set: FULL_CONTROL with 30° and 20° limits and
 * a shake vector, and WIGGLE with 0.5 smoothing. SceneCamera.currentHotspot is static, so it is
 * cleared before each test.
 */
using System.Collections.Generic;
using ThatDragonCancer;
using UnityEngine;
using Xunit;

namespace Game.Tests.HintsHotspotsTags
{
	public class CameraTests : HintScene
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so this runs before each one.
		/// </summary>
		public CameraTests() { SceneCamera.currentHotspot = null; }

		static Hotspot Spot(string name, Vector3 pos, Transform parent, params GameObject[] receivers) { return ProtoTests.Spot(name, pos, parent, receivers); }

		static CameraLook Look(MouseInput mi, Transform parent)
		{
			GameObject go = new GameObject("Main Camera") { tag = "MainCamera" };
			go.transform.SetParent(parent, false);
			// The object is made inactive before its components are added, so CameraLook and
			// MouseOrbit wake only after mouseInput and the styles are set.
			go.SetActive(false);
			go.AddComponent<Camera>();
			go.AddComponent<MouseOrbit>();
			CameraLook cl = go.AddComponent<CameraLook>();
			cl.mouseInput = mi;
			cl.cameraStyles = new[]
			{
				new CameraStyle { cameraMode = CameraLook.CameraMode.FULL_CONTROL, lookSmooth = 1f, angleXMax = 30f, angleYMax = 20f, shakeVector = new Vector3(1f, 1f, 0f) },
				new CameraStyle { cameraMode = CameraLook.CameraMode.WIGGLE, lookSmooth = 0.5f }
			};
			go.SetActive(true);
			return cl;
		}

		[Fact]
		public void DragTurnsTheCameraWithinItsStyleLimits()
		{
			MouseInput mi = Make<MouseInput>("Mouse");
			CameraLook cl = Look(mi, new GameObject("Rig").transform);
			Assert.False(cl.GetComponent<MouseOrbit>().enabled);
			cl.ResetLimits(CameraLook.CameraMode.FULL_CONTROL);
			Input.SetMouseButton(0, true);
			Input.SetAxis("Mouse X", 12f);
			Input.SetAxis("Mouse Y", -6f);
			// Inputs of 12 and -6 per frame over three frames overshoot both limits, so the angles
			// clamp at 30 and -20.
			Loop.Run(3);
			Assert.Equal(30f, cl.angleX);
			Assert.Equal(-20f, cl.angleY);
			// A negative angleY shows up as a positive pitch: -20 becomes a 20° rotation about x.
			Near(Quaternion.Euler(20f, 30f, 0f) * Vector3.forward, cl.transform.localRotation * Vector3.forward);
			// The local offset is expected at (-1, 1, 0), compared with the style's shake vector
			// of (1, 1, 0).
			Near(new Vector3(-1f, 1f, 0f), cl.transform.localPosition);
			// ResetLook zeroes the angles and the rotation and sets the field of view to its
			// argument.
			cl.ResetLook(45f);
			Assert.Equal(0f, cl.angleX);
			Assert.Equal(Quaternion.identity, cl.transform.localRotation);
			Assert.Equal(45f, cl.GetComponent<Camera>().fieldOfView);
		}

		[Fact]
		public void WiggleNeedsNoDragAndAHitResetsToFullControl()
		{
			MouseInput mi = Make<MouseInput>("Mouse");
			CameraLook cl = Look(mi, new GameObject("Rig").transform);
			cl.ResetLimits(CameraLook.CameraMode.WIGGLE);
			Loop.Run(1);
			// WIGGLE removes the drag requirement and takes the style's 0.5 smoothing.
			Assert.False(mi.shouldRequireDrag);
			Assert.Equal(0.5f, cl.lookSmooth);
			// A Hit message carrying the camera's object returns the camera to FULL_CONTROL and
			// makes drag required again.
			Make<ResetCameraToFullOnHit>("Reset").SendMessage("Hit", cl.gameObject);
			Loop.Run(1);
			Assert.True(mi.shouldRequireDrag);
			Assert.Equal(CameraLook.CameraMode.FULL_CONTROL, cl.currentCameraStyle);
			cl.ResetLimits(CameraLook.CameraMode.WIGGLE);
			// 42 names no camera mode. After it, angleXMax is expected at FULL_CONTROL's 30, even
			// though WIGGLE was set just before.
			cl.ResetLimits((CameraLook.CameraMode)42);
			Assert.Equal(30f, cl.angleXMax);
		}

		[Fact]
		public void CameraHopsToTheHitHotspotsSpot()
		{
			SceneCamera sc = null;
			Transform spotA = new GameObject("SpotA").transform, spotB = new GameObject("SpotB").transform;
			spotB.position = new Vector3(10f, 0f, 0f);
			spotB.rotation = Quaternion.Euler(0f, 90f, 0f);
			GameObject rig = new GameObject("CameraRig");
			rig.SetActive(false);
			// Both hotspots report to the rig, which stays inactive until SceneCamera and its list
			// of spots are in place.
			Hotspot a = Spot("A", new Vector3(0f, 0f, 5f), null, rig), b = Spot("B", new Vector3(3f, 0f, 5f), null, rig);
			a.isVisible = b.isVisible = true;
			b.shouldChangeFieldOfView = true;
			b.cameraFieldOfView = 40f;
			sc = rig.AddComponent<SceneCamera>();
			sc.cameraHotspots = new List<CameraHotspot> { new CameraHotspot { hotspot = a, cameraSpot = spotA }, new CameraHotspot { hotspot = b, cameraSpot = spotB } };
			sc.startingHotspot = a;
			rig.SetActive(true);
			CameraLook cl = Look(null, rig.transform);
			// After one frame the rig is parented to the starting hotspot's spot, and that hotspot
			// is hidden and made current.
			Loop.Run(1);
			Assert.Same(spotA, rig.transform.parent);
			Assert.False(a.isVisible);
			Assert.Same(a, SceneCamera.currentHotspot);
			// Hitting B, all within the call, reparents the rig to spotB at (10, 0, 0), shows A
			// again, hides B and applies B's 40° field of view.
			b.Hit();
			Assert.Same(spotB, rig.transform.parent);
			Near(new Vector3(10f, 0f, 0f), rig.transform.position);
			Assert.True(a.isVisible);
			Assert.False(b.isVisible);
			Assert.Equal(40f, cl.GetComponent<Camera>().fieldOfView);
		}

		[Fact]
		public void ItemIsPickedHeldRotatedAndDropped()
		{
			CameraLook cl = Look(null, new GameObject("Rig").transform);
			GameObject vase = Box("Vase", new Vector3(0f, 0f, 3f));
			vase.tag = "InspectableItem";
			Rigidbody rb = vase.AddComponent<Rigidbody>();
			GameObject note = new GameObject("Note");
			note.SetActive(false);
			// Build sets the receivers and the icon before the handle wakes. The note starts
			// inactive, so its activation shows that the pick-up reached it.
			InteractWithItem iw = Build<InteractWithItem>("Handle", x => { x.receivers = new[] { note }; x.iconImage = Tex("hand"); }, vase.transform);
			Make<ItemInspector>();
			Loop.Run(1);
			// Pressing E picks up the vase, and gravity and camera control stay off while it is
			// held.
			Input.SetKey(KeyCode.E, true);
			Loop.Run(1);
			Assert.Contains("Object Vase is being held", Logs);
			Assert.False(rb.useGravity || cl.canControl);
			Assert.True(note.activeSelf && iw.isVisible);
			Input.SetKey(KeyCode.A, true);
			Loop.Run(1);
			Assert.Contains("GUI Should be drawn!", Logs);
			Assert.Contains("Object is being rotated by A", Logs);
			Vector3 p = vase.transform.position;
			// h is the view height at distance 3 for a 60° field of view, 2 × 3 × tan 30° ≈ 3.46,
			// so fov comes back as 2 × atan(1.73 / 3) = 60° for the vase 3 units ahead of the
			// camera at the origin.
			float h = 2f * 3f * Mathf.Tan(30f * Mathf.Deg2Rad);
			float fov = 2f * Mathf.Atan(h * 0.5f / p.magnitude) * Mathf.Rad2Deg;
			// The expected velocity is 10 times the gap between the point fov / 150 = 0.4 along
			// forward and the vase, giving (0, 0, 0.4 − 3) × 10 = (0, 0, −26).
			Near((Vector3.forward * fov / 150f - p) * 10f, rb.velocity, 1e-2f);
			Input.SetKey(KeyCode.A, false);
			Input.SetKey(KeyCode.E, false);
			Loop.Run(1);
			// Releasing E for a frame first makes the second press a fresh key-down.
			Input.SetKey(KeyCode.E, true);
			Loop.Run(1);
			Assert.Contains("Object Vase has been dropped", Logs);
			Assert.True(rb.useGravity && cl.canControl);
		}
	}
}
