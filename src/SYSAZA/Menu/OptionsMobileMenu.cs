/*
 * Mobile variant of the options screen that runs the shared setup and then reshapes it. It hides
 * full screen, relabels the invert option "Invert Controls", pads three buttons, and sets mobile
 * font sizes on the title and Back button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SYSAZA.Menu
{
	public class OptionsMobileMenu : OptionsMenu 
	{
		int _extraPadding = 50;

		public OptionsMobileMenu() : base() {}

		protected override void Start ()
		{
			// Base Start runs first, so settings, values and bindings are in place before the
			// layout is changed.
			base.Start();
			HideNonMobileButtons();
			SwapInvertOption();
			AdjustButtonSpacing();
			AdjustFontSize();
		}

		private void HideNonMobileButtons()
		{
			_fullScreenButton.gameObject.SetActive(false);
		}

		private void SwapInvertOption()
		{
			Transform invertText = _invertButton.transform.Find("TextMeshPro Text");
			TextMeshProUGUI invertTextComponent = invertText.GetComponent<TextMeshProUGUI>();
			invertTextComponent.text = "Invert Controls";
		}

		private void AdjustButtonSpacing()
		{
			AddButtonPadding(_lookSensitivityButton);
			AddButtonPadding(_invertButton);
			AddButtonPadding(_backButton);
		}

		/// <summary>
		/// Only one side grows, top if it is positive and otherwise bottom; top 10 and bottom 20
		/// become top 60 and bottom 20, and if both are zero nothing changes.
		/// </summary>
		private void AddButtonPadding(MenuButton button)
		{
			var layoutGroup = button.GetComponent<HorizontalLayoutGroup>();
			if(layoutGroup.padding.top > 0)
			{ layoutGroup.padding.top += _extraPadding; }
			else if(layoutGroup.padding.bottom > 0)
			{ layoutGroup.padding.bottom += _extraPadding; }
		}

		private void AdjustFontSize()
		{
			Transform titleText = transform.GetChild(0).GetChild(0);
			MobileMenuSettings.SetFontSize(titleText.gameObject);
			MobileMenuSettings.SetFontSize(_backButton.gameObject);
		}
	}
}
