using UnityEngine;

// Freezes game time and sound while the pause menu is up.
public class GamePauser : MonoBehaviour
{
	float _timeScale = 1f;
	bool _isPaused;

	public void Pause ()
	{
		if (_isPaused)
			return;
		_isPaused = true;
		_timeScale = Time.timeScale;
		Time.timeScale = 0f;
		AudioListener.pause = true;
	}

	public void Resume ()
	{
		if (!_isPaused)
			return;
		_isPaused = false;
		Time.timeScale = _timeScale;
		AudioListener.pause = false;
	}
}
