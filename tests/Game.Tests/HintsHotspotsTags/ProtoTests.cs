/*
 * Exercises the hint and hotspot components through simulated mouse input and a stepped frame
 * loop. It covers hotspot icons and clicks through HotspotManager with ActivateHotspots or
 * MouseInput, one-time hotspots, drag-to-look deltas, InteractiveToggle's animation and hotspot
 * swapping, and RotateSkybox's shader matrix. Spot, Manager, Click and Toggle build the shared
 * fixtures. Each test sets input with Input.Set*, advances time with Loop.Run or Loop.RunSeconds,
 * then asserts on component fields and captured Logs.
 */
using System.Collections.Generic;
using ThatDragonCancer;
using UnityEngine;
using Xunit;

namespace Game.Tests.HintsHotspotsTags
{
	public class ProtoTests : HintScene
	{
		internal static Hotspot Spot(string name, Vector3 pos, Transform parent, params GameObject[] receivers)
		{
			Hotspot h = Box(name, pos, parent).AddComponent<Hotspot>();
			h.iconImage = Tex("icon" + name);
			h.receivers = receivers;
			return h;
		}

		/// <summary>
		/// The manager object is kept inactive while both hotspots are parented under it and is
		/// activated afterwards, so the manager's Awake/OnEnable run with both children present. A
		/// sits straight ahead at z 5 and B 1.5 units to its right. Only A forwards its hit to the
		/// receiver, and the first test expects A to be the hotspot nearest the mouse at (640,
		/// 360).
		/// </summary>
		HotspotManager Manager(out Hotspot a, out Hotspot b, GameObject receiver)
		{
			Cam();
			GameObject mgr = new GameObject("HotspotManager");
			mgr.SetActive(false);
			HotspotManager hm = mgr.AddComponent<HotspotManager>();
			hm.activeColor = Color.green;
			hm.inactiveColor = Color.gray;
			a = Spot("A", new Vector3(0f, 0f, 5f), mgr.transform, receiver);
			b = Spot("B", new Vector3(1.5f, 0f, 5f), mgr.transform);
			mgr.SetActive(true);
			Input.SetMousePosition(new Vector3(640f, 360f, 0f));
			return hm;
		}

		/// <summary>
		/// A full click spans two frames, one with button 0 down and one with it up, so code
		/// reacting to either the press or the release sees it.
		/// </summary>
		static void Click()
		{
			Input.SetMouseButton(0, true);
			Loop.Run(1);
			Input.SetMouseButton(0, false);
			Loop.Run(1);
		}

		[Fact]
		public void IconsMarkTheHotspotNearestTheMouseAndAClickHitsIt()
		{
			InteractiveToggle toggle = Make<InteractiveToggle>("Lamp");
			Hotspot a, b;
			HotspotManager hm = Manager(out a, out b, toggle.gameObject);
			Build<ActivateHotspots>("Clicker", x => x.hm = hm);
			object sender = null;
			a.HitHotspot += (s, e) => sender = s;
			Loop.Run(2);
			Assert.Equal("GUIA", a.icon.name);
			Assert.Same(hm.transform, a.icon.transform.parent);
			Assert.Equal("iconA", a.icon.texture.name);
			// A 50 by 50 inset, offset by half its size, centres the icon on the hotspot's screen
			// point.
			Assert.Equal(new Rect(-25f, -25f, 50f, 50f), a.icon.pixelInset);
			Assert.True(a.isVisible && b.isVisible);
			Assert.Equal(Color.green, a.icon.color);
			Assert.Equal(Color.gray, b.icon.color);
			Click();
			Assert.True(toggle.isOn);
			Assert.Same(a, sender);
		}

		[Fact]
		public void OneTimeHotspotIsHitOnceThenStaysOff()
		{
			InteractiveToggle toggle = Make<InteractiveToggle>("Lamp");
			Hotspot a, b;
			HotspotManager hm = Manager(out a, out b, toggle.gameObject);
			MouseInput mi = Make<MouseInput>("Mouse");
			a.isOneTimePerSelectable = true;
			Loop.Run(2);
			Click();
			Assert.True(toggle.isOn);
			// After its single hit the one-time hotspot logs that it is deactivating, and two
			// frames later it and its icon are off. A second click then leaves the toggle on.
			Assert.Contains("A was hit once, deactivating", Logs);
			Loop.Run(2);
			Assert.False(a.isVisible || a.icon.gameObject.activeSelf);
			Click();
			Assert.True(toggle.isOn);
		}

