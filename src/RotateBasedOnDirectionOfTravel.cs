using UnityEngine;

public class RotateBasedOnDirectionOfTravel : MonoBehaviour
{
	private Vector3 lastPosition;
	// Use this for initialization
	void Start ()
	{	
		lastPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 disp = transform.position - lastPosition;
		if(disp.magnitude > 0.01f)
		{
			transform.rotation = Quaternion.LookRotation(disp);
		}		
		lastPosition = transform.position;
	}
}
