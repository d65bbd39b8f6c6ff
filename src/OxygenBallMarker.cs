/*
 * Keeps a physics ball floating inside a box above its tank and moves a height marker beside it.
 * Callers set targetBallLerp and targetMarkerLerp in the 0..1 range, and Update turns them into
 * heights between verticalMin and verticalMax above the tank. Update also eases the marker toward
 * its height and reports the ball's actual height as tank pressure. FixedUpdate pushes the ball
 * toward its target height and bounces it off the box walls.
 */
using UnityEngine;

public class OxygenBallMarker : MonoBehaviour {

    private Transform myTransform;
    private Rigidbody myRB;
    private SphereCollider myCollider;
    public Transform tank;
    public Transform heightMarker;
    public bool isInTank = true;
    public bool lastIsInTank = true;
    public float heightDiffThreshold = 0.2f;
    public float heightAdjustPower = 5f;

    public float verticalMin = 0.1f;
    public float verticalMax = 1.0f;
    public float horizontalThreshold = 0.2f;

    public float targetMarkerLerp;
    private float targetMarkerHeight;
    public float markerHeight;
    private float markerVel;

    public float targetBallLerp;
    private float targetBallHeight;

    public float randomMovePower = 2f;
    public float randomRotatePower = 0.5f;

    public float bounceBackPower = 1f;

    public OxygenMachineSounds tankSounds;

    // Use this for initialization
    void Start () {
        myTransform = transform;
        myRB = GetComponent<Rigidbody>();
        myCollider = GetComponent<SphereCollider>();
        if (tank == null)
        {
            // Without an assigned tank the parent transform is used; every box check measures from
            // this transform's world position.
            tank = myTransform.parent;
        }
    }

    // Update is called once per frame
    void Update () {
        targetBallLerp = Mathf.Clamp01(targetBallLerp);
        targetBallHeight = Mathf.Lerp(verticalMin, verticalMax, targetBallLerp);

        targetMarkerLerp = Mathf.Clamp01(targetMarkerLerp);
        targetMarkerHeight = Mathf.Lerp(verticalMin, verticalMax, targetMarkerLerp);

        // The marker eases toward its target over about two seconds instead of jumping.
        markerHeight = Mathf.SmoothDamp(markerHeight, targetMarkerHeight, ref markerVel, 2f);

        if (heightMarker != null)
        {
            Vector3 hmPosition = heightMarker.position;
            hmPosition.y = tank.position.y + markerHeight;
            heightMarker.position = hmPosition;
        }
        else
        {
            Debug.LogWarning("OxygenBall's heightMarker not found");
        }

        if (tankSounds != null)
        {
            // Normalises the ball's real height within the box: with verticalMin 0.1 and
            // verticalMax 1.0, a ball 0.55 above the tank gives (0.55 - 0.1) / 0.9 = 0.5.
            tankSounds.airTankPressure = Mathf.Clamp01((myTransform.position.y - (tank.position.y + verticalMin)) / (verticalMax - verticalMin));
        }
    }

    public void ChangeTargetBallLerp(float delta)
    {
        targetBallLerp += delta;
        targetBallLerp = Mathf.Clamp01(targetBallLerp);
    }

    public void SetTargetBallLerp(float newLerp)
    {
        targetBallLerp = newLerp;
        targetBallLerp = Mathf.Clamp01(targetBallLerp);
    }

    public void SetTargetMarkerLerp(float newLerp)
    {
        targetMarkerLerp = newLerp;
        targetMarkerLerp = Mathf.Clamp01(targetMarkerLerp);
    }

    void FixedUpdate()
    {
        //will adjust ball height to the target
        //will adjust for bounds
        Vector3 localBallPosition = myTransform.position - tank.position;

        // The box is axis-aligned in world space, ±horizontalThreshold in x and z and
        // verticalMin..verticalMax in y, with the tank's rotation not applied. Any axis outside it
        // is pinned to the wall and marks the ball as out of the tank for this step.
        isInTank = true;
        Vector3 bp = myTransform.position;
        Vector3 vel = myRB.velocity;

        if (localBallPosition.x < -horizontalThreshold)
        {
            bp.x = tank.position.x - horizontalThreshold;
            isInTank = false;
            // Velocity on an axis is reversed only on the first step outside, while lastIsInTank
            // is still true, so a ball held against a wall is not flipped back and forth every
            // step.
            if (lastIsInTank)
                vel.x = -vel.x;
        }

        if (localBallPosition.x > horizontalThreshold)
        {
            bp.x = tank.position.x + horizontalThreshold;
            isInTank = false;
            if (lastIsInTank)
                vel.x = -vel.x;
        }

        if (localBallPosition.y < verticalMin)
        {
            bp.y = tank.position.y + verticalMin;
            isInTank = false;
            if (lastIsInTank)
                vel.y = -vel.y;
        }

        if (localBallPosition.y > verticalMax)
        {
            bp.y = tank.position.y + verticalMax;
            isInTank = false;
            if (lastIsInTank)
                vel.y = -vel.y;
        }

        if (localBallPosition.z < -horizontalThreshold)
        {
            bp.z = tank.position.z - horizontalThreshold;
            isInTank = false;
            if (lastIsInTank)
                vel.z = -vel.z;
        }

        if (localBallPosition.z > horizontalThreshold)
        {
            bp.z = tank.position.z + horizontalThreshold;
            isInTank = false;
            if (lastIsInTank)
                vel.z = -vel.z;
        }

        if (myTransform.position != bp)
        {
            myTransform.position = bp;
        }

        if (myRB.velocity != vel)
        {
            // The scaled velocity is written only when a component changed sign, so
            // bounceBackPower affects bounces and not ordinary motion.
            myRB.velocity = (vel * bounceBackPower);
        }

        //will adjust up and down force to bring on to desired height

        float heightDiff = targetBallHeight - localBallPosition.y;
        // Force grows with the error outside a dead zone of heightDiffThreshold, using the
        // targetBallHeight last computed in Update: a target of 0.8 with the ball at 0.5 gives 0.3
        // * 5 = 1.5 upward.
        if (Mathf.Abs(heightDiff) > heightDiffThreshold)
        {
            Vector3 upForce = Vector3.up * (heightDiff * heightAdjustPower);            
            myRB.AddForce(upForce);
        }

        // Random jitter force applies only while inside the box, but the random torque below
        // applies on every step.
        if (isInTank)
        {
            Vector3 randomForce = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)) * randomMovePower;
            myRB.AddForce(randomForce);
        }

        Vector3 randomTorque = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)) * randomRotatePower;
        myRB.AddTorque(randomTorque);

        lastIsInTank = isInTank;
    }
}
