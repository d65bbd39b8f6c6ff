using UnityEngine;

// Tells the layouts under its canvas when the screen size changes.
public class CanvasScalerPlus : MonoBehaviour
{
	public delegate void ScreenSizeDelegate (int width, int height);
	public event ScreenSizeDelegate OnScreenSizeChange;

	int _width;
	int _height;

	void Update ()
	{
		if (Screen.width == _width && Screen.height == _height)
			return;
		_width = Screen.width;
		_height = Screen.height;
		if (OnScreenSizeChange != null)
			OnScreenSizeChange (_width, _height);
	}
}
