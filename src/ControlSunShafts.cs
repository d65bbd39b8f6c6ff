using UnityEngine;

// Hands the camera's bloom to whoever dims the light while a letter is read.
public class ControlSunShafts : MonoBehaviour
{
	public FastBloom fastBloom;

	void Awake()
	{
		if (fastBloom == null)
			fastBloom = GetComponent<FastBloom>();
	}
}
