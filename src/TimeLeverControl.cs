/*
 * Keeps the mesh hidden until RevealControl is called. It then shows the mesh and moves it from a
 * start point up to a raised point, then back to its original local position.
 */
using System.Collections;
using UnityEngine;

public class TimeLeverControl : MonoBehaviour {

	public float yBottomOffset = 0.04f;
	public float yTopOffset = 0.04f;
	public float timeToUp = 0.5f;
	public float timeBackDown = 0.5f;

	private MeshRenderer renderer;
	private Vector3 _position;
	private Vector3 downPosition;
	private Vector3 upPosition;

	private bool revealed;

	void Start () {
		renderer = GetComponent<MeshRenderer>();
		renderer.enabled = false;
	}

	public void RevealControl() {
		// Once a reveal has finished, further calls do nothing.
		if (!revealed) {
			StartCoroutine("DoReveal");
		}
	}

	IEnumerator DoReveal() {
		_position = transform.localPosition;
		// The start point is yBottomOffset above the rest position and 0.05 back on local z.
		downPosition = new Vector3(_position.x, _position.y + yBottomOffset, _position.z -.05f); 
		upPosition = new Vector3(_position.x, _position.y + yTopOffset, _position.z); 
		
		transform.localPosition = downPosition; 
		renderer.enabled = true;

		float t = 0;

		while (t <= timeToUp) {
			transform.localPosition = Vector3.Lerp (downPosition, upPosition, t/timeToUp);
			// Each step adds the square root of deltaTime, so the move lasts a few frames rather
			// than timeToUp seconds. At 60 fps each step adds about 0.129, so 0.5 is passed after
			// four frames.
			t += Mathf.Pow(Time.deltaTime, .5f);
			yield return 0;
		}

		t = 0;

		while (t <= timeBackDown) {
			transform.localPosition = Vector3.Lerp (upPosition, _position, t/timeBackDown);
			t += Mathf.Pow(Time.deltaTime, .5f);
			yield return 0;
		}
		// Snaps exactly to the rest position, since the last lerp step may stop short of it.
		transform.localPosition = _position;
		revealed = true;
	}
}
