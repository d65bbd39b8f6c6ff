/*
 * Exercises the game's global services inside the shared Scene harness. Each test builds only the
 * components it needs with Make, then drives frames or seconds through Loop and keys through
 * Input.SetKey, and asserts on engine state or on the service's getters. Loop.Reset acts as a
 * restart: scene objects go away but saved preferences stay, so the settings and progress tests
 * save, reset, then make the service again and read the values back. Tests that change engine
 * state shared by other tests, such as the device model or the screen size, put it back in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SYSAZA.Menu;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.BootMenu
{
	// Global services: setup, settings, hardware, readouts, purchase, internet check, HUD alignment and the rules beneath them.
	public class ServiceTests : Scene
	{
		/// <summary>
		/// Pong derives from Ping so the event test can show that a listener for the base type is
		/// not reached when the derived type is raised.
		/// </summary>
		class Ping : GameEvent { }
		class Pong : Ping { }

		[Fact]
		public void VideoAppliesSavedPrefsAndEffects()
		{
			// Saved before GameSettings exists, because the test expects the video settings to
			// apply these prefs when the component starts up.
			PlayerPrefs.SetInt("Quality", 3);
			PlayerPrefs.SetInt("AntiAliasing", 8);
			Camera cam = Make<Camera>("Main Camera");
			cam.gameObject.tag = "MainCamera";
			// Bloom starts disabled on the main camera so the later assertion shows that the video
			// settings turned it on.
			FastBloom bloom = cam.gameObject.AddComponent<FastBloom>();
			bloom.enabled = false;
			Video video = Make<GameSettings>().GetVideo();
			Assert.Equal(3, QualitySettings.GetQualityLevel());
			Assert.Equal(8, QualitySettings.antiAliasing);
			// The saved 8 samples is read back as index 2; further down, index 1 is saved as 4
			// samples.
			Assert.Equal(2, video.GetAntiAliasing());
			Assert.True(bloom.enabled);
			Assert.True(Shader.IsKeywordEnabled("PC"));
			// Expects the highest resolution, the last entry of Screen.resolutions, to be the one
			// applied.
			Assert.Equal(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.width);
			video.SetAntiAliasing(1);
			video.SetQuality(0);
			video.Save();
			Assert.Equal(4, PlayerPrefs.GetInt("AntiAliasing"));
			Assert.Equal(0, PlayerPrefs.GetInt("Quality"));
		}

		[Fact]
		public void SettingsPersistAcrossARestart()
		{
			GameSettings settings = Make<GameSettings>();
			settings.GetControls().SetLookSensitivity(2f);
			settings.GetControls().SetInvert(true);
			settings.GetVideo().SetShadows(false);
			settings.GetVideo().SetVSyncCount(true);
			settings.GetControls().Save();
			settings.GetVideo().Save();
			// The reset clears the scene but keeps PlayerPrefs, so the new GameSettings can only
			// get these values from what Save wrote. The Sun is made before it so the saved
			// shadows-off setting has an object to deactivate.
			Loop.Reset();
			GameObject sun = new GameObject("Sun");
			sun.AddComponent<Sunshine>();
			settings = Make<GameSettings>();
			Assert.Equal(2f, settings.GetControls().GetLookSensitivity());
			Assert.True(settings.GetControls().IsYAxisInverted());
			Assert.False(settings.GetVideo().GetShadows());
			Assert.False(sun.activeSelf);
			Assert.Equal(1, QualitySettings.vSyncCount);
		}

		[Fact]
		public void GameManagerSurvivesLoads_SetResolutionIsWindowed720p()
		{
			GameManager gm = Make<GameManager>();
			Make<SetResolution>();
			Make<GarbageCollection>();
			// Two frames let SetResolution apply 1280x720, and the test expects the window not to
			// be fullscreen.
			Loop.Run(2);
			Assert.Equal(1280, Screen.width);
			Assert.Equal(720, Screen.height);
			Assert.False(Screen.fullScreen);
			// After another level loads, the GameManager still exists while the SetResolution
			// object is gone.
			Application.LoadLevel(1);
			Loop.Run(1);
			Assert.True(gm != null);
			Assert.Null(Object.FindObjectOfType<SetResolution>());
		}

		[Fact]
		public void HardwareDetectorSaysComputerOffMobile()
		{
			string model = SystemInfo.deviceModel;
			HardwareDetector hw = Make<HardwareDetector>();
			Assert.Equal(HardwareDevice.Computer, hw.GetDevice());
			Assert.False(hw.IsMobile());
			Assert.True(hw.IsInitialized());
			// SystemInfo.deviceModel is shared by every test, so the original value is restored
			// even if the tablet assertion fails.
			SystemInfo.deviceModel = "iPad4,1";
			try { Assert.True(hw.IsTablet()); }
			finally { SystemInfo.deviceModel = model; }
		}

		[Fact]
		public void FpsCounterTogglesAndWritesTheMeanRate()
		{
			TextMesh mesh = Make<TextMesh>();
			FPSCounter fps = mesh.gameObject.AddComponent<FPSCounter>();
			Loop.Run(2);
			// F is held for exactly one frame to toggle the counter on, then released so it is not
			// toggled again.
			Input.SetKey(KeyCode.F, true);
			Loop.Run(1);
			Input.SetKey(KeyCode.F, false);
			Assert.True(fps.fpsOn);
			Loop.RunSeconds(0.6f);
			// After 0.6 s of frames the mean rate is written with two decimals; the expected 60.00
			// matches the frame rate Loop runs at.
			Assert.Equal("60.00 FPS", mesh.text);
			// HUDFPS has no assertion: running it for 0.6 s only checks that it updates without
			// throwing.
			Make<HUDFPS>();
			Loop.RunSeconds(0.6f);
		}

		[Fact]
		public void PurchaseFlowAsCoded_UnpaidHasNoReceipt()
		{
			OuyaPurchase p = Make<OuyaPurchase>();
			List<OuyaSDK.Product> products = null;
			OuyaSDK.Product bought = null;
			bool? owned = null;
			int failure = 0;
			p.OnProducts = l => products = l;
			p.OnPurchased = x => bought = x;
			p.OnReceipts = b => owned = b;
			p.OnPurchaseFailure = (c, m) => failure = c;
			p.RequestProducts();
			// RequestProducts reports through OnProducts before it returns, listing the first
			// Purchasables id at 14.99.
			Assert.Equal(p.Purchasables[0], products[0].identifier);
			Assert.Equal(14.99f, products[0].localPrice);
			p.Purchase(products[0]);
			Assert.Equal(p.Purchasables[0], bought.identifier);
			// An empty receipt list means the product is not owned, so OnReceipts gets false.
			p.RequestReceiptsOnSuccess(new List<OuyaSDK.Receipt>());
			Assert.False(owned);
			// The failure callback is expected to receive -1, not the code 7 passed in.
			p.RequestPurchaseOnFailure(7, "declined");
			Assert.Equal(-1, failure);
		}

		[Fact]
		public void InternetCheckNeedsA2xxAnswerWithABody()
		{
			// Port 0 lets the OS pick a free port, read back from LocalEndpoint and put into the
			// tester's address.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Thread server = new Thread(() =>
			{
				// Serves exactly two connections in order, first a 200 and then a 404, each with a
				// 5-byte body, so the two HasConnection calls below see one status each.
				foreach (string status in new[] { "200 OK", "404 Not Found" })
					using (TcpClient c = listener.AcceptTcpClient())
					{
						NetworkStream s = c.GetStream();
						// The request is read and discarded before the reply is written.
						s.Read(new byte[4096], 0, 4096);
						byte[] r = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 5\r\nConnection: close\r\n\r\nhello");
						s.Write(r, 0, r.Length);
					}
			});
			server.Start();
			InternetConnectionTester t = new InternetConnectionTester();
			Assert.Equal("http://google.com", t.address);
			t.address = "http://127.0.0.1:" + port + "/";
			Assert.True(t.HasConnection());
			Assert.False(t.HasConnection());
			// The join is bounded at 5 s so a server still waiting for a connection cannot hold up
			// the test run forever.
			server.Join(5000);
			listener.Stop();
		}

		[Fact]
		public void ScreenEdgeAlignPlacesChildrenFromTheBottomRight()
		{
			ScreenEdgeAlign align = Make<ScreenEdgeAlign>();
			Transform child = new GameObject("Icon").transform;
			align.children = new[] { child };
			align.edgeSettings = new[] { new EdgeSettings { rightOffset = 50f, bottomOffset = 30f } };
			// At 800x600 with right offset 50 and bottom offset 30, the child lands at 800/2 - 50
			// = 350 across and -(600/2 - 30) = -270 down, measured from the screen centre. The
			// finally restores the 1280x720 the other tests expect.
			Screen.SetResolution(800, 600, false);
			try
			{
				Loop.Run(1);
				Assert.Equal(new Vector3(350f, -270f, 0f), child.position);
			}
			finally { Screen.SetResolution(1280, 720, false); }
		}

		[Fact]
		public void Events_DispatchByRuntimeType_OnceEvenIfAddedTwice_RemovalDuringRaiseIsSafe()
		{
			int pings = 0, pongs = 0;
			Events.EventDelegate<Pong> onPong = null;
			Events.EventDelegate<Ping> onPing = e => pings++;
			// onPong is assigned after its declaration so the lambda can refer to itself and
			// unsubscribe during the raise.
			onPong = e => { pongs++; Events.instance.RemoveListener(onPong); };
			Events.instance.AddListener(onPing);
			Events.instance.AddListener(onPong);
			Events.instance.AddListener(onPong);
			Events.instance.Raise(new Pong());
			Events.instance.Raise(new Pong());
			Events.instance.Raise(new Ping());
			Events.instance.RemoveListener(onPing);
			Events.instance.Raise(new Ping());
			// Trace: the first Pong reaches onPong once though it was added twice, and onPong
			// removes itself mid-raise; the second Pong finds no listener; onPing ignores both
			// Pongs because dispatch is by exact runtime type, so only the plain Ping counts;
			// after onPing is removed, the last Ping counts nothing. Hence 1 and 1.
			Assert.Equal(1, pongs);
			Assert.Equal(1, pings);
		}

		[Fact]
		public void Singleton_FindsTheSceneInstance_NullWhenNone_RefoundAfterDestroy()
		{
			// With no GameProgress in the scene, the lookup gives null rather than creating one.
			Assert.Null(Singleton<GameProgress>.Instance);
			GameProgress a = Make<GameProgress>();
			Assert.Same(a, Singleton<GameProgress>.Instance);
			Object.Destroy(a.gameObject);
			Loop.Run(1);
			// Compared with == rather than Assert.Null, because a destroyed Unity object only
			// equals null through Unity's overloaded operator; the frame lets the Destroy take
			// effect.
			Assert.True(Singleton<GameProgress>.Instance == null);
			GameProgress b = Make<GameProgress>();
			Assert.Same(b, Singleton<GameProgress>.Instance);
		}

		[Fact]
		public void GameProgress_SavedLevelMeansProgress_ResetClears()
		{
			GameProgress p = Make<GameProgress>();
			Assert.False(p.HasSavedProgress());
			p.SetProgress(4);
			// SetProgress must write through to PlayerPrefs, since the GameProgress made after the
			// reset reads 4 back.
			Loop.Reset();
			p = Make<GameProgress>();
			Assert.Equal(4, p.GetProgress());
			Assert.True(p.HasSavedProgress());
			p.ResetProgress();
			Assert.False(p.HasSavedProgress());
		}

		[Fact]
		public void OuyaIntegration_KeysAndPadDriveLogicalInput_IdleTimeCountsSinceInput()
		{
			OuyaIntegration o = OuyaIntegration.GetInstance();
			Loop.RunSeconds(1f);
			// idleTime counts seconds without input, so one second of frames gives about 1.
			Assert.InRange(o.idleTime, 0.95f, 1.05f);
			Input.SetKey(KeyCode.E, true);
			// E maps to the logical button InteractionA: on the frame it goes down, GetButtonDown
			// is true and idleTime drops to 0.
			Loop.Run(1);
			Assert.True(OuyaIntegration.GetButtonDown("InteractionA"));
			Assert.False(OuyaIntegration.GetButton("InteractionB"));
			Assert.Equal(0f, o.idleTime);
			// A second frame with E still held is no longer a press, but it still counts as held.
			Loop.Run(1);
			Assert.False(OuyaIntegration.GetButtonDown("InteractionA"));
			Assert.True(OuyaIntegration.GetButton("InteractionA"));
			Input.SetKey(KeyCode.E, false);
			InControl.InputDevice pad = new InControl.InputDevice("Pad");
			InControl.InputManager.AttachDevice(pad);
			try
			{
				// A pad attached through InControl with its right stick fully right sets
				// isJoystickConnected and drives CursorHorizontal to 1. Detaching it in finally
				// keeps the device out of later tests.
				pad.GetControl(InControl.InputControlType.RightStickRight).SetValue(1f);
				Loop.Run(1);
				Assert.True(o.isJoystickConnected);
				Assert.Equal(1f, OuyaIntegration.GetAxis("CursorHorizontal"), 3);
			}
			finally { InControl.InputManager.DetachDevice(pad); }
		}
	}
}
