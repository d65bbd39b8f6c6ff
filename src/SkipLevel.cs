/*
 * Ends the level early by running the assigned cutscene when N is pressed.
 */
using UnityEngine;
using AC;
public class SkipLevel : MonoBehaviour {
	
	public Cutscene cutsceneEndLevel;
	
	// Update is called once per frame
	void Update () 
	{	

		if( Input.GetKeyDown(KeyCode.N) && cutsceneEndLevel != null  )
		{
			cutsceneEndLevel.Interact();
		}

	}
}
