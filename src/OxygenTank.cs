/*
 * Turns presses on two AC hotspots into valve turns that raise or lower the oxygen ball's target.
 * Update reads the mouse state from AC.KickStarter each frame and picks a direction when a press
 * starts. ChangeTankLevel then keeps applying that direction while the button stays down.
 * ballOffset tracks how far the ball target is from the marker target.
 */
using UnityEngine;

public class OxygenTank : MonoBehaviour {

    public AC.PlayerInteraction playerInteraction;
    public AC.PlayerInput playerInput;  

    public Transform valve;
    public Transform valveTarget;    
    public float rotateSpeed = 2f;
    public bool shouldRotate = false;

    public AC.Hotspot valveOpen;
    public AC.Hotspot valveClose;

    public OxygenBallMarker ballAndMarker;

    public Vector2 inputDir = Vector2.zero;

    public bool hasPressOrHold = false;

    public float tankLevelDelta = 0f;

    public float ballOffset = 0.0f;

    public OxygenValveSounds oxygenValveSounds;

    void Awake()
    {
        // Both AC references are fetched once in Awake; if either is missing, only a warning is
        // logged.
        playerInteraction = AC.KickStarter.playerInteraction;
        if (playerInteraction == null)
        {
            Debug.LogWarning("PlayerInteraction not found in OxygenTank");
        }

        playerInput = AC.KickStarter.playerInput;
        if (playerInput == null)
        {
            Debug.LogWarning("PlayerInput not found in OxygenTank");
        }
    }

	// Use this for initialization
	void Start () {
        shouldRotate = true;
    }
	
	// Update is called once per frame
	void Update () {

        if (playerInput.mouseState == AC.MouseState.SingleClick)
        {
            // Direction is chosen once per press: valveOpen gives -1 and valveClose +1, while
            // pressing elsewhere leaves the delta at the 0 set on the last release.
            if (!hasPressOrHold)
            {
                if (playerInteraction.GetActiveHotspot() == valveOpen)
                {
                    tankLevelDelta = -1f;
                }
                else if (playerInteraction.GetActiveHotspot() == valveClose)
                {
                    tankLevelDelta = 1f;
                }
                hasPressOrHold = true;
            }
        }

        else if (playerInput.mouseState == AC.MouseState.HeldDown)
        {
            if (!hasPressOrHold)
            {
                if (playerInteraction.GetActiveHotspot() == valveOpen)
                {
                    tankLevelDelta = -1f;
                }
                else if (playerInteraction.GetActiveHotspot() == valveClose)
                {
                    tankLevelDelta = 1f;
                }
                hasPressOrHold = true;
            }
        }

        else
        {
            hasPressOrHold = false;

            if (oxygenValveSounds != null)
            {
                oxygenValveSounds.rotating = false;
            }
            tankLevelDelta = 0f;
        }

        if (hasPressOrHold)
            ChangeTankLevel(tankLevelDelta);

        SetBallOffset();
    }

    void ChangeTankLevel(float inputValue)
    {
        inputValue = Mathf.Clamp(inputValue, -1f, 1f);

        float rotAmount = inputValue * rotateSpeed;

        // Opening with rotateSpeed 2 gives rotAmount -2, raising targetBallLerp by 0.005 per
        // frame, so a full 0-to-1 sweep takes about 200 frames.
        ballAndMarker.ChangeTargetBallLerp(-rotAmount * 0.0025f);

        // The valve turns and its sound plays only while the clamped lerp is strictly between 0
        // and 1, so at either end the valve stops rather than spinning on.
        if (ballAndMarker.targetBallLerp > 0 && ballAndMarker.targetBallLerp < 1.0f)
        {

            valveTarget.Rotate(Vector3.up, rotAmount);
            if (oxygenValveSounds != null)
            {
                if (rotAmount != 0f)
                {
                    oxygenValveSounds.rotating = true;
                }
                else
                {
                    oxygenValveSounds.rotating = false;
                }
                // Sound looseness follows the ball target directly, in 0..1.
                oxygenValveSounds.looseness = ballAndMarker.targetBallLerp;
            }
        }
        else
        {
            if (oxygenValveSounds != null)
            {
                oxygenValveSounds.rotating = false;
            }
        }

        SetBallOffset();
    }

    public void SetBallLerp(float newLerp)
    {
        ballAndMarker.SetTargetBallLerp(newLerp);
        SetBallOffset();
    }

    public void SetMarkerLerp(float newLerp)
    {
        ballAndMarker.SetTargetMarkerLerp(newLerp);
        SetBallOffset();
    }

    void SetBallOffset()
    {
        // Absolute gap between the ball and marker targets; for example, 0.7 and 0.4 give 0.3.
        ballOffset = Mathf.Abs(ballAndMarker.targetBallLerp - ballAndMarker.targetMarkerLerp);
    }
}
