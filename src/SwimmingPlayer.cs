/*
 * Moves a swimmer with the arrow-key axes and lets a rescuer hold it. While free, buoyancy drains
 * every frame and the swimmer sinks faster as buoyancy falls. Capture hands it a target transform;
 * Update then eases it onto the target, recharges buoyancy while it is held, and releases it
 * through Free once any arrow key has been held for more than 0.7 s.
 */
using UnityEngine;
using AC;

public class SwimmingPlayer : MonoBehaviour {
    Transform target; 
    public bool isResting; 
    bool isCaptured; 

    public float speed = 5f; 
    /// <summary>
    /// A value of -1 means no key hold is being timed.
    /// </summary>
    float waitStartTime = -1; 
    float freeWaitTime = 0.7f; 
    public float buoyancy = 45f; 
    float buoyancyMax = 90f; 
    float sinkPower = 1f; 
    float buoyancyChargeRate = 1.2f; 
    float airLossRate = 0.1f; 

	void Start () {
        isResting = false; 
        isCaptured = false; 
        waitStartTime = -1;
	}
	
	void Update () {
        if (isResting) {
            float tempMag = (target.position - transform.position).magnitude; 
            if (tempMag > 0.5f) {
                // Each frame moves 8% of the way while farther than 0.5 units, then 20% of the way
                // until within 0.1 units.
                transform.position = Vector3.Lerp(transform.position, target.position, 0.08f); 
            } else if (tempMag > 0.1f) {
                transform.position = Vector3.Lerp(transform.position, target.position, 0.2f); 
            } else {
                // The swimmer counts as held only once it has nearly reached the target.
                isCaptured = true; 
                if (buoyancy < 0f) {
                    buoyancy = 0f; 
                } else if (buoyancy < buoyancyMax) {
                    // Adds 1.2 per frame while held, so going from 0 to 90 takes 75 frames.
                    buoyancy += buoyancyChargeRate; 
                } else {
                    buoyancy = buoyancyMax; 
                }
            }
            if (isCaptured) {
                if (Input.GetKey(KeyCode.UpArrow) || 
                    Input.GetKey(KeyCode.DownArrow) ||
                    Input.GetKey(KeyCode.LeftArrow) ||
                    Input.GetKey(KeyCode.RightArrow)) 
                {
                    if (waitStartTime < 0) {
                        waitStartTime = Time.time; 
                    }
                } else {
                    waitStartTime = -1;
                }                
            }

            // Free is reached only after a hold longer than freeWaitTime, because letting go of
            // the keys resets the start time.
            if (waitStartTime > 0 && (Time.time - waitStartTime) > freeWaitTime) {
                Free(); 
            }

        } else { 
            // Loses 0.1 per frame with no lower bound. Starting from 45 (ratio 0.5), sinkPower is
            // 0.25, then becomes 1 once buoyancy drops below 18 after 270 frames.
            buoyancy-=airLossRate; 
            if (buoyancy/buoyancyMax < 0.2f) {
                sinkPower = 1f; 
            } else if (buoyancy/buoyancyMax < 0.6f) {
                sinkPower = 0.25f; 
            } else {
                sinkPower = 0f; 
            }
            transform.Translate(new Vector3(Input.GetAxis("Horizontal") * speed * Time.deltaTime, 
                Input.GetAxis("Vertical") * speed * Time.deltaTime, 0f));  
            // Sinking is a fixed 0.03 times sinkPower units per frame, not scaled by deltaTime,
            // and is added on top of the input movement.
            transform.Translate(Vector3.up * -sinkPower * 0.03f); 
        }
    }

    // initiates holding the player for an AI target
    public void Capture(Transform target) {
        this.target = target; 
        isResting = true;
    }

    // resumes ability to have player swim around
    public void Free() {        
        // Clears the hold state and any running key timer, so a later Capture starts fresh.
        if (isResting) {
            isResting = false; 
        }
        isCaptured = false; 
        if (waitStartTime >= 0) {
            waitStartTime = -1; 
        }
    }

}
