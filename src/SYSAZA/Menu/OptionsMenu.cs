/*
 * Options screen that binds its on-screen controls to the shared Video and Controls settings from
 * GameSettings. Awake caches each option by its child name. Start fetches the settings objects,
 * fills the resolution labels, shows the stored values, and only then subscribes each option's
 * OnValueChange to the matching setter. Pressing Back saves both settings objects and returns to
 * the previous menu. OnDestroy unsubscribes everything, but only if Start got as far as
 * subscribing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SYSAZA.Menu;

namespace SYSAZA.Menu
{
	public class OptionsMenu : Menu 
	{
		/// <summary>
		/// Assigned in Start by AddSettingsControllers and null before then.
		/// </summary>
		protected Video _video;
		protected Controls _controls;

		// controls
		protected MenuButton _backButton;
		protected SliderOption _lookSensitivityButton;
		protected ToggleOption _invertButton;


		// video
		protected ToggleOption _shadowsButton;
		protected ToggleOption _fullScreenButton;
		protected ToggleOption _vSyncCountButton;
		protected MultiChoiceOption _dspBufferSizeButton;

		// advanced
		protected MultiChoiceOption _resolutionButton;
		protected MultiChoiceOption _qualityButton;
		protected MultiChoiceOption _aaButton;

		/// <summary>
		/// True once AddButtonDelegates has run; OnDestroy checks it so a menu destroyed before
		/// Start never unsubscribes using settings fields that are still null.
		/// </summary>
		protected bool _delegatesAdded;

		public OptionsMenu()
		{
		}

		protected override void OnAwake ()
		{
			base.OnAwake ();
			CacheButtons();
		}

		/// <summary>
		/// Each option is found by child name; a cast throws InvalidCastException if the named
		/// button is not of the expected option type.
		/// </summary>
		private void CacheButtons()
		{
			_backButton = GetButtonByName("Back");
			_lookSensitivityButton = (SliderOption)GetButtonByName("Look Sensitivity");
			// Only the slider is handed this menu's navigation input here.
			_lookSensitivityButton.SetNavigationInput(_nav);
			_invertButton = (ToggleOption)GetButtonByName("Invert Y-Axis");
			_shadowsButton = (ToggleOption)GetButtonByName("Shadows");
			_fullScreenButton = (ToggleOption)GetButtonByName("Full Screen");
			_resolutionButton = (MultiChoiceOption)GetButtonByName("Resolution");
			_qualityButton = (MultiChoiceOption)GetButtonByName("Quality");
			_aaButton = (MultiChoiceOption)GetButtonByName("Anti Aliasing");
			_vSyncCountButton = (ToggleOption)GetButtonByName("Toggle VSync");
		}

		/// <summary>
		/// Order matters: the settings objects must exist before labels and values are read,
		/// resolution labels are set before its value is chosen, and handlers are attached last,
		/// after the start values are in place.
		/// </summary>
		protected virtual void Start()
		{
			AddSettingsControllers();
			SetResolutionLabels();
			SetStartValues();
			AddButtonDelegates();
		}

		private void AddSettingsControllers()
		{
			_video = GameSettings.Instance.GetVideo();
			_controls = GameSettings.Instance.GetControls();
		}

		private void SetResolutionLabels()
		{
			Resolution[] choices = _video.GetResolutionChoices();
			string[] labels = new string[choices.Length];

			for(var i = 0; i < choices.Length; i++)
			{
				// Label i describes choice i, so a 1920 by 1080 entry becomes "1920 x 1080".
				labels[i] = choices[i].width + " x " + choices[i].height;
			}

			_resolutionButton.SetChoiceLabels(labels);
		}

		private void AddButtonDelegates()
		{
			// controls
			_lookSensitivityButton.OnValueChange += _controls.SetLookSensitivity;
			_invertButton.OnValueChange += _controls.SetInvert;

			// video
			_shadowsButton.OnValueChange += _video.SetShadows;
			_fullScreenButton.OnValueChange += _video.SetFullScreen;
			_resolutionButton.OnValueChange += _video.SetResolution;
			_qualityButton.OnValueChange += _video.SetQuality;
			_aaButton.OnValueChange += _video.SetAntiAliasing;
			_vSyncCountButton.OnValueChange += _video.SetVSyncCount;

			// back button
			_backButton.OnPressed += OnBackButton;

			_delegatesAdded = true;
		}

		/// <summary>
		/// Interactions are turned off first, then both settings objects are saved before going
		/// back.
		/// </summary>
		private void OnBackButton(MenuButton b)
		{
			DisableInteractions();
			_video.Save();
			_controls.Save();
			GoToPreviousMenu();
		}

		private void SetStartValues()
		{
			_lookSensitivityButton.SetValue(_controls.GetLookSensitivity());
			_invertButton.SetValue(_controls.IsYAxisInverted());
			_shadowsButton.SetValue(_video.GetShadows());
			_fullScreenButton.SetValue(_video.GetFullScreen());
			_qualityButton.SetValue(_video.GetQuality());
			_aaButton.SetValue(_video.GetAntiAliasing());
			_vSyncCountButton.SetValue(_video.GetVSyncCount());
			_resolutionButton.SetValue(_video.GetResolution());
		}

		public override void Open()
		{
			base.Open();
			// Once the base has opened the menu, focus starts on Back.
			_nav.SelectMenuButton(_backButton);
		}

		protected override void OnDestroy ()
		{
			if(_delegatesAdded)	{ RemoveButtonDelegates(); }
			
			base.OnDestroy();
		}

		/// <summary>
		/// Must mirror AddButtonDelegates exactly; any handler added there but not removed here
		/// stays attached to the settings objects.
		/// </summary>
		private void RemoveButtonDelegates()
		{
			// controls
			_lookSensitivityButton.OnValueChange -= _controls.SetLookSensitivity;
			_invertButton.OnValueChange -= _controls.SetInvert;

			// video
			_shadowsButton.OnValueChange -= _video.SetShadows;
			_fullScreenButton.OnValueChange -= _video.SetFullScreen;
			_resolutionButton.OnValueChange -= _video.SetResolution;
			_qualityButton.OnValueChange -= _video.SetQuality;
			_aaButton.OnValueChange -= _video.SetAntiAliasing;
			_vSyncCountButton.OnValueChange -= _video.SetVSyncCount;

			// back button
			_backButton.OnPressed -= OnBackButton;
		}
	}
}
