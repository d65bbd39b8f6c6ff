/*
 * Loads sceneName additively as soon as this singleton wakes. One frame later it tells the
 * GameSettings video settings and AC's state handler that a level loaded, skipping either one when
 * it is absent.
 */
using UnityEngine;
using System.Collections;
using SYSAZA.Menu;

public class AdriftSceneLoader : Singleton<AdriftSceneLoader>
{
	public enum LastScene {
		SorryGuysItsNotGood,
		JalmeraTheBabyKnight,
		Dehydration
	}

	public LastScene lastScene;

	public string sceneName = "_Adrift_base_scene";
	void Awake()
	{
		StartCoroutine("LoadLater");
	}

	IEnumerator LoadLater()
	{
		Application.LoadLevelAdditive(sceneName);

		// Additive loading completes on a later frame, so waiting a frame lets the notified
		// systems see the new scene's objects.
		yield return null;

		if(Singleton<GameSettings>.Instance != null)
		{
			Singleton<GameSettings>.Instance.GetVideo().OnLevelWasLoaded();
		}

		if(AC.KickStarter.stateHandler != null)
		{
			AC.KickStarter.stateHandler.OnLevelWasLoaded();
		}
	}
}
