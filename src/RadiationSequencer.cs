/*
 * Lays out a grid of sample objects under this transform. While music plays, it counts beats and
 * measures and sweeps a playhead across the grid once per loop. StartMusic builds the grid first
 * if Start has not yet run, because MovePlayhead reads the sample positions.
 */
using UnityEngine;

public class RadiationSequencer : MonoBehaviour {

	bool hasStarted;
	public bool isPlayingMusic;

	public Transform samplePrefab;
	public Transform[,] samples;

	public int beatID = -1;
	public int measureID = -1;

	float halfXDist;

	public Material selectedMat;
	public Material deselectedMat;

	public Transform playhead;

	public float beatsPerMin = 125f;

	public int beatsPerMeasure = 4;

	public float beatTime = 0.5f;
	
	public float loopTime = 24f;

	public int sampleGridColumnCount = 8;

	public int sampleGridRowCount = 4;

	public float sampleGridWidth = 8.0f;

	public float sampleGridHeight = 4.0f;

	public float beatTimer;

	public float loopTimer;

	void Start() {
		if (!hasStarted) {
			samples = new Transform[sampleGridColumnCount, sampleGridRowCount];
			// At 125 BPM a beat is 0.48 s, so a loop of 4 beats over 8 columns lasts 15.36 s.
			beatTime = 60f / beatsPerMin; 
			loopTime = beatTime * (float)beatsPerMeasure * (float)sampleGridColumnCount;

			float halfWidth = sampleGridWidth * 0.5f;
			float halfHeight = sampleGridHeight * 0.5f;

			for (int y = 0; y < sampleGridRowCount; y++) {
				// yF runs from 1 down to 0, so row 0 sits at the top.
				float yF = 1.0f - ((float)y / (float)(sampleGridRowCount - 1));
				for (int x = 0; x < sampleGridColumnCount; x++) {
					float xF = (float)x / ((float)sampleGridColumnCount - 1.0f);
					Vector3 position = new Vector3(xF * sampleGridWidth - halfWidth, yF * sampleGridHeight - halfHeight, 0.0f);
					Transform sample = (Transform)Instantiate(samplePrefab, position, Quaternion.identity);
					sample.parent = transform;
					sample.name = "Sample " + ((y * sampleGridColumnCount) + x);

					samples[x, y] = sample;
				}
			}

			// This is half the column spacing, about 0.57 with 8 columns over a width of 8. It
			// lets the playhead start and end half a column beyond the outer samples.
			halfXDist = Mathf.Abs((samples[0, 0].position.x - samples[1, 0].position.x) * 0.5f);

			hasStarted = true;
		}
	}
	
	void Update () {
		if (isPlayingMusic) {
			beatTimer += Time.deltaTime;
			loopTimer += Time.deltaTime;
			if (beatTimer > beatTime) {
				// Subtracting instead of zeroing keeps the overshoot, so the beats do not drift.
				beatTimer = beatTimer - beatTime;
				beatID += 1;
				measureID = beatID / beatsPerMeasure;
			}
			
			if (loopTimer > loopTime) {
				loopTimer = loopTimer - loopTime;
				beatID = 0;
				measureID = beatID / beatsPerMeasure;
			}
			
			MovePlayhead();
		}
	}

	public void StartMusic() {
		if (!hasStarted) {
			Start ();
		}
		isPlayingMusic = true;
		beatID = 0;
		measureID = 0;
		beatTimer = 0.0f;
		loopTimer = 0.0f;
		MovePlayhead();
	}

	void MovePlayhead() {
		Vector3 pos1 = new Vector3(samples[0, 0].position.x - halfXDist, 0.0f, 0.0f);
		Vector3 pos2 = new Vector3(samples[sampleGridColumnCount-1, 0].position.x + halfXDist, 0.0f, 0.0f);
		playhead.position = Vector3.Lerp(pos1, pos2, loopTimer / loopTime);
	}
}
