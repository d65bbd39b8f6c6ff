using UnityEngine;
#if MULTIPLATFORM
using CnControls;
#endif


[RequireComponent(typeof(CharacterMotor))]
public class WaypointCharacter : MonoBehaviour
{
	private Transform myTransform;
	public bool shouldFollow = false;
	public int waypointID = -1;
	public Transform[] waypoints;
	public float nextWaypointThreshold = 0.8f;
	public float moveSpeed = 0.5f;
	
	private Vector3 directionVector = Vector3.one;
	private Vector3 lookVector = Vector3.one;

	void Awake()
	{
		myTransform = transform;
		Debug.Log(myTransform);
		Debug.Log(shouldFollow);
		Debug.Log(waypoints);
		Debug.Log(waypointID);
		Debug.Log(nextWaypointThreshold);
		Debug.Log(moveSpeed);
		Debug.Log(directionVector);
		Debug.Log(lookVector);
	}
}
