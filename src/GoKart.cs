/*
 * Drives a kart along a race track by sampling a looping DOTween path rather than by wheel
 * physics. Each frame the kart is placed at the path point for currentTrackTime, then shifted
 * sideways between the checkpoint bounds by the player's steering aim. The start sequence is
 * Ignition, Ready and then Go. Ready must come before Go because DoReady reads the path tween and
 * its follower object. DoReady eases the kart onto the path and sets go, which unlocks both
 * Update's track-following and the trigger handling. Cursor axes move an aim value that also
 * drives the camera mount, the rider lean animations and the wheel steer angles.
 */
using UnityEngine;
using System.Collections;
using AC;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;

public class GoKart : MonoBehaviour {
	Transform myTransform;

    public TextMeshPro points;

    //Is this go kart active
    public bool active;

	/// <summary>
	/// Duration in seconds of the path tween, so at a steady gas of 1 with no boost one lap takes
	/// this many seconds; Update forces it to 20 once steering is disabled.
	/// </summary>
	public float fastestTrackTime = 30f;

	public float cameraSwingAmount = 0.3f;
	public float cameraFollowAmount = 0.3f;
    public float wagonTurnAmount = 1f;

	public float steeringBallRadius = 1f;
	public Vector3 steeringBallAim = Vector3.zero;
	public Vector3 steeringBallOffset = Vector3.zero;
	public Vector3 steeringBallVector = Vector3.zero;

	public bool gas;
	public bool brake;

	public BezierPath track;

    public Transform wagonBody;
    public Transform steeringBall;
    public Animator amy;
    public Animator jalmera;
    public Animator wagon;

    public Transform cameraMountPivot;

    /// <summary>
    /// Lateral limits in metres either side of the path centre, eased each frame toward the current
    /// checkpoint's bounds.
    /// </summary>
    public float leftBankDistance = -1f;
    public float rightBankDistance = 1f;
    /// <summary>
    /// Added to the left and right limits before interpolating, pulling the left side in by 0.2 and
    /// the right side in by 0.3 with the defaults.
    /// </summary>
    public float insideOffset = 0.2f;
    public float outsideOffset = -0.3f;

	// Generic information
    public float maxSteeringAngle = 80f;
    public float motorTorque = 10f;
    public float turnSpeed = 2f;
    public float yTurnSpeed = 4f;
	public float backToZeroInSeconds = 0.5f;
	public float deadZone = 0.01f;
	/// <summary>
	/// Camera pitch limits in degrees, reached when steeringBallAim.y hits -1 or 1.
	/// </summary>
	public float cameraOverMin = -20f;
	public float cameraOverMax = 60f;
	public float cameraSideMin = -30f;
	public float cameraSideMax = 30f;
    public float extraPush = 4f;
    public string checkpointTag = "Checkpoint";

    // Wheels
    public Transform frontAxle;
    public WheelCollider frontWheelLeftCollider;
    public WheelCollider frontWheelRightCollider;
    public WheelCollider backWheelLeftCollider;
    public WheelCollider backWheelRightCollider;
    public float steering;
    public float ysteering;
    public float maxSpeed = 10f;
    public bool fourWheelDrive;
    Quaternion axleLocalRotation;
    Quaternion wheelLeftRotation;
    Quaternion wheelRightRotation;

    Quaternion cameraRotation;

    // Speed
    public float currentSpeed;
    public float currentGas;
    public float currentTurnFactor;
    public float currentTorque;
    public float currentBrake;
    public float backUpDelay = 0.5f;
    public float brakeTime = 0f;
    public bool backingUp;
    public float sitStillVelocity = 0.004f;
    public float steeringDeadZone = 0.01f;
    public ManagedSound collisionSound;
    public ManagedSound raceGaspSound;
    
    public Collider raceTrackInner;
    public Collider raceTrackOuter;

    public float speedBoost = 0f;
    public float currentBoost = 0f;
    public float maxSpeedBoost = 2f;
    
    public bool speedBoosted;

