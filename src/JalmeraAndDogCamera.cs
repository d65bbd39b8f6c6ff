/*
 * Drives the dog's head animator, the player's position on Bezier paths and screen effects for a
 * dog-trick sequence. Public methods called from elsewhere only set currentState, and Update reads
 * that state each frame to decide what to move. GetLerpValue turns the first-person camera's
 * horizontal facing into a 0..1 blend between two hotspots, which drives trick selection. During
 * trick 1 and the trick 2 balancing game, horizontal aim input moves currentTurn within 0..1.
 * HOTween tweens pulse the bloom intensity and blend a colour lookup texture for dog vision.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class JalmeraAndDogCamera : MonoBehaviour {

    public enum STATES
    {
        NONE,
        SELECTTRICK,
        WATCHTRICK1,
        WATCHTRICK2,
        WATCHTRICK3,
        TRICKDONE,
        WATCHTRICK2BALANCING,
        MOVING,
        MOVINGTOSELECTTRICK,
        WATCHTRICK2THROWING
    }

    public STATES currentState;

    public AmplifyColorEffect amplifyColor;
    public FastBloom fastBloom;

    public Texture dogLut;
    public Texture normalLut;
    public BezierPath cameraTrickPath;
    public BezierPath cameraTrick1Path;
    public Transform cameraTrickFocus;
    public Transform trickHotspotRight;
    public Transform trickHotspotLeft;
    public Animator headTurnAnimator;
    public string headTurnProperty = "random";   
    public float headTurnRightValue = 3;
    public float headTurnLeftValue = 1;

    public float dogVisionBlendTo = 0.75f;
    public float dogHaloIntensity = 1.9f;
    public string danceTurnProperty = "random";    
    public float danceTurnLeftValue = -1;
    public float danceTurnRightValue = 1;

    public string headTurnTrick2Property = "random";
    public float headTurnTrick2LeftValue = -1;
    public float headTurnTrick2RightValue = 1;
    /// <summary>
    /// Bloom intensity captured in Awake, used as the rest value for every halo pulse.
    /// </summary>
    float resetIntensity;

    public float minLeanOnSpeed = -.1f;
    public float maxLeanOnSpeed = .1f;
    public float minCurrentTurnFallOff = 0f;
    public float maxCurrentTurnFallOff = 1f;
    public float minCurrentTurnWarning = 0.25f;
    public float maxCurrentTurnWarning = 0.75f;
    public AC.Cutscene cutsceneTreatFallOff;
    public AC.Cutscene cutsceneTreatWarning;

    public float rotateSpeed = 1f;
    public float currentLerp;
    public float currentTurn;
    private AC.Player player;
    private FirstPersonCamera firstPersonCamera;
    private AC.PlayerInput playerInput;

    float leanTimer;
    /// <summary>
    /// Random drift added to aim input while balancing, re-rolled once per second via leanTimer.
    /// </summary>
    float leanOnStick;

    private void Awake()
    {
        // Must run before DogHalo or OnCompleteHalo, which both restore this value.
        resetIntensity = fastBloom.intensity;
        playerInput = GameObject.FindWithTag("GameEngine").GetComponent<AC.PlayerInput>();

    }

    /// <summary>
    /// Returns 0 when the camera looks toward from and 1 when it looks toward to, using only
    /// horizontal directions; the result is clamped by InverseLerp.
    /// </summary>
    public float GetLerpValue(Transform from, Transform to, Transform cam)
    {
        Vector3 p1 = from.position - cam.position;
        p1.y = 0;

        Vector3 p2 = to.position - cam.position;
        p2.y = 0;

        // p is the same vector as p2, so pLerp1 is 1 and the upper bound of the inverse lerp is
        // always facing to directly.
        Vector3 p = to.position - cam.position;
        p.y = 0;

        Vector3 d = cam.forward;
        d.y = 0;

        float dTest = Vector3.Dot(p.normalized, d.normalized);
        float pLerp = Vector3.Dot(p.normalized, p1.normalized);
        float pLerp1 = Vector3.Dot(p.normalized, p2.normalized);

        // Example: hotspots 90 degrees apart give pLerp 0; a camera 45 degrees off to gives dTest
        // about 0.707, so the result is about 0.707. The angle is unsigned, so looking 45 degrees
        // past to gives the same value.
        return Mathf.InverseLerp(pLerp, pLerp1, dTest);

    }

    public void SelectDogTrickCamera()
    {
        currentState = STATES.SELECTTRICK;
    }

    public void DogHalo()
    {
        // The Id check stops a second call from stacking another pulse while one is running.
        if (!HOTween.IsTweening("Halo"))
        {
            fastBloom.intensity = resetIntensity;
            // Two yoyo loops of 0.5 s each raise intensity to dogHaloIntensity and bring it back,
            // one second in all.
            HOTween.To(fastBloom, 0.5f, new TweenParms()
                        .Id("Halo")
                        .Prop("intensity", dogHaloIntensity, false)
                        .Loops(2, LoopType.YoyoInverse)
                        .Ease(EaseType.Linear)
                        .OnComplete(OnCompleteHalo));
        }
    }

    public void OnCompleteHalo()
    {
        fastBloom.intensity = resetIntensity;
    }

    public void WatchTrick1Camera()
    {
        // Starts the turn centred, so the player begins halfway along the path and the dance value
        // sits midway.
        currentTurn = 0.5f;
        cameraTrick1Path.InitLerp();
        currentState = STATES.WATCHTRICK1;
    }

    public void MovingToWatchTrick2()
    {
        currentTurn = 0.5f;
        // In this state the head follows currentTurn but nothing in Update changes it, so it stays
        // at 0.5.
        currentState = STATES.WATCHTRICK2;
    }

    public void WatchTrick2Camera()
    {
        currentTurn = 0.5f;
        currentState = STATES.WATCHTRICK2BALANCING;
    }

    public void ThrowTreat()
    {
        currentState = STATES.WATCHTRICK2THROWING;        
    }

    public void WatchTrick3Camera()
    {
        currentState = STATES.WATCHTRICK3;
    }

    public void DogDoneTrick()
    {
        currentState = STATES.TRICKDONE;
    }

    public void DroppedTreat()
    {
        currentState = STATES.TRICKDONE;
    }

    public void Moving()
    {
        currentState = STATES.MOVING;
    }

    public void MovingToSelectTrick()
    {
        currentState = STATES.MOVINGTOSELECTTRICK;
    }

    public void TurnDogVisionOn()
    {
        // The texture is set before the tween so BlendAmount fades toward the dog lookup rather
        // than the previous one.
        amplifyColor.LutBlendTexture = dogLut;
        HOTween.To(amplifyColor, 1, new TweenParms()
            .Prop("BlendAmount", dogVisionBlendTo, false)
            .Ease(EaseType.Linear));
    }

    public void TurnDogVisionOff()
    {
        TurnDogVisionOff(1);
    }

    public void TurnDogVisionOff(int duration)
    {
        // Only BlendAmount is tweened back to 0; LutBlendTexture is left as dogLut.
        HOTween.To(amplifyColor, duration, new TweenParms()
            .Prop("BlendAmount", 0, false)
            .Ease(EaseType.Linear));
    }

    // Use this for initialization
    void Start () {

    }

    void SetPlayer()
    {
        // Runs every frame but only searches by tag while a reference is still null.
        if(player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<AC.Player>();
        }
        if(firstPersonCamera == null)
        {
            firstPersonCamera = GameObject.FindGameObjectWithTag("FirstPersonCamera").GetComponent<FirstPersonCamera>();
        }
    }

    // Update is called once per frame
    void Update () {

        SetPlayer();

        switch (currentState)
        {
            case STATES.MOVINGTOSELECTTRICK:
                currentLerp = GetLerpValue(trickHotspotRight, trickHotspotLeft, firstPersonCamera.transform);
                float headTurnValue1 = Mathf.Lerp(headTurnLeftValue, headTurnRightValue, currentLerp);
                // Lerping by deltaTime times 4 eases the animator value toward the target; at 60
                // fps it closes about 6.7 percent of the gap each frame.
                headTurnAnimator.SetFloat(headTurnProperty, Mathf.Lerp(headTurnAnimator.GetFloat(headTurnProperty), headTurnValue1, Time.deltaTime * 4));
                break;
            case STATES.SELECTTRICK:
                
                currentLerp = GetLerpValue(trickHotspotRight, trickHotspotLeft, firstPersonCamera.transform);
                float headTurnValue2 = Mathf.Lerp(headTurnLeftValue, headTurnRightValue, currentLerp);
                // Facing the right hotspot gives currentLerp 0, which places the player at path
                // position 1.
                cameraTrickPath.LerpPosition(player.transform, 1 - currentLerp, BezierPath.Direction.Forward);
                headTurnAnimator.SetFloat(headTurnProperty, Mathf.Lerp(headTurnAnimator.GetFloat(headTurnProperty), headTurnValue2, Time.deltaTime * 4));
                break;
            case STATES.WATCHTRICK1:

                // With full stick input and rotateSpeed 1, currentTurn goes from 0.5 to an end in
                // half a second.
                currentTurn = Mathf.Clamp01(currentTurn + playerInput.freeAim.x * Time.deltaTime * rotateSpeed);
                float danceTurnValue = Mathf.Lerp(danceTurnLeftValue, danceTurnRightValue, currentTurn);
                headTurnAnimator.SetFloat(danceTurnProperty, Mathf.Lerp(headTurnAnimator.GetFloat(danceTurnProperty), danceTurnValue, Time.deltaTime * 4));
                cameraTrick1Path.LerpPosition(player.transform, 1-currentTurn, BezierPath.Direction.Forward);

                break;
            case STATES.WATCHTRICK2:

                float treatTurnValue = Mathf.Lerp(headTurnTrick2LeftValue, headTurnTrick2RightValue, currentTurn);
                headTurnAnimator.SetFloat(headTurnTrick2Property, Mathf.Lerp(headTurnAnimator.GetFloat(headTurnTrick2Property), treatTurnValue, Time.deltaTime * 4));

                break;

            case STATES.WATCHTRICK2BALANCING:

                if(leanTimer < 1)
                {
                    leanTimer += Time.deltaTime;
                }
                else
                {
                    // Random.Range(0, 2) is the integer form, returning 0 or 1, so the sign is
                    // chosen with even odds.
                    leanOnStick = Random.Range(minLeanOnSpeed, maxLeanOnSpeed);
                    leanOnStick *= Random.Range(0, 2) == 1 ? 1f : -1f;
                    leanTimer = 0f;
                }
                
                // Lean and input add before scaling, so the player must push against the drift to
                // stay centred.
                currentTurn = Mathf.Clamp01(currentTurn + (playerInput.freeAim.x + leanOnStick) * Time.deltaTime * rotateSpeed);

                // Clamp01 returns exactly 0 or 1 at the limits, which is what these equality
                // checks meet with the default fall-off values.
                if (currentTurn == minCurrentTurnFallOff || currentTurn == maxCurrentTurnFallOff)
                {
                    Debug.Log("Treat Fell off");
                    if (cutsceneTreatFallOff != null)
                        cutsceneTreatFallOff.Interact();
                    
                    // After a fall the turn recentres and the state stays balancing, so the game
                    // continues.
                    currentTurn = 0.5f;
                }
                else if (currentTurn < minCurrentTurnWarning || currentTurn > maxCurrentTurnWarning)
                {
                    // Interact is called on every frame currentTurn stays inside a warning band,
                    // not once per entry.
                    if (cutsceneTreatWarning != null)                    
                        cutsceneTreatWarning.Interact();                    
                }

                float treat2TurnValue = Mathf.Lerp(headTurnTrick2LeftValue, headTurnTrick2RightValue, currentTurn);
                headTurnAnimator.SetFloat(headTurnTrick2Property, Mathf.Lerp(headTurnAnimator.GetFloat(headTurnTrick2Property), treat2TurnValue, Time.deltaTime * 4));
                break;

            case STATES.TRICKDONE:
                // Eases the dance value back to 0 instead of setting it at once.
                headTurnAnimator.SetFloat(danceTurnProperty, Mathf.Lerp(headTurnAnimator.GetFloat(danceTurnProperty), 0, Time.deltaTime * 4));
                break;
        }

    }
}
