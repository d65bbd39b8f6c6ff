/*
 * At Awake, sets a windowed screen size from the static width and height.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour {

	public static int width = 1280;
	public static int height = 720;

	void Awake ()
	{
		Screen.SetResolution (width, height, false);
	}

}
