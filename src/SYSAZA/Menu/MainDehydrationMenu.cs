/*
 * After base setup, hides continue, relabels and pads the new-game button; SetMessage instead
 * hides the other buttons and shows the message as the exit button's label.
 */
using UnityEngine;

namespace SYSAZA.Menu {
public class MainDehydrationMenu : MainMenu {
	protected override void OnAwake() {
		base.OnAwake();
		
		HideNonDemoButtons();
		RenameNewGameButton();
		AddPaddingToNewGameButton();
	}
	
	private void HideNonDemoButtons() {
		_continueButton.gameObject.SetActive(false);
	}

	public override void SetMessage(string message) {
		_continueButton.gameObject.SetActive(false);
		_newGameButton.gameObject.SetActive(false);
		_sceneSelectionButton.gameObject.SetActive(false);
		_optionsButton.gameObject.SetActive(false);

		// The label must be the exit button's first child for this lookup to work.
		TMPro.TextMeshProUGUI t = _exitGameButton.gameObject.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
		t.text = message;
	}

	private void RenameNewGameButton() {
		TMPro.TextMeshProUGUI t = _newGameButton.gameObject.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
		t.text = "Play Dehydration";
	}
}
}
