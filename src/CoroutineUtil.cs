using System.Collections;
using UnityEngine;

public static class CoroutineUtil
{
	// Waits in real time, so it also runs while the game is paused (timeScale 0).
	public static IEnumerator WaitForRealSeconds (float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time)
			yield return null;
	}
}
