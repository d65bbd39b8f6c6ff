/*
 * Each frame, yaws the attached rigid body toward the driving target's horizontal heading, with a
 * torque set by the signed angle between them; Start caches the transform that Update reads.
 */
using UnityEngine;

public class TorqueToMatchRot : MonoBehaviour
{
    Transform myTransform;
    public Transform drivingTarget;

    void Start ()
    {
        myTransform = transform;
    }
	
	void Update () {
        // gets the angle for both our ball and the ball it's trying to copy. Atan2 gets in the correct quadrant
        float myAngle = Mathf.Atan2(myTransform.forward.x, myTransform.forward.z) * Mathf.Rad2Deg;
        float targetAngle = Mathf.Atan2(drivingTarget.forward.x, drivingTarget.forward.z) * Mathf.Rad2Deg;
        // deltaAngle gives us the shortest distance between our two angles
        float angleDiff = Mathf.DeltaAngle(myAngle, targetAngle);
        // this is our strength, we clamp it between -1 and 1
        angleDiff = Mathf.Clamp(angleDiff, -1, 1);
        // Only the world Y axis gets torque, so pitch and roll are untouched; e.g. a heading of 10
        // and a target of 50 give 40, clamped to 1.
        Vector3 torque = new Vector3(0, angleDiff, 0);
        GetComponent<Rigidbody>().AddTorque(torque, ForceMode.Force);
    }
}
