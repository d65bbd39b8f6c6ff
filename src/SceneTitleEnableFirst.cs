/*
 * On Awake, enables this object's UI Image and sets it to black.
 */
using UnityEngine;

public class SceneTitleEnableFirst : MonoBehaviour {

	void Awake () {
		GetComponent<UnityEngine.UI.Image>().enabled = true;
		GetComponent<UnityEngine.UI.Image>().color = Color.black;
	}

}
