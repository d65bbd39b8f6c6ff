/*
 * Builds the boot scene, or a small hand-made menu, and drives it through simulated keys, an
 * InControl pad and pointer events. The tests assert on the selected object, which menus are open,
 * raised game events, the loaded level, time scale and saved PlayerPrefs. Boot stores the built
 * root in sys, which Get and Find then search. Press holds a key for one frame and then waits so
 * menu transitions can finish. Record subscribes a list to Events.instance so a test can count or
 * inspect the events raised after that point.
 */
using System.Collections.Generic;
using InControl;
using SYSAZA.Menu;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.BootMenu
{
	// The boot scene's menus driven by keys, pad and pointer as a player would.
	public class MenuTests : Scene
	{
		/// <summary>
		/// Root of the scene built by the last Boot or BootScene.Build call; it is null until one
		/// runs.
		/// </summary>
		GameObject sys;

		/// <summary>
		/// Five seconds covers the intro: the first test sees the intro at 1 s and the main menu
		/// open by 5 s. Without the main menu, one second is enough.
		/// </summary>
		void Boot(bool mainMenu = true)
		{
			sys = BootScene.Build();
			sys.GetComponent<MenuSystem>().showMainMenu = mainMenu;
			Loop.RunSeconds(mainMenu ? 5f : 1f);
		}

		static void Press(KeyCode key, int frames = 40)
		{
			Input.SetKey(key, true);
			Loop.Run(1);
			Input.SetKey(key, false);
			Loop.Run(frames);
		}

		static string Selected { get { GameObject g = EventSystem.current.currentSelectedGameObject; return g == null ? null : g.name; } }
		/// <summary>
		/// Passing true includes inactive children, so closed menus can still be found.
		/// </summary>
		T Get<T>() where T : Component { return sys.GetComponentInChildren<T>(true); }
		GameObject Find(string path) { return sys.transform.Find(path).gameObject; }
		static List<T> Record<T>() where T : GameEvent { List<T> l = new List<T>(); Events.instance.AddListener<T>(l.Add); return l; }

		[Fact]
		public void IntroThenMainMenu_NewGameLoadsLevelOne()
		{
			sys = BootScene.Build();
			Loop.RunSeconds(1f);
			Assert.True(Object.FindObjectOfType<Intro>() != null);
			Loop.RunSeconds(4f);
			// Once the intro has run, the settings report that it should not play again.
			Assert.False(Singleton<GameSettings>.Instance.ShouldPlayIntro());
			Assert.True(Get<MainMenu>().isOpen);
			Assert.Equal("New Game", Selected);
			// Without saved progress, Continue Game is hidden and New Game takes the initial
			// selection.
			Assert.False(Find("MainMenu/Continue Game").activeSelf);
			Press(KeyCode.Return, 60);
			Assert.Equal("Loading...", Find("SceneTitle/Panel/Title").GetComponent<TextMeshProUGUI>().text);
			// Loading is delayed: the title shows "Loading..." while level 0 is still current, and
			// level 1 appears only about 4 s later.
			Assert.Equal(0, Application.loadedLevel);
			Loop.RunSeconds(4f);
			Assert.Equal(1, Application.loadedLevel);
			Assert.Equal(1, Singleton<GameProgress>.Instance.GetProgress());
			Assert.True(Singleton<GameSettings>.Instance != null);
		}

		[Fact]
		public void ExitGameQuitsAfterTheDimmerDarkens()
		{
			Boot();
			// Starting from New Game, three presses pass Scene Selection and Options to reach Exit
			// Game.
			for (int i = 0; i < 3; i++) Press(KeyCode.DownArrow);
			Assert.Equal("Exit Game", Selected);
			Press(KeyCode.Return, 60);
			Assert.True(MenuSystem.isQuitting);
			Assert.False(Loop.QuitRequested);
			// The quit request waits until the dimmer has faded to black, about 1.5 s.
			Loop.RunSeconds(1.5f);
			Assert.True(Loop.QuitRequested);
			Assert.Equal(Color.black, Find("Dimmer").GetComponent<Image>().color);
			// isQuitting is static, so it is reset here to keep later tests from starting in a
			// quitting state.
			MenuSystem.isQuitting = false;
		}

		[Fact]
		public void SavedProgressShowsContinueWhichLoadsThatLevel()
		{
			Make<GameProgress>().SetProgress(3);
			Version v = Make<Version>();
			v.BuildVersion = "1.2";
			v.BuildHash = "abc";
			Boot();
			Assert.Equal("Continue Game", Selected);
			// The version line is built from BuildVersion and BuildHash and shown in the Error
			// text after a leading newline.
			Assert.Equal("\nversion 1.2 - abc", Find("MainMenu/Error").GetComponent<TextMeshProUGUI>().text);
			Assert.False(Find("MainMenu/Buy Game").activeSelf);
			List<LoadLevelEvent> loads = Record<LoadLevelEvent>();
			Press(KeyCode.Return);
			// Continue raises a LoadLevelEvent for the saved progress index, and level 3 is loaded
			// about 4.5 s later.
			Assert.Equal(3, loads[0].index);
			Loop.RunSeconds(4.5f);
			Assert.Equal(3, Application.loadedLevel);
		}

		[Fact]
		public void MenuMakerAddsTheRegularMenuByName()
		{
			GameObject go = new GameObject("Menu");
			go.SetActive(false);
			MenuMaker maker = go.AddComponent<MenuMaker>();
			// The private _regularMenu name is set by reflection while the object is inactive, so
			// the component type named by the string is added when the object activates.
			typeof(MenuMaker).GetField("_regularMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(maker, "SceneSelector");
			go.SetActive(true);
			Assert.NotNull(go.GetComponent<SceneSelector>());
		}

		[Fact]
		public void EscapePausesWithThePauseMenu_ResumeRestoresTime()
		{
			Boot(false);
			List<GamePauseEvent> paused = Record<GamePauseEvent>();
			List<GameResumeEvent> resumed = Record<GameResumeEvent>();
			Press(KeyCode.Escape, 20);
			// Escape pauses at once: time scale 0, one pause event, Resume selected and the pause
			// button's animator marked Disabled.
			Assert.Equal(0f, Time.timeScale);
			Assert.Single(paused);
			Assert.True(PauseController.isPaused);
			Assert.True(Get<PauseMenu>().isOpen);
			Assert.Equal("Resume", Selected);
			Assert.True(Get<PauseButton>().GetComponent<Animator>().GetBool("Disabled"));
			Loop.RunSeconds(1f);
			Press(KeyCode.Return, 20);
			Assert.False(Get<PauseMenu>().isOpen);
			// Choosing Resume closes the menu, but time stays frozen until about 1.5 s later. Only
			// then is the single resume event seen.
			Assert.Equal(0f, Time.timeScale);
			Loop.RunSeconds(1.5f);
			Assert.Equal(1f, Time.timeScale);
			Assert.Single(resumed);
			Assert.False(PauseController.isPaused);
		}

		[Fact]
		public void KeysPadAndPointerMoveAndPress()
		{
			Boot();
			// S moves the selection down just as the down arrow does.
			Press(KeyCode.S);
			Assert.Equal("Scene Selection", Selected);
			Press(KeyCode.UpArrow);
			Press(KeyCode.UpArrow);
			Assert.Equal("New Game", Selected);
			InputDevice pad = new InputDevice("Pad");
			InputManager.AttachDevice(pad);
			try
			{
				pad.GetControl(InputControlType.DPadDown).SetValue(1f);
				Loop.Run(1);
				pad.GetControl(InputControlType.DPadDown).SetValue(0f);
				Loop.Run(1);
			}
			finally { InputManager.DetachDevice(pad); }
			Assert.Equal("Scene Selection", Selected);
			GameObject options = Find("MainMenu/Options");
			PointerEventData e = new PointerEventData(EventSystem.current);
			// Pointer enter alone moves the selection to the button, and a click then opens the
			// options menu.
			ExecuteEvents.Execute(options, e, ExecuteEvents.pointerEnterHandler);
			Assert.Equal("Options", Selected);
			ExecuteEvents.Execute(options, e, ExecuteEvents.pointerClickHandler);
			Loop.RunSeconds(1f);
			Assert.True(Get<OptionsMenu>().isOpen);
		}

		[Fact]
		public void OptionsChangeSettingsAndBackSavesThem()
		{
			Boot();
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return, 60);
			Assert.True(Get<OptionsMenu>().isOpen);
			Assert.Equal("Back", Selected);
			// The dimmer is at alpha 0.72 while the options menu is open.
			Assert.Equal(0.72f, Find("Dimmer").GetComponent<Image>().color.a, 2);
			Press(KeyCode.DownArrow);
			// Holding the right arrow for 20 frames raises the look sensitivity slider to 1.3.
			Input.SetKey(KeyCode.RightArrow, true);
			Loop.Run(20);
			Input.SetKey(KeyCode.RightArrow, false);
			Loop.Run(1);
			Assert.Equal(1.3f, Get<SliderOption>().GetValue(), 3);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Assert.True(Get<ToggleOption>().GetValue());
			Press(KeyCode.UpArrow);
			Press(KeyCode.UpArrow);
			// Back from the options menu writes both settings to PlayerPrefs and returns to the
			// main menu.
			Press(KeyCode.Return, 60);
			Assert.Equal(1.3f, PlayerPrefs.GetFloat("Look Sensitivity"), 3);
			Assert.Equal(1, PlayerPrefs.GetInt("Invert Y-Axis"));
			Assert.True(Get<MainMenu>().isOpen);
		}

		[Fact]
		public void MultiChoiceStepsWithArrowsAndHidesSurplusChoices()
		{
			Boot();
			MultiChoiceOption quality = (MultiChoiceOption)Find("OptionsMenu/Quality").GetComponent<MenuButton>();
			Events.instance.Raise(new OpenOptionsEvent());
			Loop.RunSeconds(1f);
			int chosen = -1;
			quality.OnValueChange += c => chosen = c;
			EventSystem.current.SetSelectedGameObject(quality.gameObject);
			// From the default choice, one right press selects choice 3 at full alpha while choice
			// 2 dims to 0.5. A second press keeps choice 3, so stepping stops at the last choice
			// instead of wrapping.
			Press(KeyCode.RightArrow);
			Assert.Equal(3, chosen);
			Assert.Equal(1f, Find("OptionsMenu/Quality/Choice 3").GetComponent<CanvasGroup>().alpha);
			Assert.Equal(0.5f, Find("OptionsMenu/Quality/Choice 2").GetComponent<CanvasGroup>().alpha);
			Press(KeyCode.RightArrow);
			Assert.Equal(3, chosen);
			int spacers = GameObject.FindGameObjectsWithTag("Spacer").Length;
			// With only two labels, the third choice object is deactivated. FindGameObjectsWithTag
			// counts active objects only, so the Spacer count drops by two while other options'
			// spacers stay active.
			quality.SetChoiceLabels(new[] { "A", "B" });
			Assert.False(Find("OptionsMenu/Quality/Choice 2").activeSelf);
			Assert.Equal(spacers - 2, GameObject.FindGameObjectsWithTag("Spacer").Length);
			Assert.True(Find("OptionsMenu/Anti Aliasing/Spacer").activeSelf);
		}

		[Fact]
		public void SceneSelectionPagesAndLoadsThePickedScene()
		{
			Boot();
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return, 60);
			Assert.True(Get<SceneSelectionMenu>().isOpen);
			TextMeshProUGUI pageText = Get<ScenePagesNav>().GetComponentInChildren<TextMeshProUGUI>();
			// Thumbnails are paged three at a time, so five scenes give "1-3" and "4-5". On the
			// last page the unused bottom thumbnail is hidden and the right arrow is not
			// interactable.
			Assert.Equal("1-3", pageText.text);
			Press(KeyCode.UpArrow);
			Press(KeyCode.RightArrow);
			Assert.Equal("4-5", pageText.text);
			Assert.False(Find("SceneSelectionMenu/BottomScene").activeSelf);
			Assert.False(Find("SceneSelectionMenu/ScenePagesNav/Right Arrow").GetComponent<Button>().interactable);
			Assert.Equal("Fifth Scene", Find("SceneSelectionMenu/MiddleScene/Label").GetComponent<TextMeshProUGUI>().text);
			Press(KeyCode.UpArrow);
			// On the second page the middle thumbnail holds the fifth scene, which loads as level
			// 5.
			Assert.Equal("MiddleScene", Selected);
			Press(KeyCode.Return);
			Assert.False(Get<SceneSelectionMenu>().isOpen);
			Loop.RunSeconds(4.5f);
			Assert.Equal(5, Application.loadedLevel);
		}

		[Fact]
		public void BottomThumbnailPagedOntoALoneLastSceneLoadsThatScene()
		{
			new GameObject("EventSystem").AddComponent<EventSystem>();
			GameObject menu = new GameObject("SceneSelectionMenu");
			menu.SetActive(false);
			// Four scenes give a second page with a single scene on it.
			menu.AddComponent<SceneList>().scenes = new[] { new SceneData(), new SceneData(), new SceneData(), new SceneData() };
			foreach (string b in new[] { "TopScene", "MiddleScene", "BottomScene" })
			{
				Image thumb = Make<Image>(b, menu.transform);
				Make<TextMeshProUGUI>("Label", thumb.transform);
				thumb.gameObject.AddComponent<SceneButton>();
			}
			GameObject pages = Make<ScenePagesNav>("ScenePagesNav", menu.transform).gameObject;
			Make<TextMeshProUGUI>("Page Text", pages.transform);
			Make<Image>("Left Arrow", pages.transform).gameObject.AddComponent<Button>();
			Make<Image>("Right Arrow", pages.transform).gameObject.AddComponent<Button>();
			Make<MenuButton>("Back", menu.transform);
			SceneSelectionMenu scenes = menu.AddComponent<SceneSelectionMenu>();
			menu.SetActive(true);
			scenes.Open();
			Loop.Run(1);
			List<LoadLevelEvent> loads = Record<LoadLevelEvent>();
			EventSystem.current.SetSelectedGameObject(menu.transform.Find("BottomScene").gameObject);
			// Pressing right on the bottom thumbnail pages forward, and the selection moves to the
			// top thumbnail, the only one holding a scene. Confirming it loads index 4.
			Press(KeyCode.RightArrow);
			Assert.Equal("TopScene", Selected);
			Press(KeyCode.Return);
			Assert.Equal(4, loads[0].index);
		}

		[Fact]
		public void SceneTitleFadesInAndOut()
		{
			Boot(false);
			SceneTitle title = Get<SceneTitle>();
			TextMeshProUGUI text = Find("SceneTitle/Panel/Title").GetComponent<TextMeshProUGUI>();
			Image dimmer = Find("SceneTitle/Scene Title Dimmer").GetComponent<Image>();
			title.ShowSceneTitle("A Title");
			// The dimmer turns black at once, and the title text reaches white within about a
			// second.
			Assert.Equal(Color.black, dimmer.color);
			Loop.RunSeconds(1.1f);
			Assert.Equal(Color.white, text.color);
			sys.GetComponent<MenuSystem>().HideSceneTitle();
			Loop.RunSeconds(3.1f);
			// Hiding runs in two stages: the dimmer clears after about 3 s while the text is still
			// active, and both objects are deactivated about 3 s later.
			Assert.Equal(Color.clear, dimmer.color);
			Assert.True(text.gameObject.activeSelf);
			Loop.RunSeconds(3.1f);
			Assert.False(text.gameObject.activeSelf);
			Assert.False(dimmer.gameObject.activeSelf);
		}

		[Fact]
		public void VerticalNavigationSkipsHiddenButtonsAndStopsAtTheEnds()
		{
			Boot();
			Press(KeyCode.UpArrow);
			Assert.Equal("New Game", Selected);
			// Six presses are more than enough to reach the end, and the selection stays on Exit
			// Game, so navigation does not wrap.
			for (int i = 0; i < 6; i++) Press(KeyCode.DownArrow);
			Assert.Equal("Exit Game", Selected);
		}

		[Fact]
		public void PadCancelOnAThumbnailGoesBackWithoutLoading_AndDoesNothingOnTheMainMenu()
		{
			Boot();
			Events.instance.Raise(new OpenSceneSelectionEvent());
			Loop.RunSeconds(1f);
			EventSystem.current.SetSelectedGameObject(Find("SceneSelectionMenu/TopScene"));
			InputDevice pad = new InputDevice("Pad");
			InputManager.AttachDevice(pad);
			try
			{
				for (int i = 0; i < 2; i++)
				{
					// The first cancel leaves the thumbnail for the main menu without loading. The
					// second is pressed on the main menu and must change nothing.
					pad.GetControl(InputControlType.Action2).SetValue(1f);
					Loop.Run(1);
					pad.GetControl(InputControlType.Action2).SetValue(0f);
					Loop.RunSeconds(5f);
					Assert.True(Get<MainMenu>().isOpen);
					Assert.Equal(0, Application.loadedLevel);
				}
			}
			finally { InputManager.DetachDevice(pad); }
		}


		[Fact]
		public void RestartKeyReloadsTheBootSceneOnce()
		{
			int loads = 0;
			Loop.RegisterLevel(0, "Boot", () => loads++);
			// DontDestroyOnLoad keeps the listener alive across the reload it triggers.
			Object.DontDestroyOnLoad(Make<RestartDemoListener>().gameObject);
			Press(KeyCode.I, 2);
			Press(KeyCode.I, 2);
			// Two quick presses of I, two frames apart, must reload the boot scene only once.
			Assert.Equal(1, loads);
		}

		[Fact]
		public void DemoMenuPlaysWithoutContinueOrExit()
		{
			GameObject menu = new GameObject("MainMenu");
			menu.SetActive(false);
			foreach (string b in new[] { "Continue Game", "New Game", "Scene Selection", "Options", "Exit Game", "Buy Game" })
			{
				MenuButton button = Make<MenuButton>(b, menu.transform);
				Make<TextMeshProUGUI>("Label", button.transform).text = b;
				// The LayoutElement must exist before MainDemoMenu activates, because the demo
				// menu sets New Game's minimum height to 120.
				button.gameObject.AddComponent<LayoutElement>();
			}
			menu.AddComponent<MainDemoMenu>();
			menu.SetActive(true);
			Assert.Equal("Play Demo", menu.transform.Find("New Game/Label").GetComponent<TextMeshProUGUI>().text);
			Assert.False(menu.transform.Find("Continue Game").gameObject.activeSelf);
			Assert.False(menu.transform.Find("Exit Game").gameObject.activeSelf);
			Assert.Equal(120f, menu.transform.Find("New Game").GetComponent<LayoutElement>().minHeight);
			List<NewGameEvent> games = Record<NewGameEvent>();
			// Clicking the relabelled New Game button raises exactly one NewGameEvent.
			menu.transform.Find("New Game").GetComponent<MenuButton>().onClick.Invoke();
			Assert.Single(games);
		}
	}
}
