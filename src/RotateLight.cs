using UnityEngine;

public class RotateLight : MonoBehaviour
{
	public float rotSpeed = 3f;
	public RotateLight ()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		transform.Rotate (Vector3.up * rotSpeed * Time.deltaTime);
	}
}
