// The start: builds the boot scene, runs the frame loop, presses the key names typed on standard input and tells what the player sees.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using SYSAZA.Menu;
using TMPro;

public static class Program
{
	/// <summary>
	/// The last description printed; Run prints a new one only when the description differs from
	/// it.
	/// </summary>
	static string shown = "";

	public static int Main(string[] args)
	{
		// Waits 90 frames after each key by default. "--frames-per-key N" overrides it; the last
		// such pair wins, and int.Parse throws on a non-number.
		int framesPerKey = 90;
		for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--frames-per-key") framesPerKey = int.Parse(args[i + 1]);
		// Six levels in all: 0 is "Boot" and 1 to 5 are "Scene1" to "Scene5".
		Application.levelCount = BootScene.SceneTitles.Length + 1;
		for (int i = 0; i < Application.levelCount; i++)
		{
			// A per-iteration copy, because the lambdas would otherwise all share the single loop
			// variable.
			int level = i;
			Loop.RegisterLevel(i, i == 0 ? "Boot" : "Scene" + i, () =>
			{
				Console.WriteLine("Loading level " + level);
				// Only level 0 rebuilds a scene; the other levels just log that they are loading.
				if (level == 0) BootScene.Build();
			});
		}
		Events.instance.AddListener<IntroCompleteEvent>(e => Console.WriteLine("Intro complete"));
		Console.WriteLine("Loading level 0");
		BootScene.Build();
		// Runs up to 600 frames, stopping as soon as a menu opens.
		Run(600, true);
		string line;
		while (!Loop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) continue;
			Console.WriteLine("> " + line);
			KeyCode key;
			try { key = Input.ToKeyCode(line); }
			catch (ArgumentException) { Console.WriteLine("Unknown key: " + line); continue; }
			// The key is held for exactly one frame and then released, and the game then runs
			// framesPerKey frames before the next line is read.
			Input.SetKey(key, true);
			Run(1, false);
			Input.SetKey(key, false);
			Run(framesPerKey, false);
		}
		// After input ends, runs 360 more frames so late transitions are still printed.
		Run(360, false);
		Console.WriteLine(Loop.QuitRequested ? "Quit" : "Input ended");
		return 0;
	}

	// Runs frames one by one, printing what changed; stops early once a menu is open when untilMenu is set.
	static void Run(int frames, bool untilMenu)
	{
		for (int i = 0; i < frames && !Loop.QuitRequested; i++)
		{
			Loop.Run(1);
			string now = Describe();
			if (now != shown) Console.WriteLine(now);
			shown = now;
			// The stop test relies on Describe writing " open" whenever a menu is open.
			if (untilMenu && now.Contains(" open")) return;
		}
	}

	static string Describe()
	{
		string s = UnityEngine.Object.FindObjectOfType<Intro>() != null ? "Intro playing" : "";
		foreach (SYSAZA.Menu.Menu m in UnityEngine.Object.FindObjectsOfType<SYSAZA.Menu.Menu>())
			if (m.isOpen) s = MenuLabel(m.GetType().Name) + " open, selected: " + Selected();
		foreach (ScenePagesNav p in UnityEngine.Object.FindObjectsOfType<ScenePagesNav>())
			if (p.GetComponentInChildren<TextMeshProUGUI>().text != "") s += ", scenes " + p.GetComponentInChildren<TextMeshProUGUI>().text;
		foreach (SceneTitle t in UnityEngine.Object.FindObjectsOfType<SceneTitle>())
		{
			Transform title = t.transform.Find("Panel/Title");
			string text = title.GetComponent<TextMeshProUGUI>().text;
			// A title is reported only while its text object is active and holds text.
			if (title.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text)) s += (s.Length > 0 ? ", " : "") + "title: " + text;
		}
		return s.Length > 0 ? s : "No menu open";
	}

	static string Selected()
	{
		GameObject g = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
		return g == null ? "none" : g.name;
	}

	static string MenuLabel(string type)
	{
		// Replace removes every "Menu": "SceneSelectionMenu" becomes "Scene selection menu", and
		// "PauseMenu" becomes "Pause menu".
		string n = type.Replace("Menu", "");
		if (n == "SceneSelection") n = "Scene selection";
		return n + " menu";
	}
}
