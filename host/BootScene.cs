// The boot scene as the editor lays it out: the menu system with its menus, buttons and texts under the names the menu code looks up.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using SYSAZA.Menu;

/// <summary>
/// Every member is static; Build makes fresh objects on each call and keeps no state between calls.
/// </summary>
public static class BootScene
{
	/// <summary>
	/// Program sets the level count to this length plus one, so level 0 is the boot scene and each
	/// title gets a level. Build turns each title into an included SceneData whose full title is
	/// its upper-case form, e.g. "FIRST SCENE".
	/// </summary>
	public static readonly string[] SceneTitles = { "First Scene", "Second Scene", "Third Scene", "Fourth Scene", "Fifth Scene" };

	// Returns the MenuSystem's object; the scene's roots are the camera, the event system, GameManager, the canvas, the sounds and the intro.
	public static GameObject Build()
	{
		GameObject cam = new GameObject("Main Camera");
		// The MainCamera tag is what Unity's Camera.main looks for.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		// Program reads the selected button from EventSystem.current, so the scene needs this
		// object.
		GameObject es = new GameObject("EventSystem");
		es.AddComponent<EventSystem>();
		es.AddComponent<StandaloneInputModule>();
		new GameObject("GameManager").AddComponent<GameManager>();

		GameObject sounds = new GameObject("MainMenuSoundControl");
		// Created inactive, so in Unity the sound components added below don't wake until their
		// fields are filled; Build switches it on near its end.
		sounds.SetActive(false);
		MainMenuSoundControl soundControl = sounds.AddComponent<MainMenuSoundControl>();
		soundControl.ambience = Sound(sounds, "Ambience", true);
		soundControl.ambience.fadeVolumeFactor = 0f;
		soundControl.numinousBell = Sound(sounds, "Numinous Bell", false);
		GameObject introObject = new GameObject("Intro");
		// Left inactive; Build only hands the Intro to the MenuSystem and never activates it.
		introObject.SetActive(false);
		Intro intro = introObject.AddComponent<Intro>();

		GameObject canvas = new GameObject("Menu Canvas");
		// Because the canvas is inactive while every menu component is added, their Awake runs
		// only at canvas.SetActive(true), when the whole tree under it exists.
		canvas.SetActive(false);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<CanvasScalerPlus>();
		GameObject sys = Child(canvas, "MenuSystem");
		Child(sys, "Dimmer").AddComponent<Image>();

		GameObject title = Child(sys, "SceneTitle");
		title.AddComponent<CanvasGroup>();
		// Program finds this text by the path "Panel/Title" under SceneTitle, so the two names
		// must stay as they are.
		Child(Child(title, "Panel"), "Title").AddComponent<TextMeshProUGUI>();
		Child(title, "Scene Title Dimmer").AddComponent<Image>();
		title.AddComponent<SceneTitle>();

		GameObject pause = Child(sys, "PauseButton");
		pause.AddComponent<Image>();
		pause.AddComponent<Animator>();
		pause.AddComponent<PauseButton>();

		GameObject main = Child(sys, "MainMenu");
		// Six main-menu buttons, each with a LayoutElement; the Error text follows them.
		foreach (string b in new[] { "Continue Game", "New Game", "Scene Selection", "Options", "Exit Game", "Buy Game" })
			Button<MenuButton>(main, b).gameObject.AddComponent<LayoutElement>();
		Child(main, "Error").AddComponent<TextMeshProUGUI>();
		main.AddComponent<MainMenu>();

		GameObject options = Child(sys, "OptionsMenu");
		Button<MenuButton>(options, "Back");
		// The look-sensitivity slider ranges from 0.1 to 3.
		Slider slider = Child(Button<SliderOption>(options, "Look Sensitivity").gameObject, "Slider").AddComponent<Slider>();
		slider.minValue = 0.1f;
		slider.maxValue = 3f;
		foreach (string t in new[] { "Invert Y-Axis", "Shadows", "Full Screen", "Toggle VSync" })
			Child(Button<ToggleOption>(options, t).gameObject, "Toggle").AddComponent<Toggle>();
		Choices(Button<MultiChoiceOption>(options, "Resolution").gameObject, "", "", "");
		Choices(Button<MultiChoiceOption>(options, "Quality").gameObject, "Low", "Medium", "High", "Ultra");
		Choices(Button<MultiChoiceOption>(options, "Anti Aliasing").gameObject, "Off", "4x", "8x");
		options.AddComponent<OptionsMenu>();

		GameObject scenes = Child(sys, "SceneSelectionMenu");
		List<SceneData> data = new List<SceneData>();
		// Every scene is marked included, so all five can be listed.
		foreach (string t in SceneTitles) data.Add(new SceneData { included = true, title = t, titleFull = t.ToUpper() });
		scenes.AddComponent<SceneList>().scenes = data.ToArray();
		// Three scene buttons, one page's worth; ScenePagesNav shows the page text beside the
		// arrows.
		foreach (string b in new[] { "TopScene", "MiddleScene", "BottomScene" })
			Button<SceneButton>(scenes, b).gameObject.AddComponent<Image>();
		GameObject pages = Child(scenes, "ScenePagesNav");
		Child(pages, "Page Text").AddComponent<TextMeshProUGUI>();
		Child(pages, "Left Arrow").AddComponent<Image>().gameObject.AddComponent<Button>();
		Child(pages, "Right Arrow").AddComponent<Image>().gameObject.AddComponent<Button>();
		pages.AddComponent<ScenePagesNav>();
		Button<MenuButton>(scenes, "Back");
		scenes.AddComponent<SceneSelectionMenu>();

		GameObject pauseMenu = Child(sys, "PauseMenu");
		foreach (string b in new[] { "Resume", "Options", "Scene Selection", "Main Menu", "Exit Game" }) Button<MenuButton>(pauseMenu, b);
		pauseMenu.AddComponent<PauseMenu>();

		// The MenuSystem is added last, after every menu exists, and its fields are set before
		// either parent is switched on.
		MenuSystem menuSystem = sys.AddComponent<MenuSystem>();
		menuSystem.showMainMenu = true;
		menuSystem.intro = intro;
		menuSystem._mainMenuSoundControl = soundControl;
		// The sounds are activated before the canvas, so the sound control is awake by the time
		// the MenuSystem wakes.
		sounds.SetActive(true);
		canvas.SetActive(true);
		return sys;
	}

