using UnityEngine;

// The build's version and hash, shown under the main menu's error text.
public class Version : Singleton<Version>
{
	public string BuildVersion = string.Empty;
	public string BuildHash = string.Empty;
}
