/*
 * Each transform in children is placed by the edgeSettings entry at the same index, measured from
 * the bottom-right screen corner around a screen-centred origin.
 */
using UnityEngine;

public class ScreenEdgeAlign : MonoBehaviour {

	public Transform[] children;
	[SerializeField]
	public EdgeSettings[] edgeSettings;
	private bool hasMoved;
	
	void Update () {
		
		if(!hasMoved)
		{
		for(int i = 0; i < children.Length; i ++)
		{
		Vector3 temp = children[i].position;
		
		// Width 800 and rightOffset 50 give x = 350.
		temp.x = Screen.width/2f - edgeSettings[i].rightOffset;
		temp.y = -(Screen.height/2f) + edgeSettings[i].bottomOffset;
		
		children[i].position = temp;
			}
		}
		
		
	}
}