    /// <summary>
    /// Peels dropped by this kart, kept so OnRaceEnded can destroy them.
    /// </summary>
    List<GameObject> bananas = new List<GameObject>();
    Holoville.HOTween.TweenVar easeKey = new Holoville.HOTween.TweenVar(0.1f, 0.65f, 1f, Holoville.HOTween.EaseType.EaseInQuad);
    Holoville.HOTween.TweenVar followCamEasing = new Holoville.HOTween.TweenVar(-1f, 1f, 1f, Holoville.HOTween.EaseType.EaseInOutSine);
    /// <summary>
    /// Eases from 0 to 1 over 3 seconds of held horizontal input and scales how fast the aim moves,
    /// so a short flick turns less than a held push.
    /// </summary>
    Holoville.HOTween.TweenVar rampUp = new Holoville.HOTween.TweenVar(0f, 1f, 3f, Holoville.HOTween.EaseType.EaseOutCirc);
    /// <summary>
    /// Evaluated against victoryLapOrbitTime to yaw the camera around the wagon once steering is
    /// disabled.
    /// </summary>
    Holoville.HOTween.TweenVar orbitWagon = new Holoville.HOTween.TweenVar(0f, 1f, 1f, Holoville.HOTween.EaseType.EaseInOutSine);

    /// <summary>
    /// False until DoReady finishes; gates both the trigger handling and the track-following part
    /// of Update.
    /// </summary>
    bool go;

    Vector3 cameraMountBasePosition;
    public GameObject bananaPeelPrefab;
    public Transform bananaDropPoint;

    /// <summary>
    /// True for one second after this kart drops a peel, so its own peel cannot spin it out.
    /// </summary>
    bool droppedBanana;

    /// <summary>
    /// Used as a time-indexed position lookup: Update jumps it to currentTrackTime each frame
    /// instead of letting it play.
    /// </summary>
    Tween _pathTween;

    public bool spinningOut;
    public float spinningOutTime;
    /// <summary>
    /// Grows from 0 to 1 during the first second after go and blends the kart onto its track
    /// position instead of snapping it.
    /// </summary>
    float catchTrackTime;

    /// <summary>
    /// Position along the path tween in seconds, wrapped into the range 0 to fastestTrackTime.
    /// </summary>
    public float currentTrackTime;
    public float trackLength;
    public bool onInnerWall;
    public bool onOuterWall;

    Vector3 pointsOrigin;
    GameObject goPath;
    Vector3 lastPosition;


    bool keySteering;
    float wasSteering;
    float frameTimer;
    /// <summary>
    /// Smoothed horizontal input that drives lean animations, wheel steer angles and the sideways
    /// yaw of the kart.
    /// </summary>
    float aimX;
    /// <summary>
    /// Seconds the horizontal input has been held outside the dead zone; reset to 0 when released.
    /// </summary>
    float leanTime;
    /// <summary>
    /// Grows by one sixth per second while steering is disabled, so the camera orbit eases across
    /// about six seconds.
    /// </summary>
    float victoryLapOrbitTime;

    /// <summary>
    /// Caches the rest positions of the camera mount and the points label; the race-ended listener
    /// added here is removed in OnDestroy.
    /// </summary>
    private void Awake()
    {
        myTransform = transform;
        Events.instance.AddListener<RaceEndedEvent>(OnRaceEnded);
        // Set up the initial configurations
        axleLocalRotation = frontAxle.localRotation;
        wheelLeftRotation = frontWheelLeftCollider.transform.localRotation;
        wheelRightRotation = frontWheelRightCollider.transform.localRotation;

        if(steeringBall) {
            steeringBall.transform.position = myTransform.position;
        }

        lastPosition = GetComponent<Rigidbody>().position;

        cameraMountBasePosition = cameraMountPivot.transform.localPosition;
        pointsOrigin = points.transform.localPosition;
    }

    public void AwardPoints()
    {
        // The integer overload excludes the upper bound, so the label shows 1000 to 9000 in steps
        // of 1000.
        int p = Random.Range(1, 10);
        points.text = (p * 1000).ToString();
        points.transform.localPosition = pointsOrigin;
        // From() makes the label rise from world height 0 back to its origin over one second while
        // it fades out.
        points.transform.DOMoveY(0, 1).From();

        Color c = points.color;
        c.a = 1;

        points.color = c;

        points.DOFade(0, 1);
    }

