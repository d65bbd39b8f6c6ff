/*
 * Runs the menus, the dimmer and the scene transitions of one scene. Awake makes sure a
 * GameSettings exists, attaches a MenuSwitcher and a PauseController, and caches the child menus,
 * title and dimmer. Start registers the menus, pause delegates and event listeners, then waits for
 * GameSettings to initialize before playing the intro or entering the start state. Events and
 * pause callbacks are routed to the switcher, and scene loads go through LoadSceneWithDelay. Every
 * dimmer tween carries the id "Dimmer", so each new fade kills the one already running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace SYSAZA.Menu
{
	public class MenuSystem : MonoBehaviour
	{
		public const string mainTitle = "That Dragon, Cancer";
		public const string loadingMessage = "Loading...";

		/// <summary>
		/// Marks the main-menu scene: Awake hides the title and sets the dimmer to black, and
		/// OpenMainMenuEvent opens the main menu instead of loading index 0.
		/// </summary>
		public bool showMainMenu;

		public MainMenuSoundControl _mainMenuSoundControl;

		public Intro intro;
		
		// scene components
		MenuSwitcher _switcher;
		PauseController _pauseController;

		// menus
		MainMenu _mainMenu;
		OptionsMenu _optionsMenu;
		SceneSelectionMenu _sceneSelection;
		PauseMenu _pauseMenu;

		SceneTitle _sceneTitle;
		Image _dimmer;

		public static bool isQuitting = false;

		void Awake ()
		{
			CheckForGameSettings ();
			// Runs in Awake so that Start can register on _switcher and _pauseController.
			// CacheComponents must come before the block below, which uses _sceneTitle and
			// _dimmer.
			AddMenuComponents ();
			CacheComponents ();

			if (showMainMenu)
			{
				_sceneTitle.Disable ();
				_dimmer.color = Color.black;
			}

		}

		void CheckForGameSettings ()
		{
			if (Singleton<GameSettings>.Instance == null)
			{
				CreateGameSettings ();
			}
		}

		void CreateGameSettings ()
		{
			GameObject gc = new GameObject();
			gc.name = "Game Settings";
			gc.AddComponent <GameSettings> ();
		}

		void AddMenuComponents ()
		{
			_switcher = gameObject.AddComponent <MenuSwitcher> ();
			_pauseController = gameObject.AddComponent <PauseController> ();
		}

		void Start ()
		{
			EventSystem.current.SetSelectedGameObject (null);
			AddMenusToSwitcher ();
			AddDelegates ();
			AddEventListeners ();
			// Clears isAnyMenuOpen, so the first OpenMenu call opens at once instead of after the
			// switcher's 0.5 s delay.
			_switcher.CloseAllMenus ();
			StartCoroutine ("WaitForInitialized");

		}

		IEnumerator WaitForInitialized ()
		{
			while (!Singleton<GameSettings>.Instance.IsInitialized ())
			{
				yield return null;
			}

			if (ShouldPlayIntro ())
			{
				PlayIntro ();
			}
			else
			{
				SetSceneStartState ();
			}
		}

		bool ShouldPlayIntro ()
		{
			return showMainMenu && Singleton<GameSettings>.Instance.ShouldPlayIntro();
		}

		void PlayIntro ()
		{
			intro.gameObject.SetActive (true);
			AddEventListeners();
			_sceneTitle.Disable();
		}

		void CacheComponents ()
		{
			// sub menus are deactivated at this point, so use GetComponentInChildren <T> () version
			_mainMenu = this.GetMenu <MainMenu> ();
			_optionsMenu = this.GetMenu <OptionsMenu> ();
			_sceneSelection = this.GetMenu <SceneSelectionMenu> ();
			_pauseMenu = this.GetMenu <PauseMenu> ();
			_sceneTitle = this.GetMenu <SceneTitle> ();
			_dimmer = GetDimmer ();
		}

		T GetMenu <T>() where T : Behaviour
		{
			return gameObject.GetComponentInChildren <T>(true);
		}

		Image GetDimmer ()
		{
			// Without includeInactive, a Dimmer under an inactive parent is missed. The name must
			// match exactly, or null is returned.
			Image [] images = gameObject.GetComponentsInChildren <Image> ();

			for (int i = 0; i < images.Length; i++)
			{
				if (images[i].gameObject.name == "Dimmer")
				{
					return images [i];
				}
			}

			return null;
		}

		void AddMenusToSwitcher ()
		{
			_switcher.AddMenu (_mainMenu);
			_switcher.AddMenu (_optionsMenu);
			_switcher.AddMenu (_sceneSelection);
			_switcher.AddMenu (_pauseMenu);
		}

		void AddDelegates ()
		{
			_pauseController.OnPause += OnOpenPauseEvent;
			_pauseController.OnResume += OnResumeEvent;
		}

		void AddEventListeners ()
		{
			Events.instance.AddListener <IntroCompleteEvent> (OnIntroComplete);
			Events.instance.AddListener <OpenMainMenuEvent> (OnOpenMainMenuEvent);
			Events.instance.AddListener <OpenSceneSelectionEvent> (OnOpenSceneSelectionEvent);
			Events.instance.AddListener <OpenOptionsEvent> (OnOpenOptionsEvent);
			Events.instance.AddListener <ExitGameEvent> (OnExitGameEvent);
			Events.instance.AddListener <MenuBackEvent> (OnMenuBackEvent);
			Events.instance.AddListener <NewGameEvent> (OnNewGameEvent);
			Events.instance.AddListener <LoadLevelEvent> (OnLoadLevelEvent);
		}

		void SetSceneStartState ()
		{
			if (showMainMenu)
			{
				Events.instance.Raise (new OpenMainMenuEvent ());
			}
			else
			{
				_pauseController.Enable ();
				_sceneTitle.ShowSceneTitle (_sceneSelection.GetSceneTitle (Application.loadedLevel));
			}
		}

		public void HideSceneTitle ()
		{
			_sceneTitle.HideSceneTitle ();
		}

		public void ShowMainTitle ()
		{
			_sceneTitle.ShowMainTitle (mainTitle);
		}

		public void LoadNextScene ()
		{
			// Example: at build index 3 with a next scene, index 4 loads; otherwise progress
			// resets and index 0 loads.
			if (_sceneSelection.HasNextScene ())
			{
				StartCoroutine ("LoadSceneWithDelay", Application.loadedLevel + 1);
			}
			else
			{
				LoadMainMenuFromGameComplete ();
			}
		}

		/// <summary>
		/// Shared transition: pausing is disabled, the cursor is locked and loading text is shown,
		/// then the dimmer and menu sounds fade over 4 s. The waits use real seconds, and
		/// Time.timeScale is set back to 1 just before loading, so a stopped time scale cannot
		/// stall the sequence.
		/// </summary>
		IEnumerator LoadSceneWithDelay (int lvl)
		{
			_pauseController.Disable ();
			Screen.lockCursor = true;
			_sceneTitle.ShowLoading (loadingMessage);

			float loadDelay = 4f;
			AnimateDimmerOut (loadDelay);
			FadeOutMainMenuSounds (loadDelay);
			Singleton<GameProgress>.Instance.SetProgress (lvl);
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (loadDelay));
			// After the fade, BeforeLoadLevelEvent goes out and the UI selection is cleared, 0.2 s
			// before the load.
			Events.instance.Raise (new BeforeLoadLevelEvent());
			EventSystem.current.SetSelectedGameObject (null);
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (0.2f));
			Time.timeScale = 1f;
			Application.LoadLevel (lvl);
		}

		void LoadMainMenuFromGameComplete ()
		{
			Singleton<GameProgress>.Instance.ResetProgress ();
			StartCoroutine ("LoadSceneWithDelay", 0);
		}

		void OnOpenPauseEvent ()
		{
			// Ignored when the scene selection has no scenes. Stopping WaitToDimBeforeResuming
			// keeps a fade-out still pending from an earlier resume from clearing the new dim.
			if (_sceneSelection.HasScenes())
			{
				StopCoroutine ("WaitToDimBeforeResuming");
				_switcher.OpenMenu (_pauseMenu);
				AnimateDimmerIn ();
			}
		}

		void OnResumeEvent ()
		{
			_switcher.CloseAllMenus ();
			// Menus close at once; the dimmer starts fading out 0.5 s later and takes 3.5 s.
			StartCoroutine ("WaitToDimBeforeResuming");
		}

		IEnumerator WaitToDimBeforeResuming ()
		{
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (0.5f));
			AnimateDimmerOut (3.5f);
		}

		public void DoLoadScene (int level)
		{
			// Adds one: DoLoadScene(2) loads build index 3, whereas a LoadLevelEvent index is
			// loaded as given.
			StartCoroutine ("LoadSceneWithDelay", level + 1);
		}

		void OnLoadLevelEvent (LoadLevelEvent e)
		{
			_switcher.CloseAllMenus ();
			StartCoroutine ("LoadSceneWithDelay", e.index);
		}

		void OnOpenMainMenuEvent (OpenMainMenuEvent e)
		{
			if (showMainMenu)
			{
				OpenMainMenu ();
			}
			else
			{
				// Outside the main-menu scene, the same event closes the pause menu and loads
				// index 0.
				ClosePauseMenuAndLoadMainMenu ();
			}
		}

		void OpenMainMenu ()
		{
			AnimateDimmerOut (1f);
			_sceneTitle.Disable ();
			_switcher.OpenMenu (_mainMenu);
		}

		void ClosePauseMenuAndLoadMainMenu ()
		{
			_pauseMenu.Close (); 
			StartCoroutine ("LoadSceneWithDelay", 0);
		}

		void AnimateDimmerIn ()
		{
			// Activated first because a completed fade-out deactivates it. Killing without
			// completing stops a running fade-out and skips its OnComplete, so the dimmer stays
			// active. SetUpdate(true) lets the 1 s fade to 0.72 alpha run while timeScale is 0.
			_dimmer.gameObject.SetActive (true);
			DOTween.Kill ("Dimmer", false);
			_dimmer.DOColor (new Color (0f, 0f, 0f, 0.72f), 1f).SetId ("Dimmer").SetUpdate (true);
		}

		void FadeOutMainMenuSounds (float time)
		{
			if (_mainMenuSoundControl != null)
			{
				_mainMenuSoundControl.FadeOutSounds (time);
			}
		}

		void AnimateDimmerOut (float time)
		{
			DOTween.Kill ("Dimmer", false);
			_dimmer.DOColor (Color.clear, time).SetId ("Dimmer").SetUpdate (true).OnComplete (OnAnimateDimmerOut);
		}

		void OnAnimateDimmerOut ()
		{
			_dimmer.gameObject.SetActive (false);
		}

		void OnOpenSceneSelectionEvent (OpenSceneSelectionEvent e)
		{
			_switcher.OpenMenu (_sceneSelection);
			FadeInDimmerIfMainMenu ();
		}

		void OnOpenOptionsEvent (OpenOptionsEvent e)
		{
			_switcher.OpenMenu (_optionsMenu);
			FadeInDimmerIfMainMenu ();
		}

		void FadeInDimmerIfMainMenu ()
		{
			// Unity's object bool test: true while the cached MainMenu exists, whether or not it
			// is open.
			if (_mainMenu)
			{
				AnimateDimmerIn ();
			}
		}

		void OnExitGameEvent (ExitGameEvent e)
		{
			if (_mainMenu.isOpen)
			{
				_mainMenu.Close ();
			}

			// Restarting rather than stacking means repeated exit events drive a single 2 s fade
			// before quitting.
			StopCoroutine ("DoQuit");
			StartCoroutine ("DoQuit");
		}

		IEnumerator DoQuit ()
		{
			Time.timeScale = 1f;
			isQuitting = true;
			_dimmer.gameObject.SetActive (true);
			DOTween.Kill ("Dimmer", false);
			_dimmer.DOColor (Color.black, 2f).SetId ("Dimmer").SetUpdate (true);
            yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (2f));
			Application.Quit ();
		}

		void OnIntroComplete (IntroCompleteEvent e)
		{
			// Removed first, so intro completion is handled only once before the normal start
			// state.
			Events.instance.RemoveListener <IntroCompleteEvent> (OnIntroComplete);

			Singleton<GameSettings>.Instance.SetIntroComplete ();

			SetSceneStartState ();
		}

		void OnMenuBackEvent (MenuBackEvent e)
		{
			_switcher.GoToPreviousMenu ();

			// Checked right after GoToPreviousMenu. While a menu is open the switcher defers
			// SetCurrentMenu by 0.5 s, so GetPreviousMenu still names the menu from before Back.
			// Example: main then options leaves main as previous; Back reopens main, the check
			// matches, and the dimmer fades out over 1 s.
			if (GoingBackToMainMenu ())
			{
				AnimateDimmerOut (1f);
			}
		}

		bool GoingBackToMainMenu ()
		{
			return _mainMenu && _switcher.GetPreviousMenu () == _mainMenu;
		}

		void OnNewGameEvent (NewGameEvent e)
		{
			StartNewGame ();
		}

		void StartNewGame ()
		{
			_pauseController.Enable ();
			_switcher.CloseAllMenus ();
			Singleton<GameProgress>.Instance.ResetProgress ();
			StartCoroutine ("LoadSceneWithDelay", 1);
		}

		void OnDestroy ()
		{
			RemoveDelegates ();
			RemoveListeners ();
			DOTween.Kill ("Dimmer", false);
		}

		void RemoveDelegates ()
		{
			_pauseController.OnPause -= OnOpenPauseEvent;
			_pauseController.OnResume -= OnResumeEvent;
		}

		void RemoveListeners ()
		{
			Events.instance.RemoveListener <IntroCompleteEvent> (OnIntroComplete);
			Events.instance.RemoveListener <OpenMainMenuEvent> (OnOpenMainMenuEvent);
			Events.instance.RemoveListener <OpenSceneSelectionEvent> (OnOpenSceneSelectionEvent);
			Events.instance.RemoveListener <OpenOptionsEvent> (OnOpenOptionsEvent);
			Events.instance.RemoveListener <ExitGameEvent> (OnExitGameEvent);
			Events.instance.RemoveListener <MenuBackEvent> (OnMenuBackEvent);
			Events.instance.RemoveListener <NewGameEvent> (OnNewGameEvent);
			Events.instance.RemoveListener <LoadLevelEvent> (OnLoadLevelEvent);
		}
	}

}
