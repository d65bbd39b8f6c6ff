/*
 * Just before the camera this script sits on renders, moves the target so that each followed axis
 * equals this object's position plus the world offset, while unfollowed axes keep the target's own
 * coordinate.
 */
using UnityEngine;
 
public class MatchCameraPos : MonoBehaviour
{
	 
	private Transform myTransform;
	public Transform target;
	private Transform targetTransform;
 
	public Vector3 worldOffset = Vector3.zero;
	public bool shouldFollowX = true;
	public bool shouldFollowY = true;
	public bool shouldFollowZ = true;
	 
	void Start()
	{
	   myTransform = transform;
	   targetTransform = target.transform;
	}
	
	void OnPreRender()
	{
		// Starting from the target's position is what leaves the unfollowed axes untouched.
		Vector3 newPosition = targetTransform.position;
	   
		if (shouldFollowX)
		{
		    newPosition.x = myTransform.position.x + worldOffset.x;
		}
		 
		if (shouldFollowY)
		{
		    newPosition.y = myTransform.position.y + worldOffset.y;
		}
	 
		if (shouldFollowZ)
		{
		    newPosition.z = myTransform.position.z + worldOffset.z;
		}
	
	    targetTransform.position = newPosition;
	}
}
