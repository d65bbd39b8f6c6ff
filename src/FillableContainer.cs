/*
 * Tracks how full a carried container is and lets it spill or shatter. Staying inside the assigned
 * trigger raises fillLevel, tipping the chosen up axis too far drains it each frame, and once
 * ShouldBreak has been called, touching a Ground-tagged collider makes the next Update replace the
 * object with shard copies.
 */
using UnityEngine;

public class FillableContainer : MonoBehaviour {

    Transform myTransform;

    public enum Axes { PlusX, MinusX, PlusY, MinusY, PlusZ, MinusZ };
    public Axes upVector = Axes.PlusY;

    public bool isHeld = false;
    public bool isFull = false;

    public float maxFillLevel = 1.0f;
    public float fillLevel = 0.0f;
    public float fillRate = 0.01f;

    public Collider triggerToFill;

    public bool canSpill = true;
    public bool isSpilling = false;

    bool isBreakable = false;
    bool isBreaking = false;
    public GameObject shardPrefab;

	// Use this for initialization
	void Start () {
        myTransform = transform;
	}

    public void ShouldBreak() {
        isBreakable = true;
        canSpill = true;
    }

    /// <summary>
    /// Any contact point on a Ground-tagged collider is enough, and only collisions after
    /// ShouldBreak count.
    /// </summary>
    public void OnCollisionEnter(Collision c) {
        if (isBreakable) {
            foreach(ContactPoint c2 in c.contacts) {
                if(c2.otherCollider.gameObject.CompareTag("Ground")) {
                    isBreaking = true;
                }
            }
        }
    }

    void OnPickUp() {
        isHeld = true;
    }

    void OnDrop() {
        isHeld = false;
    }

    void OnTriggerStay(Collider other) {
        if (other == triggerToFill) {
            // Grows by fillRate per trigger-stay call, which follows physics steps rather than
            // frames.
            fillLevel += fillRate;
            fillLevel = Mathf.Clamp(fillLevel, 0, maxFillLevel);
            // isFull is never cleared here, so it stays true after the container spills.
            if (!isFull && fillLevel >= maxFillLevel) {
                isFull = true;
            }
        }
    }

	
	// Update is called once per frame
	void Update () {
        if (isBreaking) {
            if (shardPrefab != null) {
                // Destroy takes effect after this frame, so the transform is still usable by the
                // spawning loop below.
                Destroy(gameObject);
                for (int i = 0; i < 20; i++) {
                    Instantiate(shardPrefab, transform.position + new Vector3(Random.Range(0.0f, 0.3f), 0, Random.Range(0.0f, 0.3f)), transform.rotation);
                }
                isBreaking = false;
            }
        }



        if (canSpill) {

            float dot = 0.0f;

            //check the fill axis
            if (upVector == Axes.PlusX) {
                dot = myTransform.right.y;
            } else if (upVector == Axes.MinusX) {
                dot = -myTransform.right.y;
            } else if (upVector == Axes.PlusY) {
                dot = myTransform.up.y;
            } else if (upVector == Axes.MinusY) {
                dot = -myTransform.up.y;
            } else if (upVector == Axes.PlusZ) {
                dot = myTransform.forward.y;
            } else if (upVector == Axes.MinusZ) {
                dot = -myTransform.forward.y;
            }

            // A y component below 0.3 means the up axis is tilted more than about 72.5 degrees
            // from vertical; the level then drains three times the fill rate per frame.
            if (dot < 0.3f) {
                fillLevel -= fillRate * 3f;
                fillLevel = Mathf.Clamp(fillLevel, 0, maxFillLevel);
                isSpilling = true;
            } else {
                isSpilling = false;
            }
        }
	}
}
