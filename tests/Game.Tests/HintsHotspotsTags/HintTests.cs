/*
 * Tests the Hints overlay, HotspotIcon with its manager, and Hotspot3DTextControl against a camera
 * at the origin and a door hotspot 5 units ahead. Rig brings up the camera, the engine object,
 * GameSettings and a Hints object, whose button, labels, letterbox bars and art are set before it
 * wakes. Art reads back which texture the button shows. The tests then move the mouse, press
 * buttons or call Hints methods, and check labels, textures, bar transforms and the FPS rig's
 * wanted aspect ratio over time.
 */
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.HintsHotspotsTags
{
	public class HintTests : HintScene
	{
		static MeshRenderer Quad(string name)
		{
			MeshRenderer r = new GameObject(name).AddComponent<MeshRenderer>();
			// Each quad gets its own material so that Art can read back the button's texture.
			r.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
			return r;
		}

		static TextMesh Label(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<MeshRenderer>();
			return go.AddComponent<TextMesh>();
		}

		// The engine object, the game settings and the Hints rig of a scene, in that order.
		static Hints Rig()
		{
			Cam();
			Engine();
			new GameObject("GameSettings").AddComponent<SYSAZA.Menu.GameSettings>();
			return Build<Hints>("Hints", h =>
			{
				h.button = Quad("Button");
				h.hintLabel = Label("HintLabel");
				h.commandLabel = Label("CommandLabel");
				h.letterBoxTop = Quad("Top");
				h.letterBoxBottom = Quad("Bottom");
				h.buttonLMBUp = Tex("lmbUp"); h.buttonLMBDown = Tex("lmbDown");
				h.buttonOUp = Tex("oUp"); h.buttonODown = Tex("oDown");
				h.mouseCenter = Tex("mouseC"); h.mouseLeft = Tex("mouseL");
				h.stickCenter = Tex("stickC"); h.stickLeft = Tex("stickL"); h.stickRight = Tex("stickR");
			});
		}

		static Hotspot Door(out HintIcon icon)
		{
			GameObject go = Box("Door", new Vector3(0f, 0f, 5f));
			Hotspot h = go.AddComponent<Hotspot>();
			icon = go.AddComponent<HintIcon>();
			icon.label = "Open";
			icon.hintOffset = new Vector2(1f, 2f);
			// The door lies on the camera's +z axis, so a mouse at the screen centre aims straight
			// at it; Screen.width / 2 is integer division.
			Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
			return h;
		}

		/// <summary>
		/// Returns null instead of throwing when no texture is set.
		/// </summary>
		static string Art(Hints h) { Texture t = h.button.material.GetTexture("_MainTex"); return t == null ? null : t.name; }

		[Fact]
		public void TapHintOnActiveHotspotStepsMouseArtThenClears()
		{
			Hints h = Rig();
			HintIcon icon;
			Door(out icon);
			// Two frames after the door is hovered, the tap hint is up with lmbUp art, and the
			// Hints object is expected at (1, 2, 2), with x and y taken from hintOffset (1, 2).
			Loop.Run(2);
			Assert.Equal("Open", h.hintLabel.text);
			Assert.Equal("TAP", h.commandLabel.text);
			Assert.True(Hints.isHinting);
			Assert.Equal("lmbUp", Art(h));
			Assert.True(h.button.enabled && h.commandLabel.GetComponent<Renderer>().enabled);
			Assert.Equal(new Vector3(1f, 2f, 2f), h.transform.position);
			// The leading space is part of the expected log text.
			Assert.Contains(" IS THERE A GAMEPAD: False", Logs);
			Assert.Contains("is mobile False", Logs);
			// The art switches to lmbDown by 0.3 s, and by 3.7 s in total the labels are cleared
			// and the button is hidden.
			Loop.RunSeconds(0.3f);
			Assert.Equal("lmbDown", Art(h));
			Loop.RunSeconds(3.4f);
			Assert.Equal("", h.hintLabel.text);
			Assert.Equal("", h.commandLabel.text);
			Assert.False(Hints.isHinting);
			Assert.False(h.button.enabled);
		}

		[Fact]
		public void LeftClickOnTheHotspotHidesItsHint()
		{
			Hints h = Rig();
			HintIcon icon;
			Door(out icon);
			Loop.Run(2);
			// A left click on the hovered door marks the icon as interacted and clears the hint
			// within one frame.
			Input.SetMouseButton(0, true);
			Loop.Run(1);
			Assert.True(icon.hasInteracted);
			Assert.Equal("", h.hintLabel.text);
			Assert.False(Hints.isHinting);
			Input.SetMouseButton(0, false);
			// TurnOn lets the hint show again after an interaction.
			icon.SendMessage("TurnOn");
			Loop.Run(1);
			Assert.Equal("Open", h.hintLabel.text);
		}

		[Fact]
		public void LockedOrOffHotspotGetsNoHint()
		{
			Hints h = Rig();
			HintIcon icon;
			Hotspot door = Door(out icon);
			// A locked hotspot is expected not to hint, so the labels stay empty over three
			// frames.
			door.isLocked = true;
			Loop.Run(3);
			Assert.Equal("", h.hintLabel.text);
			Assert.False(icon.hasHinted && Hints.isHinting);
		}

		[Fact]
		public void HintActionWithPadShowsLookStickSequence()
		{
			Hints h = Rig();
			Loop.Run(1);
			// Marking the joystick as connected switches the hint to stick art.
			OuyaIntegration.GetInstance().isJoystickConnected = true;
			ActionHintMessage a = ScriptableObject.CreateInstance<ActionHintMessage>();
			a.messageToSend = ActionHintMessage.MessageToSend.Look;
			a.button = ActionHintMessage.ButtonToInteract.O;
			a.label = "Look around";
			// Run is expected to return 0, and the hint is already up with stickC when it returns.
			Assert.Equal(0f, a.Run());
			Assert.Equal("stickC", Art(h));
			Assert.Equal("Look around", h.hintLabel.text);
			// After 2.1 s the art moves to stickL and logs it, and after another 2.1 s the hint
			// has ended.
			Loop.RunSeconds(2.1f);
			Assert.Equal("stickL", Art(h));
			Assert.Contains("ShowStick: Left", Logs);
			Loop.RunSeconds(2.1f);
			Assert.Equal("", h.hintLabel.text);
			Assert.False(Hints.isHinting);
		}

		[Fact]
		public void SteerShowsKartLabelAndMouseArt()
		{
			Hints h = Rig();
			Loop.Run(1);
			// Steer replaces the click hint set just before with its own label and mouse art,
			// which switches from mouseC to mouseL by 1.1 s.
			h.ShowInteractClick(ActionHintMessage.ClickToInteract.Left);
			h.Steer();
			Assert.Equal("Steer Go Kart", h.hintLabel.text);
			Assert.Equal("mouseC", Art(h));
			Loop.RunSeconds(1.1f);
			Assert.Equal("mouseL", Art(h));
		}

		[Fact]
		public void MessageShowsThreeSecondsAndDoesNotClearALaterHint()
		{
			Hints h = Rig();
			Loop.Run(1);
			// Message works both through SendMessage with a string argument and as a direct call
			// below.
			h.SendMessage("Message", "Hello");
			Assert.Equal("Hello", h.hintLabel.text);
			Loop.RunSeconds(1f);
			// TapButton at 1 s, followed by 2.2 s more, takes the clock past the message's 3 s,
			// yet the later hint must stay.
			h.TapButton("Open", "TAP", Vector2.zero);
			Loop.RunSeconds(2.2f);
			Assert.Equal("Open", h.hintLabel.text);
			Assert.True(Hints.isHinting);
			h.Message("Bye");
			// Bye alone is cleared after 3.1 s.
			Loop.RunSeconds(3.1f);
			Assert.Equal("", h.hintLabel.text);
		}

		[Fact]
		public void LetterBoxTweensBarsOnAndSnapsOff()
		{
			Hints h = Rig();
			Loop.Run(1);
			// Without forceAspectRatio, the bars are enabled on wake.
			Assert.True(h.letterBoxTop.enabled);
			h.LetterBoxOn();
			Loop.RunSeconds(1.6f);
			Transform top = h.letterBoxTop.transform, bottom = h.letterBoxBottom.transform;
			int W = Screen.width, H = Screen.height;
			// The bar height is half the height left above a 2:1 strip, plus 4. On a 1280 × 720
			// screen this is (720 − 640) / 2 + 4 = 44.
			float y = (H - W / 2f) / 2f + 4f;
			Assert.Null(top.parent);
			// Once tweened on, the bars are unparented and span the full width plus 20.
			Assert.Equal(new Vector3(W + 20, y, 1f), top.localScale);
			// With 1280 × 720 and y = 44, the top bar's centre is at 360 − 22 + 1 = 339 and the
			// bottom bar's at −360 + 22 = −338; H / 2 is integer division.
			Near(new Vector3(0f, H / 2 - y / 2f + 1f, 1f), top.position);
			Near(new Vector3(0f, -H / 2 + y / 2f, 1f), bottom.position);
			// Snapping off moves each bar a full bar height past the screen edge, to 360 + 44 =
			// 404 and −404, with no tween.
			h.LetterBoxOffInstant();
			Near(new Vector3(0f, H / 2 + y, 1f), top.position);
			Near(new Vector3(0f, -H / 2 - y, 1f), bottom.position);
		}

		[Fact]
		public void ForcedAspectTweensTheCameraRigRatio()
		{
			// With forceAspectRatio on, the bars stay disabled and the letterbox comes from
			// TDCFPS's wanted aspect ratio instead.
			KickStarter.settingsManager.forceAspectRatio = true;
			GameObject fpsGo = new GameObject("FPS");
			fpsGo.SetActive(false);
			TDCFPS fps = fpsGo.AddComponent<TDCFPS>();
			// The FPS object stays inactive, and Hints reaches it only through
			// KickStarter.sysazaFPS.
			KickStarter.sysazaFPS = fps;
			Hints h = Rig();
			Assert.False(h.letterBoxTop.enabled || h.letterBoxBottom.enabled);
			Loop.Run(1);
			Assert.Equal((float)Screen.width / Screen.height, fps.wantedAspectRatio, 4);
			h.LetterBoxOn();
			Loop.RunSeconds(1.6f);
			// LetterBoxOn tweens the ratio to 16:9 widened by 1.2, about 2.133, and the instant
			// off below restores the screen ratio.
			Assert.Equal(16f / 9f * 1.2f, fps.wantedAspectRatio, 4);
			h.LetterBoxOffInstant();
			Assert.Equal((float)Screen.width / Screen.height, fps.wantedAspectRatio, 4);
		}

		[Fact]
		public void ForcedAspectWithoutRigWarnsOnResize()
		{
			KickStarter.settingsManager.forceAspectRatio = true;
			Rig();
			Loop.Run(1);
			// Without a TDCFPS, the forced-aspect path is expected to log this warning.
			Assert.Contains("Hints trying to access TDCFPS, but it's null", Logs);
		}

		static HotspotIcon IconDoor(out Hotspot hs)
		{
			Cam();
			Engine();
			GameObject door = Box("Door", new Vector3(0f, 0f, 5f));
			hs = door.AddComponent<Hotspot>();
			HotspotIcon hi = door.AddComponent<HotspotIcon>();
			hi.hotspotType = ThatDragonCancer.Hotspot.HotspotType.INTERACT;
			// The manager's textures are listed as walk, interact, cam, pov, and an INTERACT
			// hotspot is expected to get interact.
			Build<HotspotIconManager>("Icons", m => m.iconImages = new Texture[] { Tex("walk"), Tex("interact"), Tex("cam"), Tex("pov") });
			// The mouse at (640, 360) is expected to fall on the door, and the label test below
			// relies on this too.
			Input.SetMousePosition(new Vector3(640f, 360f, 0f));
			return hi;
		}

		[Fact]
		public void ManagerGivesEachHotspotAScreenIconShownWhileSeen()
		{
			Hotspot hs;
			HotspotIcon hi = IconDoor(out hs);
			Loop.Run(2);
			GUITexture g = hi.icon;
			// The icon is expected to be named after the hotspot's object, with a centred 50 × 50
			// inset, a white tint at 0.2 alpha, and a Highlight that the hotspot shares.
			Assert.Equal("GUIDoor", g.name);
			Assert.Equal("interact", g.texture.name);
			Assert.Equal(new Rect(-25f, -25f, 50f, 50f), g.pixelInset);
			Near(new Color(1f, 1f, 1f, 0.2f), g.color);
			Assert.Same(g.GetComponent<Highlight>(), hs.highlight);
			Assert.True(hs.highlight.isOn);
			Assert.True(g.gameObject.activeSelf && hi.isVisible);
			// The door lies on the camera's axis, so its icon sits at the viewport centre, (0.5,
			// 0.5).
			Near(new Vector3(0.5f, 0.5f, 0f), g.transform.position);
			Assert.False(hs.viewBlocked);
			Assert.Equal(0, Object.FindObjectOfType<HotspotIconManager>().closestToMouseHotspotID);
		}

		[Fact]
		public void BlockedOrTurnedOffHotspotHidesItsIcon()
		{
			Hotspot hs;
			HotspotIcon hi = IconDoor(out hs);
			Loop.Run(2);
			// A box at z = 3 lies between the camera at the origin and the door at z = 5, so the
			// door is reported blocked and its icon hidden; destroying the box brings the icon
			// back within two frames.
			GameObject wall = Box("Wall", new Vector3(0f, 0f, 3f));
			Loop.Run(1);
			Assert.True(hs.viewBlocked);
			Assert.False(hi.icon.gameObject.activeSelf);
			Object.Destroy(wall);
			Loop.Run(2);
			Assert.True(hi.icon.gameObject.activeSelf);
			// TurnOff deactivates the icon even while the door is in view, and TurnOn restores it.
			hs.SendMessage("TurnOff");
			Loop.Run(1);
			Assert.False(hi.isActive || hi.icon.gameObject.activeSelf);
			hs.SendMessage("TurnOn");
			Loop.Run(1);
			Assert.True(hi.icon.gameObject.activeSelf);
		}

		[Fact]
		public void IconWithoutManagerWarns()
		{
			// No HotspotIconManager exists in this scene, so the icon logs this warning, naming
			// its object.
			Box("Crate", Vector3.zero).AddComponent<HotspotIcon>();
			Loop.Run(1);
			Assert.Contains("HotspotIcon Crate wasn't given an icon by HotspotIconManager", Logs);
		}

		[Fact]
		public void LabelRendererFollowsTheActiveHotspot()
		{
			Cam();
			Engine();
			Hotspot door = Box("Door", new Vector3(0f, 0f, 5f)).AddComponent<Hotspot>();
			MeshRenderer r = null;
			// The renderer is added inside the setter so that it exists before
			// Hotspot3DTextControl wakes; it is disabled by the time Build returns.
			Build<Hotspot3DTextControl>("Label", t => { r = t.gameObject.AddComponent<MeshRenderer>(); t.hotspotToSyncWith = door; });
			Assert.False(r.enabled);
			Input.SetMousePosition(new Vector3(640f, 360f, 0f));
			// Hovering the door enables the label's renderer within two frames, and moving the
			// mouse to the corner disables it again.
			Loop.Run(2);
			Assert.True(r.enabled);
			Input.SetMousePosition(Vector3.zero);
			Loop.Run(2);
			Assert.False(r.enabled);
		}
	}
}
