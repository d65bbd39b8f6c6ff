/*
 * Copies the inspector toggles into static flags on Awake, so any code can read them without a
 * reference.
 */
using UnityEngine;

public class GameInput : MonoBehaviour {
	
	public static bool shouldUseGamepadInput;
	public bool _shouldUseGamepadInput;	
	
	public static bool shouldUseMouseKeyboardInput = true;
	public bool _shouldUseMouseKeyboardInput = true;
    					
	void Awake()
	{
		shouldUseMouseKeyboardInput = _shouldUseMouseKeyboardInput;
		shouldUseGamepadInput = _shouldUseGamepadInput;
	} 
}