    public void Ignition()
    {
        active = true;
        enabled = true;
        go = false;

        // Ignition leaves go false, so Update only settles the camera until Ready and Go have run.
        StartCoroutine("Shrink");
    }

    /// <summary>
    /// Ignores every trigger until DoReady sets go, so contacts during the start sequence have no
    /// effect.
    /// </summary>
    public void OnTriggerEnter(Collider c)
    {
        if(!go)
        {
            return;
        }

        if(c.CompareTag(checkpointTag))
        {
            RaceManager.GetInstance().Checkpoint(c.GetComponent<RaceGemGenerator>());
        }

        if(c.CompareTag("Chevron"))
        {
            speedBoost = maxSpeedBoost;
        }

        // A chevron sets speedBoost to its maximum; Update then drains it at 2 per second, so the
        // default of 2 lasts one second.
        if(c.CompareTag("Banana") && !droppedBanana)
        {
            Destroy(c.gameObject);
            spinningOut = true;
            spinningOutTime = 0f;
        }
    }

	
    public void CarMode() {
        wagon.SetFloat("Car", 1f);
        jalmera.SetTrigger("Standing");
    }

    public void LookAhead() {
        StartCoroutine("DoLookAhead");
    }

    /// <summary>
    /// Fades animation layer 1 of amy from full to zero over about one second.
    /// </summary>
    IEnumerator DoLookAhead()
    {
        float t = 0f;

        while(t < 1f)
        {
            t += Time.deltaTime;
            amy.SetLayerWeight(1, 1 - t);
            yield return null;
        }

        amy.SetLayerWeight(1, 0);
    }

    public void Go()
    {
        StartCoroutine("LookGo");
    }

    /// <summary>
    /// The peel is spawned one second after the call; DoTagBanana clears droppedBanana one second
    /// after the spawn.
    /// </summary>
    public void DropBanana()
    {
        Invoke("DoDropBanana", 1);
    }

    public void DoDropBanana()
    {
        GameObject b = Instantiate(bananaPeelPrefab);
        b.transform.position = bananaDropPoint.transform.position;
        b.transform.rotation = Quaternion.identity;
        b.transform.RotateAround(Vector3.up, Random.Range(0, 90));

        b.GetComponent<Collider>().enabled = true;
        b.GetComponent<Rigidbody>().isKinematic = false;

        // Blocks this kart's own banana trigger until DoTagBanana runs.
        droppedBanana = true;

        bananas.Add(b);

        Invoke("DoTagBanana", 1);
    }

    public void DoTagBanana()
    {
        droppedBanana = false;
    }

    /// <summary>
    /// Runs DoReady at the same time as turning the first-person camera toward the camera mount's
    /// forward over about one second.
    /// </summary>
    IEnumerator LookGo()
    {
        LookAhead();
        StartCoroutine("DoReady");

        float t = 0f;

        // Physics is re-enabled here so that DoReady's MovePosition calls act on a dynamic body.
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().isKinematic = false;

        KickStarter.sysazaFPS.shouldFollowPlayerInstant = true;

        while(t < 1f)
        {
            Quaternion dir = Quaternion.Lerp(KickStarter.sysazaFPS.fpCam.transform.rotation, Quaternion.FromToRotation(KickStarter.sysazaFPS.fpCam.transform.forward, cameraMountPivot.forward), t);

            KickStarter.sysazaFPS.SetCameraRotationX(dir);
            KickStarter.sysazaFPS.SetCameraRotationY(dir);

            t += Time.deltaTime;
            yield return null;
        }

        // Snaps the kart to a height of 0.001 once the camera turn finishes; Shrink and DoReady
        // end the same way.
        GetComponent<Rigidbody>().MovePosition(new Vector3(myTransform.position.x, 0.001f, myTransform.position.z));
    }

    /// <summary>
    /// Creates the object that rides the path, starting at the first checkpoint, and must run
    /// before Go because DoReady reads it.
    /// </summary>
    public void Ready()
    {
        goPath = new GameObject();
        goPath.name = "DOPath";
        goPath.transform.position = RaceManager.GetInstance().checkpoints[0].transform.position;
        goPath.transform.rotation = RaceManager.GetInstance().checkpoints[0].transform.rotation;

        CreatePathTween();
    }

