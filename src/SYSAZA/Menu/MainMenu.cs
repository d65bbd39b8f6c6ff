/*
 * On awake, finds its buttons by name, wires click handlers, hides the buy button and writes the
 * error/version line. Opening the menu unlocks the cursor, hides continue when there is no saved
 * progress and selects continue or new game. Each click handler disables menu interaction and
 * raises an event for other code to act on, and the handlers are removed on destroy.
 */
using UnityEngine;

namespace SYSAZA.Menu {
public class MainMenu : Menu {
	protected MenuButton _continueButton;
	protected MenuButton _newGameButton;
	protected MenuButton _sceneSelectionButton;
	protected MenuButton _optionsButton;
	protected MenuButton _exitGameButton;
	protected MenuButton _buyButton;
	protected TMPro.TextMeshProUGUI _buyButtonLabel;

	protected override void OnAwake() {
		base.OnAwake();
		CacheButtons();
		AddListeners();	
		// With code -1 and a null message, the label gets only version text, and only when a
		// Version singleton exists.
		ShowError(-1, null);
	}
	
	protected virtual void BuyButtonLabel(string msg) {
		_buyButtonLabel.text = msg;
		// auto-select game buy button
		_nav.SelectMenuButton(_buyButton);				
	}
	
	protected virtual void ShowError(int errorCode, string errorMessage) {
		Transform errObj = transform.Find("Error");
		if (errObj != null) {
			// Codes below zero drop the prefix; code 3 with message "x" gives "Error (3) " and
			// then "x" on a new line.
			string code = errorCode > -1 ? "Error ("+errorCode+") " : string.Empty;
			string errMsg = errorMessage != null ? "\n"+errorMessage : string.Empty;
			if (Singleton<Version>.Instance != null) {
				// BUILD VERSION
				errMsg += "\nversion "+Singleton<Version>.Instance.BuildVersion;
				if (Singleton<Version>.Instance.BuildHash != string.Empty) {
					// BUILD HASH
					errMsg += " - "+Singleton<Version>.Instance.BuildHash;
				}
			}
			errObj.GetComponent<TMPro.TextMeshProUGUI>().text = code+ errMsg;
		}		
	}
	
	protected virtual void CacheButtons() {
		_continueButton = GetButtonByName("Continue Game");
		_newGameButton = GetButtonByName("New Game");
		_sceneSelectionButton = GetButtonByName("Scene Selection");			
		_optionsButton = GetButtonByName("Options");		
		_exitGameButton = GetButtonByName("Exit Game");		
		_buyButton = GetButtonByName("Buy Game");		
		// The label is the buy button's first child; the button stays hidden until something
		// activates it again.
		_buyButtonLabel = _buyButton.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
		_buyButton.gameObject.SetActive(false);
	}
	
	protected virtual void AddListeners() {
		_newGameButton.onClick.AddListener(NewGame);
		_continueButton.onClick.AddListener(ContinueGame);
		_sceneSelectionButton.onClick.AddListener(SceneSelection);
		_optionsButton.onClick.AddListener(Options);
		_exitGameButton.onClick.AddListener(ExitGame);
	}
	
	protected void ContinueButtonCheck() {
		if (ShouldHideContinueButton()) {
			_continueButton.gameObject.SetActive(false);
			AddPaddingToNewGameButton();
		}
	}		
	
	protected bool ShouldHideContinueButton() {
		return (!Singleton<GameProgress>.Instance.HasSavedProgress());
	}
	
	// there is no continue button, so give some padding so the new game button is easier to click
	protected virtual void AddPaddingToNewGameButton() {
		UnityEngine.UI.LayoutElement l = _newGameButton.GetComponent<UnityEngine.UI.LayoutElement>();
		l.minHeight = 120;
	}
	
	public override void Open() {
		base.Open();
		Screen.lockCursor = false;
		// Runs on every open but only ever hides continue; nothing here shows it again.
		ContinueButtonCheck();
		// Must follow the check, since the default choice depends on whether continue is still
		// active.
		SetDefaultButton();
	}
	
	/// <summary>
	/// Does nothing here; subclasses override it to show a message.
	/// </summary>
	public virtual void SetMessage(string message) {

	}
	
	protected virtual void SetDefaultButton() {
		if (_continueButton.gameObject.activeSelf) {
			_nav.SelectMenuButton(_continueButton);
		} else {
			_nav.SelectMenuButton(_newGameButton);
		}
	}

	protected virtual void ContinueGame() {
		// Every handler disables menu interaction before raising its event.
		DisableInteractions();
		Events.instance.Raise(new LoadLevelEvent(Singleton<GameProgress>.Instance.GetProgress()));
	}
	
	protected virtual void NewGame() {
		DisableInteractions();
		Events.instance.Raise(new NewGameEvent());
	}
	
	protected virtual void SceneSelection() {
		DisableInteractions();
		Events.instance.Raise(new OpenSceneSelectionEvent());
	}

	void Options() {
		DisableInteractions();
		Events.instance.Raise(new OpenOptionsEvent());		
	}

	void ExitGame() {
		DisableInteractions();
		Events.instance.Raise(new ExitGameEvent());		
	}
	
	protected override void OnDestroy() { 
		// Removes exactly the five handlers added in AddListeners.
		RemoveListeners();
	}
		
	protected virtual void RemoveListeners() {
		_newGameButton.onClick.RemoveListener(NewGame);
		_continueButton.onClick.RemoveListener(ContinueGame);
		_sceneSelectionButton.onClick.RemoveListener(SceneSelection);
		_optionsButton.onClick.RemoveListener(Options);
		_exitGameButton.onClick.RemoveListener(ExitGame);
	}
}
}
