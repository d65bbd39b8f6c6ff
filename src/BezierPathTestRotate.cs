using UnityEngine;

public class BezierPathTestRotate : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		transform.Rotate(Vector3.up * 360f * Time.deltaTime/10f);
	}
}