    /// <summary>
    /// Closed Catmull-Rom path through the checkpoints, linear ease and infinite loops, so any time
    /// value maps to a point on the lap and the lap repeats.
    /// </summary>
    void CreatePathTween()
    {
        _pathTween = goPath.transform.DOPath(RaceManager.GetInstance().GetCheckpointPath(), fastestTrackTime, PathType.CatmullRom, PathMode.TopDown2D, 10, Color.cyan).SetOptions(true).SetLookAt(0.05f, goPath.transform.forward, Vector3.up).SetEase(Ease.Linear).SetLoops(-1);
    }


    /// <summary>
    /// Aligns the kart with the start of the path over 0.8 seconds, then sets full gas and go.
    /// </summary>
    IEnumerator DoReady()
    {
        Debug.Log("Do Ready");
        float t = 0f;

        _pathTween.Goto(0f, false);

        Vector3 startPos = GetComponent<Rigidbody>().position;
        Vector3 startPath = goPath.transform.position;

        // Sampling the path at 0.05 seconds gives a second point, and the direction from the start
        // point to it becomes the facing the kart turns toward.
        _pathTween.Goto(0.05f, false);

        Vector3 faceDir = goPath.transform.position - startPath;
        Quaternion faceRot = Quaternion.LookRotation(faceDir);

        while(t < 0.8f)
        {
            // Interpolates toward the 0.05-second point while keeping the starting height, so the
            // kart slides onto the line without rising or dropping.
            Vector3 pos = Vector3.Lerp(startPos, goPath.transform.position, t);
            pos.y = startPos.y;
            GetComponent<Rigidbody>().MovePosition(pos);

            t += Time.deltaTime;

            GetComponent<Rigidbody>().MoveRotation(Quaternion.Slerp(myTransform.rotation, faceRot, Time.deltaTime * 5f));
            yield return null;
        }

        GetComponent<Rigidbody>().MovePosition(new Vector3(myTransform.position.x, 0.001f, myTransform.position.z));
        
        // Resets aim and track timers here so Update starts at the beginning of the lap with the
        // blend-in of catchTrackTime.
        currentGas = 1f;
        steeringBallAim = Vector3.zero;
        currentTrackTime = 0f;
        catchTrackTime = 0f;
        go = true;
    }


    /// <summary>
    /// Sets the camera height and halves the kart's scale over about one second.
    /// </summary>
    IEnumerator Shrink()
    {
        float t = 0f;

        KickStarter.sysazaFPS.SetCameraHeight(0.35f);

        while(t < 1f)
        {
            myTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.5f, t);

            t += Time.deltaTime;

            yield return null;
        }

