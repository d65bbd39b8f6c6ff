/*
 * After base setup, hides the continue and exit buttons, relabels the new-game button and pads it.
 */
using UnityEngine;

namespace SYSAZA.Menu {
public class MainDemoMenu : MainMenu {
	protected override void OnAwake() {
		base.OnAwake();

		HideNonDemoButtons();
		RenameNewGameButton();
		AddPaddingToNewGameButton();
	}
	
	private void HideNonDemoButtons() {
		_continueButton.gameObject.SetActive(false);
		_exitGameButton.gameObject.SetActive(false);
	}

	private void RenameNewGameButton() {
		// Uses the first text component found under the button, not the first child.
		TMPro.TextMeshProUGUI t = _newGameButton.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>();
		t.text = "Play Demo";
	}
}
}
