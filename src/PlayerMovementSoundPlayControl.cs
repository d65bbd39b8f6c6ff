/*
 * Pauses a set of ManagedSounds while the main camera stands still, unpauses them when it moves,
 * and unpauses them when control is turned off.
 */
using UnityEngine;

public class PlayerMovementSoundPlayControl : MonoBehaviour {

	public bool controlOn;
	private Transform player;
	private Vector3 previousPosition;
	public ManagedSound[] soundsToControl;
	private bool isPaused;

	public bool playerMoving = false;
	// Use this for initialization
	void Start () {
		player = Camera.main.transform;
		if (player != null) {
			previousPosition = player.position;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (player != null && soundsToControl.Length > 0) {
			if (controlOn) {
				// Speed is the distance since the last frame divided by frame time; at 1 unit per
				// second or less the sounds pause, and isPaused makes each pause or unpause happen
				// once per change.
				if (Mathf.Abs((player.position-previousPosition).magnitude/Time.deltaTime) <=1 && !isPaused ) {
					playerMoving = false;
					foreach (ManagedSound source in soundsToControl) {
						source.Pause();
					}
					isPaused = true;
				} else if (Mathf.Abs((player.position-previousPosition).magnitude/Time.deltaTime) >1 && isPaused) {
					playerMoving = true;
					foreach (ManagedSound source in soundsToControl) {
						source.UnPause();
					}
					isPaused = false;
				}
				previousPosition = player.position;
			} else {
				if (isPaused) {
					foreach (ManagedSound source in soundsToControl) {
						source.UnPause();
					}
					isPaused = false;
				}
			}
		}
	}
}
