/*
 * Inspector-editable list of scenes, each with an inclusion flag, titles and a thumbnail.
 */
using UnityEngine;

namespace SYSAZA.Menu {
[System.Serializable]
public class SceneData {
	public bool included;
	public string title;	
	public string titleFull;
	public Sprite thumbnail;
}

public class SceneList : MonoBehaviour {
	public SceneData[] scenes;
}
}
