/*
 * Pause menu variant that hides its exit button after base awake setup.
 */
using UnityEngine;

namespace SYSAZA.Menu {
public class PauseDemoMenu : PauseMenu {
	
	protected override void OnAwake() {
		base.OnAwake();
		HideExitButton();
	}
	
	private void HideExitButton() {
		_exitGameButton.gameObject.SetActive(false);
	}
}
}
