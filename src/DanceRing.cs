/*
 * Builds a cylindrical grid of note objects around this object at start, then each frame lets the
 * player's aim input orbit and raise a camera rig around it. Start fills notes with trackerBeats
 * columns by trackerRows rows. Update turns horizontal aim into a damped spin of camParent and
 * vertical aim into a clamped height change.
 */
using UnityEngine;

public class DanceRing : MonoBehaviour {
	const float DIST_FROM_PLAYER_CENTER = 0.6253f;

	Transform myTransform;
	AC.PlayerInput playerInput;

	public Transform[] notes;
	public Transform notePrefab;
	public Transform camParent;

	public int trackerBeats = 16;
	public int trackerRows = 5;
	public float trackerRadius = 2f;
	public float trackerHeight = 0.8f;

	public float angleVel = 0.0f;
	public float angleDamp = 0.93f;

	void Start() {
		myTransform = transform;

		playerInput = GameObject.FindWithTag("GameEngine").GetComponent<AC.PlayerInput>();

		notes = new Transform[trackerBeats * trackerRows];

		// populate beat tracker
		for (int b = 0; b < trackerBeats; b++) {
			for (int r = 0; r < trackerRows; r++) {
				// Row-major index: with 16 beats, row 2 beat 3 gives 16*2+3 = 35.
				int idx = trackerBeats * r + b;
				Transform noteT = Instantiate(notePrefab, myTransform.position, Quaternion.identity) as Transform;
				notes[idx] = noteT;
				noteT.parent = myTransform;

				// Spreads rows evenly from +height/2 down to -height/2; with 0.8 and 5 rows, row 0
				// sits at 0.4 and row 4 at -0.4.
				float h = trackerHeight / 2f - (((float)r / (float)(trackerRows - 1)) * trackerHeight);
				noteT.localPosition = new Vector3(0f, h, trackerRadius);

				noteT.name = "Note " + idx;

				// With 16 beats each column is 22.5 degrees further round the ring.
				float angle = 360f / trackerBeats * b;
				noteT.RotateAround(myTransform.position, Vector3.up, angle);
			}
		}
	}

	void Update() {
		angleVel += playerInput.freeAim.x;
		angleVel *= angleDamp;

		// Snaps tiny leftover spin to zero so the rig stops rather than drifting forever.
		if (Mathf.Abs(angleVel) < 0.01f) {
			angleVel = 0f;
		}

		camParent.RotateAround(myTransform.position, Vector3.up, angleVel);
		camParent.Translate(0f, -playerInput.freeAim.y, 0f);

		Vector3 pos = camParent.localPosition;
		// Keeps the rig within the ring's height band, shifted down by the player-centre offset;
		// with height 0.8 that is -1.0253 to -0.2253.
		pos.y = Mathf.Clamp(pos.y, -(trackerHeight / 2f) - DIST_FROM_PLAYER_CENTER, trackerHeight / 2f - DIST_FROM_PLAYER_CENTER);
		camParent.localPosition = pos;
	}
}
