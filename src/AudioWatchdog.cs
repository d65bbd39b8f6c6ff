/*
 * Counts down once WaitAndUnload is called, then unloads the sibling ControlAudio and removes this
 * component. Pause and Resume stop and restart the countdown.
 */
using UnityEngine;

public class AudioWatchdog : MonoBehaviour
{
	bool shouldRunTimer = false;
	ControlAudio controlAudio;
	float waitTime;

	// Use this for initialization
	void Start()
	{
		controlAudio = GetComponent<ControlAudio>();
	}

	public void WaitAndUnload(float _waitTime)
	{
		waitTime = _waitTime;
		Debug.Log("WAIT AND UNLOAD: ", controlAudio);
		shouldRunTimer = true;
	}

	// Update is called once per frame
	void Update()
	{
		if (shouldRunTimer == true)
		{
			waitTime -= Time.deltaTime;
			if (waitTime <= 0f)
			{
				controlAudio.Unload();
				// Removes only this component, not its GameObject.
				Destroy(this);
			}
		}
	}
	public void Pause()
	{
		shouldRunTimer = false;
	}
	public void Resume()
	{
		shouldRunTimer = true;
	}
}
