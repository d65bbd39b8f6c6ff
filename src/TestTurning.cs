/*
 * Turns its transform with the arrow keys at up to turnSpeed degrees per second, using
 * upTransform's up as the up direction. Left and right turn toward a direction to the side. Up and
 * down turn toward a direction tilted above or below the current forward.
 */
using UnityEngine;

public class TestTurning : MonoBehaviour {

    public float turnSpeed = 30f;
    public Transform upTransform;
    public float rotX;
    public float rotY;
    public float rotZ;
    public float dirZ;
    public float dirY;
    public float dirX;

    void Start () {
        dirZ = 0f;
        dirY = 0f;
        dirX = 0f;
        rotX = transform.localEulerAngles.x;
        rotY = transform.localEulerAngles.y;
        rotZ = transform.localEulerAngles.z;
	}

    void Update () {

        // a bandaid to represent a reticule left/right
        if (Input.GetKey(KeyCode.RightArrow)) {
            // Only the sign of dirY matters for turning, because LookRotation ignores the length
            // of the direction it is given.
            dirY = 0.9f;
            rotZ += (turnSpeed * Time.deltaTime);
        } else if (Input.GetKey(KeyCode.LeftArrow)) {
            dirY = -0.9f;
            rotZ -= (turnSpeed * Time.deltaTime);
        } else {
            dirY = 0f;
        }

        // a bandaid to represent a reticule up/down
        if (Input.GetKey(KeyCode.UpArrow)) {
            dirX = 0.9f;
            rotX += (turnSpeed * Time.deltaTime);
        } else if (Input.GetKey(KeyCode.DownArrow)) {
             dirX = -0.9f;
            rotX -= (turnSpeed * Time.deltaTime);
        } else {
            dirX = 0f;
        }

        // turn left/right
        if (dirY != 0) {
            // The target faces the transform's right, or its left when dirY is negative.
            // RotateTowards caps each step at turnSpeed * deltaTime degrees, about 0.5 degrees per
            // frame at 30 and 60 fps, so the turn continues while the key is held.
            transform.rotation = Quaternion.RotateTowards(
                transform.rotation,
                    Quaternion.LookRotation(
                        (dirY * transform.right), upTransform.up
                    ),
                turnSpeed * Time.deltaTime
            );
        }

        // turn up/down
        if (dirX != 0) {
            // Adding up * 0.9 to forward tilts the target about 42 degrees from the current
            // facing. The target is rebuilt each frame from the new facing, so holding the key
            // keeps pitching.
            transform.rotation = Quaternion.RotateTowards(
                transform.rotation,
                Quaternion.LookRotation(
                    transform.forward + (transform.up * dirX), upTransform.up
                ),
                turnSpeed * Time.deltaTime
            );
        }
        
    }
}
