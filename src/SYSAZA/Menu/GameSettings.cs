/*
 * Init makes the object persistent and adds its parts in order: the hardware detector, the Video
 * class for its device, Controls, and a GameProgress if none exists. The getters hand these parts
 * out, and the hardware ones need Init to have run. The intro-done flag lives in PlayerPrefs.
 */
using UnityEngine;
using SYSAZA.Options;

namespace SYSAZA.Menu
{
	// Sets up the game-wide services once: hardware detection, the video settings for the device, controls and progress.
	public class GameSettings : Singleton<GameSettings>
	{
		const string introCompleteKey = "IntroComplete";

		HardwareDetector _hardware;
		Video _video;
		Controls _controls;
		bool _isInitialized;

		protected override void Init ()
		{
			DontDestroyOnLoad (gameObject);
			_hardware = gameObject.AddComponent<HardwareDetector> ();
			// Must follow the detector, since the device picks the Video class.
			_video = AddVideo (_hardware.GetDevice ());
			_video.Init ();
			_controls = gameObject.AddComponent<Controls> ();
			_controls.Init ();
			if (Singleton<GameProgress>.Instance == null)
				gameObject.AddComponent<GameProgress> ();
			_isInitialized = true;
		}

		Video AddVideo (HardwareDevice device)
		{
			// TV consoles get OuyaVideo, phones and tablets get AndroidVideo, and Computer gets
			// the base Video.
			switch (device)
			{
			case HardwareDevice.Ouya:
			case HardwareDevice.MOJO:
			case HardwareDevice.ForgeTV:
			case HardwareDevice.Xiaomi:
				return gameObject.AddComponent<OuyaVideo> ();
			case HardwareDevice.Android:
			case HardwareDevice.IOS:
				return gameObject.AddComponent<AndroidVideo> ();
			default:
				return gameObject.AddComponent<Video> ();
			}
		}

		public bool IsInitialized ()
		{
			return _isInitialized;
		}

		public bool ShouldPlayIntro ()
		{
			// A missing key counts as 0, so the intro plays on a first run.
			return PlayerPrefs.GetInt (introCompleteKey, 0) == 0;
		}

		public void SetIntroComplete ()
		{
			PlayerPrefs.SetInt (introCompleteKey, 1);
			PlayerPrefs.Save ();
		}

		public bool IsMobile ()
		{
			return _hardware.IsMobile ();
		}

		public bool IsTablet ()
		{
			return _hardware.IsTablet ();
		}

		public HardwareDevice GetHardwareDevice ()
		{
			return _hardware.GetDevice ();
		}

		public Video GetVideo ()
		{
			return _video;
		}

		public Controls GetControls ()
		{
			return _controls;
		}
	}
}
