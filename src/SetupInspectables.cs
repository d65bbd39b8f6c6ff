/*
 * Deactivates every active scene object tagged InspectableItemChild, once, at start.
 */
using UnityEngine;

public class SetupInspectables : MonoBehaviour 
{
	GameObject[] pickableChildObjects;
	
	void Start() 
	{
		pickableChildObjects = GameObject.FindGameObjectsWithTag("InspectableItemChild");
		
		foreach (GameObject obj in pickableChildObjects){
			obj.SetActive(false);
		}
	}
	
	void Update() 
	{
	
	}
}
