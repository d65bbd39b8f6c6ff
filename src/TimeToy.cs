/*
 * Slides block between blockStartPos and blockEndPos by stage: SetStage sets blockLerp, and Update
 * SmoothDamps the block toward the matching point.
 */
using UnityEngine;

public class TimeToy : MonoBehaviour {

	public Transform block;

	public Vector3 blockStartPos;
	public Vector3 blockEndPos;

	public int stageCount = 12;

	private Vector3 targetPos;

	public float blockLerp;
	float prevBlockLerp = -1;

	private Vector3 blockVel;

	// Use this for initialization
	void Start () {

		block.position = blockStartPos;
		targetPos = blockStartPos;

	}
	
	// Update is called once per frame
	void Update () {

		if(blockLerp != prevBlockLerp) {
			targetPos = Vector3.Lerp(blockStartPos, blockEndPos, blockLerp);
		}

		block.localPosition = Vector3.SmoothDamp(block.localPosition, targetPos, ref blockVel, 1.0f);

		prevBlockLerp = blockLerp;
	}

	public void SetStage (int stageID) {

		// Stage 1 maps to 0; with stageCount 12, stage 7 gives 0.5.
		blockLerp = (float)(stageID-1) / stageCount;

	}
}
