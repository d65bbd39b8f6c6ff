/*
 * Drives a follow camera that orbits a tagged duck object. EnableFollow finds the duck and its
 * CamTarget child, centres the orbit angles and sets shouldFollow. From then on, Update turns
 * right-stick input into target yaw and pitch, smooths them, and places this transform at an
 * offset around CamTarget. When the smoothed yaw nears either end of its range while the duck is
 * idle and not swimming, Update turns the duck itself so the view keeps going. LockCamera and
 * ZoomOn hold a saved rotation, UnlockCamera eases back over about 0.55 s, and DisableFollow stops
 * all of it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;




public class GuideDuck : MonoBehaviour {
	public string duckTag = "Duck";
	public string duckMountTag = "DuckMount";
	
	private Transform myTransform;
	
	private Transform duck;
	private DuckBehaviour duckBehave;
	
	private Transform camTarget;
	public Transform cameraTransform;
	
	public Vector3 duckOffset = new Vector3(0,0,0);
	public Vector3 zoomedOffset = new Vector3(0,0,0);
	
	public Vector3 cameraOffset = new Vector3(0,0,-.7f);
	
	public bool shouldFollow = false;
	
	public bool zoomed = false;
	
	public float catchUpSpeed = 1f;
	
	/// <summary>
	/// Update overwrites this every frame with the swimming or idle value, so the initializer only
	/// matters before the first frame.
	/// </summary>
	private float camPosSmoothTime = .2f; //controls how quickly the cam moves
	/// <summary>
	/// Yaw range in degrees, added to CamTarget's yaw; with these defaults the centre is 25.
	/// </summary>
	public float targetCamMinX = 10f;
	public float targetCamMaxX = 40f;
	/// <summary>
	/// Pitch range in degrees; with these defaults the centre is 4.
	/// </summary>
	public float targetCamMinY = -12f;
	public float targetCamMaxY = 20f;
	private float camRotSmoothTime = .2f;
	
	
	
	/// <summary>
	/// Update maps camX linearly onto this range: camX 10 gives -.4 and camX 40 gives .1.
	/// </summary>
	public float camOffsetMinX = -.4f;
	public float camOffsetMaxX = .1f;
	/// <summary>
	/// Update maps camY inversely onto this range: the lowest pitch gives .45 and the highest gives
	/// .15.
	/// </summary>
	public float camOffsetMinY = .15f;
	public float camOffsetMaxY = .45f;
	
	
	/// <summary>
	/// Current z offset; Update eases it toward targetCamOffsetZ, and EnableFollow snaps it there.
	/// </summary>
	public float camOffsetZ = -.88f;
	public float targetCamOffsetZ = -1.18f;
	
	private AC.PlayerInput playerInput;
	
	public Vector3 targetPos;
	private Transform targetTransformPos = null;
	
	private Vector3 posVel;
	private Vector3 unlockVel;
	public float camX;
	public float camY;
	private float targetCamX;
	private float targetCamY;
	private float camXVel;
	private float camYVel;
	private float camOffsetZVel;
	
	public bool canMoveCamera = true;
	
	private float rotateSpeedDamp = .3f;
	
	/// <summary>
	/// While the duck auto-rotates, currentRotatePower decays each frame by rotatePowerDecay (2%)
	/// toward rotatePowerMin. It resets to rotatePower once the camera is back in the central band.
	/// </summary>
	public float rotatePower = 100f;
	public float currentRotatePower = 100f;
	public float rotatePowerInputBoostFactor = 3f;
	public float rotatePowerMin = 7f;
	public float rotatePowerDecay = .02f;
	
	
	private Vector3 currentCamOffset;

	private Quaternion lastUnlockedCamRot;

	
	public bool isRotating = false;
	public bool hasRotatingStarted = false;
	public float rotateSpeed = 0;
	private Quaternion lastRotation;
	
	
	
	//TOUCH UI
	
	public float camPosSmoothTimeSwimming = .3f;
	public float camPosSmoothTimeIdle = .07f;
	public float camRotSmoothTimeSwimming = .09f;
	public float camRotSmoothTimeIdle = .27f;
	

	
	/// <summary>
	/// Both factors scale free-aim input into degrees per frame; horizontal input gets 2.3 * .9 =
	/// 2.07.
	/// </summary>
	private float customFreeAimFactor = .9f;
	private float horizontalTurnFactor = 2.3f;
	
	/// <summary>
	/// Keeps UnlockCamera from starting a second coroutine while one is still running.
	/// </summary>
	private bool isUnlocking = false;
	
	// Use this for initialization
	public void Start () {
		
		myTransform = transform;
		playerInput = AC.KickStarter.playerInput;
		cameraTransform = GameObject.FindGameObjectWithTag("FirstPersonCamera").transform;		
		canMoveCamera = true;
		

		
		// camTarget is only looked up when a duck-tagged object exists.
		if (GameObject.FindGameObjectWithTag(duckTag) != null) {
			camTarget = GameObject.FindGameObjectWithTag(duckTag).transform.FindChild("CamTarget");
		}
		
		if (GameObject.FindGameObjectWithTag(duckMountTag) != null) {
			targetTransformPos = GameObject.FindGameObjectWithTag(duckTag).transform;
		}
		
		currentRotatePower = rotatePower;
		
	}
	
	void Awake()
	{
		// The listener is added here and removed in OnDestroy, so it does not outlive this
		// component.
		Events.instance.AddListener<SYSAZA.Menu.BeforeLoadLevelEvent>(OnBeforeLoadLevelEvent);
	}
	
	void OnDestroy()
	{
		Events.instance.RemoveListener<SYSAZA.Menu.BeforeLoadLevelEvent>(OnBeforeLoadLevelEvent);
	}
	
	public void OnBeforeLoadLevelEvent(SYSAZA.Menu.BeforeLoadLevelEvent evt)
	{
		// Before a level loads, this restores the player setting that EnableFollow turns off.
		AC.KickStarter.player.lookAtTargetOnMove = true;
	}
	
	public void EnableFollow() {

		// Does nothing while this component is disabled.
		if(!this.enabled)
			return;
		
		Debug.Log("GuideDuck EnableFollow");
		AC.KickStarter.player.lookAtTargetOnMove = false;
		
		// Calling Start directly refreshes the cached transform, input and camera, so follow works
		// even if Unity has not yet run Start.
		Start(); //setup variables for first time
		
		duck = GameObject.FindGameObjectWithTag(duckTag).transform;
		
		if (duck != null) {
			duckBehave = duck.GetComponent<DuckBehaviour>();
		}
		
		
		if (cameraTransform == null) {
			cameraTransform = GameObject.FindGameObjectWithTag("FirstPersonCamera").transform;
		}
		
		
		if (AC.KickStarter.sysazaFPS != null) {
			AC.KickStarter.sysazaFPS.SetFreeAimLock(true);
			AC.KickStarter.sysazaFPS.FollowPlayerInstantOn();
		}
		
		// Centres the target angles, then copies them into the current angles, so following starts
		// centred without a smoothing sweep.
		RecenterTurn();
		
		camX = targetCamX;
		camY = targetCamY;
		
		camOffsetZ = targetCamOffsetZ;
		
		camTarget = GameObject.FindGameObjectWithTag(duckTag).transform.FindChild("CamTarget");
		
		// Registers this camera with the duck's behaviour; duckBehave must be set by this point.
		duckBehave.duckCamera = this;
		shouldFollow = true;
	}
	
	/// <summary>
	/// Blocks stick input and moves the duck's target to the other character. Because zoomed is
	/// true, Update keeps moving the camera even while canMoveCamera is false.
	/// </summary>
	public void ZoomOn() {
		Debug.Log("ZoomOn");
		
		RecenterTurn();
		canMoveCamera = false;
		
		duckBehave.duckTarget.position = duckBehave.jalmeraTransform.position;
		
		
		// Update eases back to this rotation whenever neither canMoveCamera nor zoomed is set.
		lastUnlockedCamRot = myTransform.rotation;
		
		
		zoomed = true;
	}
	
	public void ZoomOff() {
		Debug.Log("ZoomOff");
		
		duckBehave.ResetDuckTargetPos();
		zoomed = false;
	}
	
	public void DisableFollow() {
		Debug.Log("GuideDuck DisableFollow");
		
		if (AC.KickStarter.sysazaFPS != null) {
			AC.KickStarter.sysazaFPS.FollowPlayerInstantOff();
		}
		
		zoomed = false;
		shouldFollow = false;
	}
	
	
	/// <summary>
	/// Midpoints of the ranges; with the defaults, (10+40)/2 = 25 and (-12+20)/2 = 4.
	/// </summary>
	private void RecenterTurn() {
		Debug.Log("RecenterTurn()");
		targetCamX = Mathf.Lerp(targetCamMinX, targetCamMaxX, .5f);
		targetCamY = Mathf.Lerp(targetCamMinY, targetCamMaxY, .5f);
	}
	
	
	// Update is called once per frame
	void Update () {
		
		// Nothing runs until EnableFollow has set duck and shouldFollow.
		if (duck != null && shouldFollow) {
			
			
			// Swimming uses slower position smoothing (.3 vs .07) but faster rotation smoothing
			// (.09 vs .27).
			if (duckBehave.isSwimming) {
				camPosSmoothTime = camPosSmoothTimeSwimming;
				camRotSmoothTime = camRotSmoothTimeSwimming;
			} else {
				camPosSmoothTime = camPosSmoothTimeIdle;
				camRotSmoothTime = camRotSmoothTimeIdle;
			}
			
			if (canMoveCamera) {
				
				float cursorHorizontal = OuyaIntegration.GetAxis("CursorHorizontal");
				float cursorVertical = OuyaIntegration.GetAxis("CursorVertical");
				
				
				//make turning inputs ease off when player is no longer using right stick
				if (cursorHorizontal > .1f || cursorHorizontal < -.1f) {
					// A dead zone of .1 is tested on the raw axis, but the increment comes from
					// playerInput.freeAim.
					targetCamX += playerInput.freeAim.x * horizontalTurnFactor * customFreeAimFactor;
				} else {
					// With no horizontal input, yaw drifts toward the centre; at 60 fps, t is
					// about .012 per frame. Pitch has no such recentring and stays where it was
					// left.
					targetCamX = Mathf.SmoothStep(targetCamX, Mathf.Lerp(targetCamMinX, targetCamMaxX, .5f), .7f * Time.deltaTime);
					
				}
				
				if (cursorVertical > .1f || cursorVertical < -.1f) {
					targetCamY += -playerInput.freeAim.y * customFreeAimFactor;
				}			
			}
			
			
			// Clamping the targets keeps the later InverseLerp calls inside 0..1.
			targetCamX = ClampAngle(targetCamX, targetCamMinX, targetCamMaxX);
			targetCamY = ClampAngle(targetCamY, targetCamMinY, targetCamMaxY);
			
			// Padding defines a central band of 17..33 for camX; outside it, the duck is
			// auto-rotated.
			float padding = (7f);
			
			float targetCamRangeMaxX = targetCamMaxX - padding;
			float targetCamRangeMinX = targetCamMinX + padding;
			
			// SmoothDampAngle takes the shorter way around 360 and keeps its own velocity per
			// axis.
			camX = Mathf.SmoothDampAngle(camX, targetCamX, ref camXVel, camRotSmoothTime);
			camY = Mathf.SmoothDampAngle(camY, targetCamY, ref camYVel, camRotSmoothTime);
			
			//TOUCH UI
			bool canAutoRotate = !OuyaIntegration.GetInstance().isTouchUI || (OuyaIntegration.GetInstance().isTouchUI && TouchManager.TouchCount > 0);
			
			//ROTATE RIGHT
			if (canAutoRotate && camX < targetCamRangeMinX && !duckBehave.isSwimming && duckBehave.duckMode == DuckBehaviour.DuckMode.IDLE) {
				// More leftward input boosts power by three times the input; the Lerp then pulls
				// it 2% toward 7 each frame.
				currentRotatePower += -playerInput.freeAim.x * rotatePowerInputBoostFactor;
				currentRotatePower = Mathf.Lerp(currentRotatePower, rotatePowerMin, rotatePowerDecay);
				// The ramp is 1 at targetCamX 10 and 0 at 17. For example, 13.5 gives .5, and
				// squared that is .25, so the target speed is -power * .25.
				float inverseLerp = (1 - Mathf.InverseLerp(targetCamMinX, targetCamRangeMinX, targetCamX));
				// rotateSpeed moves 30% of the way to its target each frame.
				rotateSpeed = Mathf.Lerp(rotateSpeed, -currentRotatePower * inverseLerp * inverseLerp, rotateSpeedDamp);
				
				duck.Rotate(Vector3.up, Time.deltaTime * rotateSpeed);
				// The duck's look values are set once, when rotation starts. lookUpDown maps camY
				// from +1 at the lowest pitch to -1 at the highest; camY 4 gives 0.
				if (!hasRotatingStarted) {
					if (duckBehave != null) {
						duckBehave.lookUpDown = (1 - Mathf.InverseLerp(targetCamMinY, targetCamMaxY, camY)) * 2 - 1;
						duckBehave.lookLeftRight = -1 * inverseLerp;
					}
					
					hasRotatingStarted = true;
				}
				
				isRotating = true;
			//ROTATE LEFT
			} else if (canAutoRotate && camX > targetCamRangeMaxX && !duckBehave.isSwimming && duckBehave.duckMode == DuckBehaviour.DuckMode.IDLE) {
				// Mirror of the right turn: input moving right boosts power, and the ramp runs
				// from 0 at targetCamX 33 to 1 at 40.
				currentRotatePower += playerInput.freeAim.x * rotatePowerInputBoostFactor;
				currentRotatePower = Mathf.Lerp(currentRotatePower, rotatePowerMin, rotatePowerDecay);
				float inverseLerp = Mathf.InverseLerp(targetCamRangeMaxX, targetCamMaxX, targetCamX);
				rotateSpeed = Mathf.Lerp(rotateSpeed, currentRotatePower * inverseLerp * inverseLerp, rotateSpeedDamp);
				
				duck.Rotate(Vector3.up, Time.deltaTime * rotateSpeed);
				if (!hasRotatingStarted) {
					if (duckBehave != null) {
						duckBehave.lookUpDown = (1 - Mathf.InverseLerp(targetCamMinY, targetCamMaxY, camY)) * 2 - 1;
						duckBehave.lookLeftRight = 1 * inverseLerp;
					}
					
					hasRotatingStarted = true;
				}
				isRotating = true;
			} else if ((camX >= targetCamRangeMinX && camX <= targetCamRangeMaxX) || (OuyaIntegration.GetInstance().isTouchUI && TouchManager.TouchCount == 0) || duckBehave.isSwimming) {
				currentRotatePower = rotatePower;
				
				rotateSpeed = Mathf.Lerp(rotateSpeed, 0f, rotateSpeedDamp);
				if (Mathf.Abs(rotateSpeed) > .01f) {
					duck.Rotate(Vector3.up, Time.deltaTime * rotateSpeed);
				}
				
				// The sideways look is cleared once, when rotation ends.
				if (hasRotatingStarted) {
					if (duckBehave != null) {
						duckBehave.lookUpDown = (1 - Mathf.InverseLerp(targetCamMinY, targetCamMaxY, camY)) * 2 - 1;
						duckBehave.lookLeftRight = 0;
					}
					
					hasRotatingStarted = false;
				}
				isRotating = false;
			}
			
			
			currentCamOffset.x = Mathf.Lerp(camOffsetMinX, camOffsetMaxX, Mathf.InverseLerp(targetCamMinX, targetCamMaxX, camX));
			currentCamOffset.y = Mathf.Lerp(camOffsetMinY, camOffsetMaxY, 1 - Mathf.InverseLerp(targetCamMinY, targetCamMaxY, camY));
			// Only z is damped; x and y follow the already smoothed angles directly.
			camOffsetZ = Mathf.SmoothDamp(camOffsetZ, targetCamOffsetZ, ref camOffsetZVel, camPosSmoothTime);
			currentCamOffset.z = camOffsetZ;
			
			// The orbit yaw is relative to CamTarget's own yaw, so the camera turns along with the
			// duck.
			Quaternion targetRot = Quaternion.Euler(camY, camTarget.eulerAngles.y + camX, 0);
			targetPos = camTarget.position + targetRot * currentCamOffset;
			
			if (!shouldFollow && targetTransformPos != null) {
				targetTransformPos.position = targetPos;
				targetTransformPos.rotation = targetRot;
			}
			
			// The Lerp with deltaTime * 3 gives a frame-rate dependent ease. When locked and not
			// zoomed, position is not moved here.
			if (canMoveCamera || zoomed) {
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, targetRot, Time.deltaTime * 3);
				myTransform.position = Vector3.SmoothDamp(myTransform.position, targetPos, ref posVel, camPosSmoothTime);
			} else {
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation, lastUnlockedCamRot, Time.deltaTime * 3);
			}
		}
	}
	
	/// <summary>
	/// Wraps only once by 360, so 370 becomes 10 before clamping; values within ±360 go straight to
	/// Mathf.Clamp.
	/// </summary>
	float ClampAngle(float angle, float min, float max)
	{
		// clamp it to +/- 360 degrees
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);    
	}
	
	public void LockCamera() {
		Debug.Log("LockCamera()");
		// Saves the current rotation so Update can hold it while locked.
		lastUnlockedCamRot = myTransform.rotation;
		canMoveCamera = false;
	}
	
	public void UnlockCamera() {
		if (!isUnlocking) {
			Debug.Log("UnlockCamera()");
			StartCoroutine(CoUnlockCamera());
		}
	}
	
	/// <summary>
	/// Moves toward targetPos with its own velocity and a .55 smooth time. After .5 s it hands
	/// control back so Update also drives position, and at the end it calls duckBehave.IdleMode.
	/// </summary>
	IEnumerator CoUnlockCamera()
	{
		isUnlocking = true;
		float t = 0;
		while (t < .55f) {
			t += Time.deltaTime;
			myTransform.position = Vector3.SmoothDamp(myTransform.position, targetPos, ref unlockVel, .55f);
			
			if (t > .5f && !canMoveCamera) {
				canMoveCamera = true;
			}
			
			yield return null;
		}
		
		duckBehave.IdleMode();
		isUnlocking = false;
		
	}
}
