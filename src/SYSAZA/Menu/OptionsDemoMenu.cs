/*
 * After base Start, hides the full-screen, shadow, invert, resolution, quality and anti-aliasing
 * option buttons.
 */
using UnityEngine;

namespace SYSAZA.Menu {
public class OptionsDemoMenu : OptionsMenu {
	
	protected override void Start() {
		base.Start();
		HideNonDemoButtons();
	}
	
	private void HideNonDemoButtons() {
		_fullScreenButton.gameObject.SetActive(false);
		_shadowsButton.gameObject.SetActive(false);
		_invertButton.gameObject.SetActive(false);
		_resolutionButton.gameObject.SetActive(false);
		_qualityButton.gameObject.SetActive(false);
		_aaButton.gameObject.SetActive(false);
	}
}
}