	/// <summary>
	/// SetParent with false keeps the new object's local position, rotation and scale at their
	/// defaults under the parent.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// A button with its label as first child.
	static T Button<T>(GameObject menu, string name) where T : MenuButton
	{
		GameObject go = Child(menu, name);
		// The label's text is the button's own name, so each button reads as the name it was
		// created under.
		Child(go, "Label").AddComponent<TextMeshProUGUI>().text = name;
		return go.AddComponent<T>();
	}

	// The choice buttons of a multi-choice option, a "Spacer" before each but the first.
	static void Choices(GameObject option, params string[] labels)
	{
		for (int i = 0; i < labels.Length; i++)
		{
			if (i > 0)
			{
				GameObject spacer = Child(option, "Spacer");
				spacer.tag = "Spacer";
				// Choice i sits at x = 200·i, and its spacer sits halfway back to the choice
				// before it; for i = 2, the choice is at 400 and the spacer at 300.
				spacer.transform.localPosition = new Vector3(200f * i - 100f, 0f, 0f);
			}
			GameObject choice = Child(option, "Choice " + i);
			choice.transform.localPosition = new Vector3(200f * i, 0f, 0f);
			choice.AddComponent<CanvasGroup>();
			Child(choice, "Label").AddComponent<TextMeshProUGUI>().text = labels[i];
			choice.AddComponent<Button>();
		}
	}

	/// <summary>
	/// Builds a child with its own AudioSource and a ManagedSound that names one clip, the object's
	/// name, under "Sounds/Menu/". It does not play on awake.
	/// </summary>
	static ManagedSound Sound(GameObject parent, string name, bool looped)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<AudioSource>();
		ManagedSound s = go.AddComponent<ManagedSound>();
		s.audioClipPath = "Sounds/Menu/";
		s.audioClipNames = new List<string> { name };
		s.playOnAwake = false;
		s.looped = looped;
		return s;
	}
}
