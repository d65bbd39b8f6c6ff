/*
 * After the shared setup, deactivates the full screen, shadows, resolution, quality and
 * anti-aliasing options, leaving look sensitivity, invert, VSync and Back visible.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SYSAZA.Menu
{
	public class OptionsOuyaMenu : OptionsMenu 
	{
		public OptionsOuyaMenu() : base() {}

		protected override void Start ()
		{
			base.Start();
			HideNonOuyaButtons();
		}

		private void HideNonOuyaButtons()
		{
			_fullScreenButton.gameObject.SetActive(false);
			_shadowsButton.gameObject.SetActive(false);
			_resolutionButton.gameObject.SetActive(false);
			_qualityButton.gameObject.SetActive(false);
			_aaButton.gameObject.SetActive(false);
		}
	}
}
