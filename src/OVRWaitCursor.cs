/*
 * Spins this object every frame by rotateSpeeds degrees per second, using smoothed frame time.
 */
using UnityEngine;

public class OVRWaitCursor : MonoBehaviour
{
	public Vector3 rotateSpeeds = new Vector3 (0, 0, -60.0f);
	
	// Update is called once per frame
	void Update ()
	{
		transform.Rotate(rotateSpeeds * Time.smoothDeltaTime);
	}
}