		[Fact]
		public void DragGivesLookDeltasAndNoHit()
		{
			InteractiveToggle toggle = Make<InteractiveToggle>("Lamp");
			Hotspot a, b;
			HotspotManager hm = Manager(out a, out b, toggle.gameObject);
			MouseInput mi = Build<MouseInput>("Mouse", m => m.hotspotManager = hm);
			Loop.Run(2);
			Input.SetMouseButton(0, true);
			Input.SetAxis("Mouse X", 12f);
			Loop.Run(1);
			// With the button held, horizontal movement counts as a drag: 12 on Mouse X gives a
			// look delta of 20, the same 5/3 ratio as 3 on Mouse Y giving 5 below. Releasing after
			// a drag must not hit the hotspot.
			Assert.Equal(20f, mi.lookDeltaX, 3);
			Input.SetAxis("Mouse X", 0f);
			Input.SetMouseButton(0, false);
			Loop.Run(1);
			Assert.False(toggle.isOn);
			mi.shouldRequireDrag = false;
			Input.SetAxis("Mouse Y", 3f);
			Loop.Run(1);
			Assert.Equal(5f, mi.lookDeltaY, 3);
		}

		[Fact]
		public void ClickWithoutManagerWarns()
		{
			Make<MouseInput>("Mouse");
			Click();
			Assert.Contains("MouseInput has no Hotspot Manager assigned", Logs);
		}

		static InteractiveToggle Toggle(out Animation anim, out EventCompletion done)
		{
			GameObject door = new GameObject("Door");
			door.SetActive(false);
			anim = door.AddComponent<Animation>();
			anim.playAutomatically = false;
			anim.clip = Clip("Open", 1f);
			InteractiveToggle t = door.AddComponent<InteractiveToggle>();
			t.anim = anim;
			done = door.AddComponent<EventCompletion>();
			done.eventType = EventCompletion.EventType.TOGGLE_ACTIVATE;
			door.SetActive(true);
			return t;
		}

		[Fact]
		public void ToggleFlipsHotspotsAndPlaysForwardThenBackward()
		{
			Animation anim;
			EventCompletion done;
			InteractiveToggle t = Toggle(out anim, out done);
			Hotspot knob = Spot("Knob", Vector3.zero, null, t.gameObject);
			knob.isVisible = true;
			t.hotspotOn = Spot("Inside", Vector3.zero, null);
			t.hotspotOff = Spot("Outside", Vector3.zero, null);
			knob.Hit();
			Assert.True(t.isOn);
			Assert.True(t.hotspotOn.isActive && t.hotspotOn.isVisible);
			Assert.False(t.hotspotOff.isActive);
			Loop.Run(1);
			Assert.True(anim.isPlaying);
			Loop.RunSeconds(1.1f);
			Assert.False(anim.isPlaying);
			Assert.True(done.isComplete);
			knob.Hit();
			Loop.Run(6);
			Assert.False(t.isOn || t.hotspotOn.isActive);
			Assert.True(t.hotspotOff.isActive);
			// The second hit switches the toggle off and swaps which hotspot is active. The clip
			// then plays backwards from its end and is expected at normalized time 0.9 after six
			// frames. A third hit plays it forward again from the start, expected at 0.1.
			Assert.Equal(0.9f, anim["Open"].normalizedTime, 2);
			Loop.RunSeconds(1.1f);
			knob.Hit();
			Loop.Run(6);
			Assert.True(anim.isPlaying);
			Assert.Equal(0.1f, anim["Open"].normalizedTime, 2);
		}

		[Fact]
		public void OneTimeToggleSwitchesOnlyOnce()
		{
			Animation anim;
			EventCompletion done;
			InteractiveToggle t = Toggle(out anim, out done);
			t.isOneTime = true;
			t.SendMessage("Hit", t.gameObject);
			t.SendMessage("Hit", t.gameObject);
			Assert.True(t.isOn);
		}

		[Fact]
		public void SkyboxMaterialGetsTheRotationMatrix()
		{
			GameObject go = new GameObject("Sky");
			Skybox sky = go.AddComponent<Skybox>();
			sky.material = new Material(Shader.Find("Skybox/Cubemap"));
			RotateSkybox rs = go.AddComponent<RotateSkybox>();
			rs.rotation = new Vector3(0f, 90f, 0f);
			Loop.Run(1);
			// 90 degrees about Y turns forward (0,0,1) into (1,0,0). After the change, 90 degrees
			// about Z turns right (1,0,0) into (0,1,0), which shows the matrix is rebuilt once the
			// rotation changes.
			Near(new Vector3(1f, 0f, 0f), sky.material.GetMatrix("_Rotation").MultiplyPoint3x4(Vector3.forward));
			rs.rotation = new Vector3(0f, 0f, 90f);
			Loop.Run(1);
			Near(new Vector3(0f, 1f, 0f), sky.material.GetMatrix("_Rotation").MultiplyPoint3x4(Vector3.right));
		}
	}
}
