/*
 * Pause screen with five buttons, each of which turns off the menu's interactions and then raises
 * a matching event through Events.instance: open main menu, options, scene selection, exit game or
 * resume. The menu does not act on these itself; whatever listens for the events opens the next
 * screen or resumes play. Buttons are found by child name and wired once in OnAwake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SYSAZA.Menu;
using UnityEngine.Events;

namespace SYSAZA.Menu
{
	public class PauseMenu : Menu 
	{
		protected MenuButton _optionsButton;
		protected MenuButton _sceneSelectionButton;
		protected MenuButton _mainMenuButton;
		protected MenuButton _exitGameButton;
		protected MenuButton _resumeButton;

		public PauseMenu() : base() {}

		protected override void OnAwake ()
		{
			// CacheButtons must run before AddButtonListeners, which dereferences every cached
			// field.
			CacheButtons();
			AddButtonListeners();
		}

		private void CacheButtons()
		{
			_optionsButton = GetButtonByName("Options");
			_sceneSelectionButton = GetButtonByName("Scene Selection");
			_mainMenuButton = GetButtonByName("Main Menu");
			_exitGameButton = GetButtonByName("Exit Game");
			_resumeButton = GetButtonByName("Resume");
		}

		private void AddButtonListeners()
		{
			_optionsButton.onClick.AddListener(Options);
			_sceneSelectionButton.onClick.AddListener(SceneSelection);
			_mainMenuButton.onClick.AddListener(MainMenu);
			_exitGameButton.onClick.AddListener(ExitGame);
			_resumeButton.onClick.AddListener(Resume);
		}

		private void MainMenu()	
		{
			DisableInteractions();
			Events.instance.Raise(new OpenMainMenuEvent());
		}

		private void Options() 
		{
			DisableInteractions();
			Events.instance.Raise(new OpenOptionsEvent());
		}

		private void SceneSelection() 
		{
			DisableInteractions();
			Events.instance.Raise(new OpenSceneSelectionEvent());
		}

		private void ExitGame() 
		{
			DisableInteractions();
			Events.instance.Raise(new ExitGameEvent());
		}

		private void Resume() 
		{
			DisableInteractions();
			Events.instance.Raise(new ResumeEvent());
		}

		public override void Open()
		{
			base.Open();
			// Opening puts focus on Resume.
			_nav.SelectMenuButton(_resumeButton);
		}
	}
}
