/*
 * Moves one chandelier in its parent's local space, wandering on y and z toward random targets
 * while radiationOn is set. TurnOn eases it over the given time to startPos raised by
 * upDownMovementDistanceMax and shifted on z by leftRightMovementDistanceMin, picks first targets,
 * and only then sets radiationOn. TurnOff clears radiationOn at once and eases back to startPos.
 * Each axis runs its own legs: when its progress reaches 1, a new distance, a 2 to 5 second
 * duration and a flipped direction are taken from the current position. The aperture percentages
 * are read by RadiationRotatorControl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class RadiationChandelierControl : MonoBehaviour {

    public bool radiationOn;
    public float chandelierMoveSpeed = 5;
    public float upDownMovementDistanceMax = 5;
    public float leftRightMovementDistanceMax = 5;
    /// <summary>
    /// Sign flipped at each new target, so successive legs go to alternate sides of the current
    /// position.
    /// </summary>
    private float upDownDir = 1;
    private float leftRightDir = 1;
    private GameObject leftChandelier;
    private GameObject rightChandelier;

    private float maxLeftRightDistance;
    private float maxUpDownDistance;

    public Vector3 startPos;

    private float upDownMovementTime;
    private float upDownMovementDistanceTarget;
    private float upDownTime;
    
    private float leftRightMovementTime;
    public float leftRightMovementDistanceMin;
    private float leftRightMovementDistanceTarget;
    private float leftRightTime;
    private float startY;
    private float startZ;
    public float leftRightGlobalMax = 1;
    public float upDownGlobalMax = 1;

    private bool turningOff;
    private bool turningOn;
    public int id;
    public float leftRightPos;
    public float upDownPos;
    public float apertureZPercent;
    public float apertureYPercent;

    private float currentVelocity;
    public float maxVelocity = 1;
    public float velocityFactor;
    private Vector3 previousPosition;
    private Transform myTransform;

	// Use this for initialization
	void Start () {
        myTransform = transform;
        // Local position at Start is the rest position used by the clamps and by TurnOff.
        startPos = myTransform.localPosition;
        previousPosition = myTransform.position;
	}

	// Update is called once per frame
	void Update () {
        if (radiationOn)
        {
            float time = Time.deltaTime;

            // Speed in world units per second, from this frame's world-space movement.
            currentVelocity = (myTransform.position - previousPosition).magnitude / time;
            previousPosition = myTransform.position;
            // Speed is normalised against maxVelocity, rounded to hundredths, then smoothed; the
            // factor 2 * time / 2 equals time, so at 60 fps it moves about 1.7% toward the new
            // value per frame.
            velocityFactor = Mathf.Lerp(velocityFactor, Mathf.RoundToInt(Mathf.Clamp(currentVelocity / maxVelocity, 0, 1) * 100) / 100f, 2 * time / 2);

            // New targets are picked before progress advances, so a fresh leg starts this frame
            // from zero.
            if (leftRightTime >= 1) {
                SetLeftRightTarget();
            }
            if(upDownTime >= 1) {
                SetUpDownTarget();
            }
            upDownTime += time / upDownMovementTime;
            leftRightTime += time/ leftRightMovementTime;
            
            // The lerp can leave the allowed range; the clamp below pulls it back. E.g. startZ 3,
            // target 4, dir -1 heads toward -1 and is clamped to startPos.z +
            // leftRightMovementDistanceMin.
            leftRightPos = Mathf.Lerp(startZ, startZ + leftRightMovementDistanceTarget * leftRightDir, leftRightTime);
            // Subtracting distance times dir goes down when dir is 1, but the clamp only allows
            // startPos.y to startPos.y + upDownMovementDistanceMax, so downward legs stop at
            // startPos.y.
            upDownPos = Mathf.Lerp(startY, startY - upDownMovementDistanceTarget * upDownDir, upDownTime);

            leftRightPos = Mathf.Clamp(leftRightPos, startPos.z + leftRightMovementDistanceMin, startPos.z + leftRightMovementDistanceMax);
            // Distance between the clamped z and the current target distance, divided by
            // leftRightGlobalMax, which the rotator sets to its overall sideways maximum.
            apertureZPercent = Mathf.Abs(leftRightPos - leftRightMovementDistanceTarget) / leftRightGlobalMax;

            upDownPos = Mathf.Clamp(upDownPos, startPos.y, startPos.y + upDownMovementDistanceMax);
            apertureYPercent = Mathf.Abs(upDownPos - upDownMovementDistanceTarget) / upDownGlobalMax;

            myTransform.localPosition = new Vector3(startPos.x, upDownPos, leftRightPos);
        }
	}

    private float LeftRightTarget() {
        return Random.Range(leftRightMovementDistanceMin, leftRightMovementDistanceMax);
    }

    private float UpDownTarget() {
        return Random.Range(0f, upDownMovementDistanceMax);
    }

    public void TurnOn(float time)
    {
        // Ignored while already starting or already on, so repeated calls don't stack coroutines.
        if (!turningOn && !radiationOn)
        {
            StartCoroutine(TurnOnOverTime(time));
        }
    }

    IEnumerator TurnOnOverTime(float time)
    {
        turningOn = true;
        float t = 0;
        Vector3 start = myTransform.localPosition;
        while (t < time)
        {
            t += Time.deltaTime;
            // t / time can pass 1 on the last frame, but Vector3.Lerp clamps, so it lands on the
            // start point of the wandering.
            myTransform.localPosition = Vector3.Lerp(start, new Vector3(startPos.x, startPos.y + upDownMovementDistanceMax, startPos.z + leftRightMovementDistanceMin), t / time);
            yield return 0;
        }
        turningOn = false;
        // Targets are set before radiationOn so Update's first wandering frame measures from this
        // arrival point.
        SetLeftRightTarget();
        SetUpDownTarget();
        radiationOn = true;
        yield return null;
    }

    public void TurnOff(float time)
    {
        if (!turningOff && radiationOn)
        {
            StartCoroutine(TurnOffOverTime(time));
        }
    }

    IEnumerator TurnOffOverTime(float time)
    {
        // Cleared first so Update stops moving the chandelier while this coroutine owns its
        // position.
        radiationOn = false;
        turningOff = true;
        float t = 0;
        Vector3 start = myTransform.localPosition;
        while (t < time) {
            t += Time.deltaTime;
            myTransform.localPosition = Vector3.Lerp(start, startPos, t / time);
            yield return 0;
        }
        turningOff = false;
        yield return null;
    }

    private void SetLeftRightTarget() {
        leftRightMovementDistanceTarget = LeftRightTarget();
        // Each leg lasts between 2 and 5 seconds.
        leftRightMovementTime = Random.Range(2f, 5f);
        leftRightTime = 0;
        startZ = myTransform.localPosition.z;
        leftRightDir = -leftRightDir;
    }

    private void SetUpDownTarget() {
        upDownMovementDistanceTarget = UpDownTarget();
        upDownMovementTime = Random.Range(2f, 5f);
        upDownTime = 0;
        startY = myTransform.localPosition.y;
        upDownDir = -upDownDir;
    }
}