        GetComponent<Rigidbody>().MovePosition(new Vector3(myTransform.position.x, 0.001f, myTransform.position.z));

    }

    /// <summary>
    /// Restores full scale, sitting animations and free physics, and clears every wheel's motor and
    /// brake torque.
    /// </summary>
    public void TurnOff()
    {
        active = false;

        myTransform.localScale = Vector3.one;
        wagon.SetFloat("Car", 0f);
        jalmera.SetTrigger("Sitting");

        frontWheelRightCollider.brakeTorque = 0f;
        frontWheelLeftCollider.brakeTorque = 0f;
        backWheelRightCollider.brakeTorque = 0f;
        backWheelLeftCollider.brakeTorque = 0f;

        frontWheelRightCollider.motorTorque = 0f;
        frontWheelLeftCollider.motorTorque = 0f;
        backWheelRightCollider.motorTorque = 0f;
        backWheelLeftCollider.motorTorque = 0f;

        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    /// <summary>
    /// Takes the kart out of physics, with the capsule acting only as a trigger.
    /// </summary>
    public void MakeTrigger()
    {
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<CapsuleCollider>().isTrigger = true;
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<RaceEndedEvent>(OnRaceEnded);
    }

    /// <summary>
    /// Destroys every tracked peel and empties the list, so peels never carry over between races.
    /// </summary>
    void OnRaceEnded(RaceEndedEvent e)
    {
        foreach(GameObject b in bananas)
        {
            Destroy(b);
        }
        bananas.Clear();
    }

    // Update is called once per frame
    void Update () {
        // Runs only while active, and after go it also clears active once the race manager stops
        // racing; the rest of that frame still runs.
        if(active)
        {
			// Wrong way check
			if(Vector3.Dot(myTransform.forward, RaceManager.GetInstance().currentCheckpoint.transform.forward) < -0.5f)
            {
                // A dot product below -0.5 means the kart faces more than 120 degrees away from
                // the current checkpoint's forward.
                RaceManager.GetInstance().WrongWay();
            }

            // Zero out steering angle
            frontAxle.transform.localRotation = Quaternion.identity;
                      

            // The camera pivot's right and backward directions, expressed in its parent's space so
            // they can be added to its local position.
            Vector3 right = cameraMountPivot.parent.InverseTransformDirection(cameraMountPivot.right);
            Vector3 forward = cameraMountPivot.parent.InverseTransformDirection(-cameraMountPivot.forward);
            
            if(!go)
            {
                if(!RaceManager.GetInstance().steeringEnabled)
                {
                    // Before the start, the camera eases to a fixed side offset plus three times
                    // the follow amount behind.
                    cameraMountPivot.transform.localPosition = Vector3.Lerp(cameraMountPivot.transform.localPosition, cameraMountBasePosition + (right * 1f * (cameraSwingAmount)) + (forward * 3f * cameraFollowAmount), Time.deltaTime * 2f);
                }
            }
            else
            {
                if(!RaceManager.GetInstance().isRacing)
                {
                    active = false;
                }

                // Positions the follower for this frame, then advances time by currentSpeed; at
                // gas 1 with no boost that is one tween second per real second.
                _pathTween.Goto(currentTrackTime, false);
                currentTrackTime += currentSpeed;

                // Wraps past the lap end, for example 30.2 with a 30-second lap becomes 0.2.
                if(currentTrackTime > fastestTrackTime)
                {
                    currentTrackTime -= fastestTrackTime;
                }

                // A negative time is mirrored to a positive one rather than wrapped.
                if(currentTrackTime < 0f)
                {
                    currentTrackTime = -currentTrackTime;
                }
                
                // Direction from last frame's path point to this one; after flattening it may be
                // shorter than 1, or zero if the follower has not moved.
                Vector3 trackForward = Vector3.Normalize(goPath.transform.position - lastPosition);
                trackForward.y = 0;

                lastPosition = goPath.transform.position;

                leftBankDistance = Mathf.Lerp(leftBankDistance, -RaceManager.GetInstance().GetCheckpointBounds(), Time.deltaTime);
                rightBankDistance = Mathf.Lerp(rightBankDistance, RaceManager.GetInstance().GetCheckpointBounds(), Time.deltaTime);
                        	
	            // Lerp clamps its factor, so turn factor -0.5 or less gives the full left limit
	            // and 0.5 or more the full right; with limits -1 and 1 and the default offsets,
	            // factor 0 lands at -0.05.
	            Vector3 pos = new Vector3(goPath.transform.position.x, myTransform.position.y, goPath.transform.position.z) + (Quaternion.LookRotation(trackForward) * Vector3.right * Mathf.Lerp(leftBankDistance + insideOffset, rightBankDistance + outsideOffset, currentTurnFactor + 0.5f));

                // During the first second the blend weight rises with catchTrackTime, easing the
                // kart from where DoReady left it onto the computed position.
                if(catchTrackTime < 1f)
                {
                    catchTrackTime += Time.deltaTime;

                    GetComponent<Rigidbody>().MovePosition(Vector3.Lerp(GetComponent<Rigidbody>().position, pos, (catchTrackTime)));
                }
                else
                {
                   GetComponent<Rigidbody>().MovePosition(pos);
                }

                // Skips rotation when the path has not moved, since LookRotation needs a non-zero
                // direction.
                if(trackForward.magnitude > 0.001f)
                {
                    Vector3 steerDir = (Quaternion.LookRotation(trackForward) * Vector3.right);
                    myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.LookRotation(trackForward + steerDir.normalized * aimX/3), Time.deltaTime * 5f);

                    // The spin-out only advances while steering is enabled and the track direction
                    // is valid, turning the body once over one second and ending at 360 degrees.
                    if(spinningOut && RaceManager.GetInstance().steeringEnabled)
                    {
                        if(spinningOutTime < 1f)
                        {
                            spinningOutTime += Time.deltaTime;
                        }
                        else
                        {
                            spinningOut = false;
                            spinningOutTime = 1f;
                        }

                        wagonBody.localRotation = Quaternion.Euler(new Vector3(0f, 360f * spinningOutTime, 0f));
                    }
                }

                // Both front wheels show the same angle, up to maxSteeringAngle at full aim.
                frontWheelLeftCollider.steerAngle = maxSteeringAngle * aimX;
                frontWheelRightCollider.steerAngle = maxSteeringAngle * aimX;

                // Copies of the wheel torques, exposed for inspection only.
                currentTorque = frontWheelLeftCollider.motorTorque;
                currentBrake = frontWheelRightCollider.brakeTorque;
						
		        Vector2 input = new Vector2(KickStarter.playerInput.InputGetAxis("CursorHorizontal"), KickStarter.playerInput.InputGetAxis("CursorVertical"));
		        // Clamps the cursor axes to the unit circle, then the next step keeps only the
		        // dominant axis so horizontal and vertical never mix.
		        input = Vector3.ClampMagnitude(input, 1f);

                if(Mathf.Abs(input.x) > Mathf.Abs(input.y))
                {
                    input.y = 0f;
                }
                else
                {
                    input.x = 0f;
                }

                // Holding the horizontal input advances the rampUp curve; releasing resets it.
                if(input.x > deadZone || input.x < -deadZone)
                {
                    leanTime += Time.deltaTime;
                }
                else
                {
                    leanTime = 0f;
                }

                // With turnSpeed 2, full input and a fully ramped curve, the aim moves 0.5 per
                // second and takes 2 seconds from centre to edge.
                steeringBallAim.x += input.x * Time.deltaTime / turnSpeed * rampUp.Update(leanTime);
                steeringBallAim.x = Mathf.Clamp(steeringBallAim.x, -1f, 1f);

                // Vertical aim has no ramp and moves at 1/yTurnSpeed per second at full input.
                steeringBallAim.y += input.y * Time.deltaTime / yTurnSpeed;
                steeringBallAim.y = Mathf.Clamp(steeringBallAim.y, -1f, 1f);

                // With steering disabled, the aim is centred and the path tween is rebuilt once
                // with a 20-second lap starting from 0; the inequality check prevents repeated
                // rebuilds.
                if(!RaceManager.GetInstance().steeringEnabled)
                {
                    steeringBallAim.x = 0f;
                    if(fastestTrackTime != 20f)
                    {
                        fastestTrackTime = 20f;
                        if(_pathTween != null) _pathTween.Kill();
                        CreatePathTween();
                        currentTrackTime = 0f;
                    }
                }

                // Points one unit ahead of the kart, shifted sideways by the horizontal aim.
                steeringBallVector = myTransform.right * steeringBallAim.x + myTransform.forward * 1;

                if(steeringBall)
                {
                    steeringBall.rotation = myTransform.rotation;
                    steeringBall.transform.position = myTransform.position + steeringBallOffset + steeringBallVector;
                }

                // Any held key zeroes the cursor input for the rest of the frame, so aimX drifts
                // back and the cursor's vertical axis is not applied.
                if(Input.anyKey)
                {
                    input = Vector2.zero;

                    if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                    {
                        steering = Mathf.Lerp(steering, -1, Time.deltaTime / turnSpeed);
                        ysteering = Mathf.Lerp(ysteering, 0f, Time.deltaTime / yTurnSpeed);
                    }
                    else if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                    {
                        steering = Mathf.Lerp(steering, 1, Time.deltaTime / turnSpeed);
                        ysteering = Mathf.Lerp(ysteering, 0f, Time.deltaTime / yTurnSpeed);
                    }
                    else
                    {
                        steering = Mathf.Lerp(steering, 0, Time.deltaTime / backToZeroInSeconds);
                    }
                }
                else
                {
                    // Only vertical input outside the dead zone moves ysteering; inside it, the
                    // last value is held.
                    if(input.y <= -deadZone || input.y >= deadZone)
                    {
                        ysteering = Mathf.Lerp(ysteering, input.y, Time.deltaTime / yTurnSpeed);
                    }
                }

                // With input centred, steering decays toward 0 over about backToZeroInSeconds.
                if(input.x > -deadZone && input.x < deadZone)
                {
                    steering = Mathf.Lerp(steering, 0, Time.deltaTime / backToZeroInSeconds);
                }
                
                if(RaceManager.GetInstance().steeringEnabled)
                {
			        cameraMountPivot.transform.localRotation = Quaternion.identity;
		
			        // The sign of ysteering picks the limit while steeringBallAim.y sets the
			        // amount; for aim -0.5 this pitches by -10 degrees, and opposite signs clamp
			        // to no pitch.
			        if(ysteering < 0f)
			        {
			            cameraMountPivot.transform.Rotate(Vector3.right, Mathf.Lerp(0, cameraOverMin, Mathf.InverseLerp(0f, -1f, steeringBallAim.y)), Space.Self);
			        }
			        else
			        {
			            cameraMountPivot.transform.Rotate(Vector3.right, Mathf.Lerp(0, cameraOverMax, Mathf.InverseLerp(0f, 1f, steeringBallAim.y)), Space.Self);
			        }

                    victoryLapOrbitTime = 0f;
                    // The camera swings sideways with the aim and pulls back in proportion to the
                    // current gas.
                    cameraMountPivot.transform.localPosition = Vector3.Lerp(cameraMountPivot.transform.localPosition, cameraMountBasePosition + (right * steeringBallAim.x * cameraSwingAmount) + (forward * currentGas * cameraFollowAmount), Time.deltaTime * 2f);
                }
                else
                {
                    // With steering disabled, the camera moves to the fixed start offset and
                    // orbits up to 190 degrees around the wagon.
                    cameraMountPivot.transform.localPosition = Vector3.Lerp(cameraMountPivot.transform.localPosition, cameraMountBasePosition + (right * 1f * (cameraSwingAmount)) + (forward * 3f * cameraFollowAmount), Time.deltaTime * 2f);
			        cameraMountPivot.transform.localRotation = Quaternion.identity;

			        cameraMountPivot.transform.Rotate(0, orbitWagon.Update(victoryLapOrbitTime) * 190, 0f);
                    // Doubling the time makes amy's layer weight reach full in about three
                    // seconds, half the orbit's six.
                    amy.SetLayerWeight(1, orbitWagon.Update(victoryLapOrbitTime * 2));

                    victoryLapOrbitTime += (Time.deltaTime / 6);
                }

                // Accelerate!
	            gas = true;

	            // Rate 2 makes aimX follow the raw horizontal input with a short lag; the lean
	            // parameters get twice its value.
	            aimX = Mathf.Lerp(aimX, input.x, Time.deltaTime * 2);
                amy.SetFloat("leanLeftRight", aimX * 2);
                jalmera.SetFloat("leanLeftRight", aimX * 2);

		        // While either wall flag is set, the lateral position is frozen by forcing the aim
		        // back to the stored turn factor.
		        if(!onInnerWall && !onOuterWall)
		        {
                    currentTurnFactor = steeringBallAim.x;
                }
                else
                {
                    steeringBallAim.x = currentTurnFactor;
                }

		        // Zeroes leftover drift below sitStillVelocity, but only on a dynamic body where
		        // velocity can be set.
		        if(GetComponent<Rigidbody>().velocity.magnitude < sitStillVelocity && !GetComponent<Rigidbody>().isKinematic)
		        {
		            GetComponent<Rigidbody>().velocity = Vector3.zero;
		        }
        
                // Gas always recovers toward 1 at a rate set by backToZeroInSeconds.
                currentGas = Mathf.Lerp(currentGas, 1f, Time.deltaTime / backToZeroInSeconds);

                // Drains the boost at 2 per second and clamps it at zero once it runs out.
                if(speedBoost > 0f)
                {
                    speedBoost -= Time.deltaTime * 2f;
                }
                else
                {
                    speedBoost = 0f;
                }

                // Smooths the boost so speed rises and falls gradually instead of jumping when a
                // chevron is hit.
                currentBoost = Mathf.Lerp(currentBoost, speedBoost, Time.deltaTime * 3f);

                // Scaled by deltaTime because it is added to currentTrackTime on the next frame.
                currentSpeed = Time.deltaTime * (currentGas + currentBoost);
            }
        }
    }
}
