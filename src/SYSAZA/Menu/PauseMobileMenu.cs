/*
 * Mobile pause screen: after the base caches and wires the buttons, it hides Exit Game and adds 30
 * units of padding to the other four buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SYSAZA.Menu
{
	public class PauseMobileMenu : PauseMenu 
	{
		int _extraPadding = 30;

		public PauseMobileMenu() : base() {}

		protected override void OnAwake ()
		{
			base.OnAwake();
			HideNonMobileButtons();
			AdjustButtonSpacing();
		}

		private void HideNonMobileButtons()
		{
			_exitGameButton.gameObject.SetActive(false);
		}

		private void AdjustButtonSpacing()
		{
			AddButtonPadding(_optionsButton);
			AddButtonPadding(_mainMenuButton);
			AddButtonPadding(_sceneSelectionButton);
			AddButtonPadding(_resumeButton);
		}

		/// <summary>
		/// Unlike the options variant, the two sides are checked independently: top 10 and bottom
		/// 20 become 40 and 50, and a zero side stays zero.
		/// </summary>
		private void AddButtonPadding(MenuButton button)
		{
			var layoutGroup = button.GetComponent<HorizontalLayoutGroup>();
			if(layoutGroup.padding.top > 0)
			{ layoutGroup.padding.top += _extraPadding; }
			if(layoutGroup.padding.bottom > 0)
			{ layoutGroup.padding.bottom += _extraPadding; }
		}
	}
}
