/*
 * Plays a flip-book animation by showing one object from frameObjs at a time and hiding the
 * previous one, stepping at 10 frames per second. Awake hides every frame and shows frame 0
 * through StartOnFirstFrame. Expand steps forward and Contract steps backward, and both stop at
 * the ends because the index is clamped. frameObjs must hold at least one object, since index 0 is
 * shown unconditionally.
 */
using UnityEngine;

public class Pillar : MonoBehaviour {
	
	public bool isActive;
	public GameObject[] frameObjs;
	public GameObject currentFrameObj;
	
	public float time;
	public bool shouldExpand = true;
	
	private float frameRate = 10;
	public int frameID = -1;
	public int lastFrameID = -1;
	public bool shouldHoldLastFrame = true;
	
	public Vector3 localOffset = Vector3.zero;
	
	void Awake() {
		isActive = false;
		shouldExpand = true;
		
		if(currentFrameObj != null) {
			currentFrameObj.SetActive(false);
			currentFrameObj = null;
		}
		time = 0;
		frameID = -1;
		lastFrameID = frameID;
		for(int i=0; i<frameObjs.Length; i++) {
			frameObjs[i].SetActive(false);
		}
		
		StartOnFirstFrame();
	}
	
	// Update is called once per frame
	void Update () {
		if(isActive) {
			time += Time.deltaTime;
			
			// Steps once per 0.1 s (1 / frameRate); the leftover time is discarded when time
			// resets to 0.
			if(time > 1 / frameRate) {
				if(shouldExpand) {
					frameID++;
				} else {
					frameID--;
				}
				
				// At an end the clamp returns the same index, so lastFrameID matches and no swap
				// happens; e.g. with 5 frames, expanding from 4 gives 5, which clamps back to 4.
				frameID = Mathf.Clamp(frameID, 0, frameObjs.Length-1);
				
				if(frameID != lastFrameID) {
					if(currentFrameObj != null) {
						currentFrameObj.SetActive(false);
					} 
					
					currentFrameObj = frameObjs[frameID];
					currentFrameObj.SetActive(true);
				} else if(!shouldHoldLastFrame && frameID == lastFrameID && frameID == frameObjs.Length-1 && currentFrameObj.activeSelf) {
					currentFrameObj.SetActive(false);
				}
				
				time = 0;
			}
			
			// Updated on every active frame, not only on steps, so the comparison above sees the
			// index from the previous step.
			lastFrameID = frameID;
		}
	}
	
	public void Expand() {
		isActive = true;
		shouldExpand = true;
	}
	
	public void Contract() {
		isActive = true;
		shouldExpand = false;
	}
	
	public void StartOnFirstFrame() {
		isActive = false;
		shouldExpand = false;
		
		frameID = 0;
		lastFrameID = 0;
		
		if(currentFrameObj != null) {
			currentFrameObj.SetActive(false);
		}
		
		currentFrameObj = frameObjs[frameID];
		currentFrameObj.SetActive(true);
	}
	
}
