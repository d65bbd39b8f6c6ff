using UnityEngine;

// The last level the player reached, kept in PlayerPrefs.
public class GameProgress : Singleton<GameProgress>
{
	const string progressKey = "Progress";

	public void SetProgress (int level)
	{
		PlayerPrefs.SetInt (progressKey, level);
		PlayerPrefs.Save ();
	}

	public int GetProgress ()
	{
		return PlayerPrefs.GetInt (progressKey, 0);
	}

	public void ResetProgress ()
	{
		SetProgress (0);
	}

	public bool HasSavedProgress ()
	{
		return GetProgress () > 0;
	}
}
