using UnityEngine;

public class ProjecterFOVLerp : MonoBehaviour {
	private float startFOV;

	private Projector p;
	// Use this for initialization
	void Start () {
		p = GetComponent<Projector>();
		if (p != null)
			startFOV = p.fieldOfView;
	}
	
	// Update is called once per frame
	void Update () {
		p.fieldOfView = startFOV - startFOV * 0.15f * Mathf.Sin(Time.realtimeSinceStartup);
	}
}
