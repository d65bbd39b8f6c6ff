/*
 * Keeps a first-person camera rig on the Adventure Creator player: every frame it snaps or
 * smooth-damps to the player, letterboxes the main camera, and drives two MouseLook components,
 * one for yaw on this object and one for pitch on the camera, before passing their angles to
 * FirstPersonCamera. While the player walks, it picks a look target from the hovered hotspot's
 * HotspotLock point or a centre-screen raycast, and turns the view toward it unless the user has
 * looked around. Update calls GetReferences and ParentFPCam first, because the player, fpCam and
 * MouseLook fields can be cleared and found again. OnBackOn swaps the yaw MouseLook for one on a
 * temporary roller object until OnBackOff restores it. Height changes tween HeadBob's midpoint
 * with HOTween, and level loads and destruction hand the camera back to the player.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using SYSAZA.Menu;
using AC;

/// <summary>
/// First person controller
/// 
/// Contains everything needed for single player character's camera
/// also overrides every needed thing of character's inputs
/// </summary>
public class TDCFPS : MonoBehaviour {
	public bool isDebugDraw = true;

	void Awake ()
	{
		// The listener is removed again in OnDestroy, so a destroyed rig does not receive
		// level-load events.
		Events.instance.AddListener<BeforeLoadLevelEvent>( OnBeforeLoadLevelEvent );
		AC.KickStarter.playerInput.cursorIsLocked = true;
		Screen.lockCursor = true;
	}

	private Transform myTransform;
	private AC.Player player;
	private SYSAZAMoveable playerMove;
	public FirstPersonCamera fpCam;
	private MouseLook oldMouseLookX;
	private MouseLook tempMouseLookX;
	public MouseLook mouseLookX;
	public MouseLook mouseLookY;
	
	public float sensitivityX = 5.0f;
	public float sensitivityY = 5.0f;
	private float sensitivityTouchX = 2.0f;
	private float sensitivityTouchY = 2.0f;
	public float _lookSensitivity = 1.0f;

	public float walkSpeedScale = 2.5f;
	public float runSpeedScale = 4.0f;
	public bool overridePlayerSpeed = false;
	/// <summary>
	/// Start overwrites this with the screen's width/height ratio at startup, so the letterbox in
	/// Update holds that ratio if the window later becomes narrower.
	/// </summary>
	public float wantedAspectRatio = 0.0f;

	// Z axis rotation
	public float minZ;
	public float maxZ;
	public bool isZAllowed = false;
	public bool isZClampedToYRotation = false;
	private GameObject rollerGameObject;
	public bool isOnBack = false;
	public bool isOnBackLookEnabled = false;
	public bool isRolling = false;
	public float rotationZ;
	private float targetRoll;
	/// <summary>
	/// Set on the first frame the player moves and cleared when the player goes idle, so a look
	/// target is chosen only once per walk.
	/// </summary>
	private bool wasMoving = false;
	public bool shouldFollowPlayer = false;
	public bool shouldFollowPlayerInstant = false;
	public bool shouldSmoothFollowPlayer = false;

	public bool allowRun = true;

	public bool followLook = true;

	// The the point of interest needs to be this far, away for the camera to tilt to it
	public float minimumPointOfInterestDistance = 3f;

	public float minDefaultY = -85f;
	public float maxDefaultY = 85f;

    public AC.CharState charState;
    public Vector3 lookAtPoint;

	public bool hasHitScenePoint = false;
	
	private float distanceToTarget;

	private float camPosSmoothTime = 0.2f;
    /// <summary>
    /// SmoothDamp carries velocity between frames in this value; it must persist across Update
    /// calls or the smoothing restarts every frame.
    /// </summary>
    private Vector3 posVel; // used by smoothdamp

	public bool hasLookChanged = false;
	public bool prevHasLookChanged = false;

	public float distanceToMarker;
	public AC.Marker marker1;
	public AC.Marker marker2;
	
	private Hotspot targetHotspot;
	private float restoreCameraHeight;
	
	public float defaultRestoreCameraHeight = 0.625f;
	public float forwardOffset = 0.07f;

	public void OnDrawGizmos()
	{
		if( isDebugDraw ) {
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(lookAtPoint, 0.5f);
		}
	}

	public void ResetForwardOffset() {
		Vector3 pos = fpCam.transform.localPosition;
		pos.z = forwardOffset;
		fpCam.transform.localPosition = pos;
	}
	
	public void Start()
	{	
		myTransform = transform;
		// References must exist before UnClamp and SetFreeAimLock, which both use mouseLookX and
		// mouseLookY.
		GetReferences();
        UnClamp();

		ConstrainPlayerSpeed ();

		SetFreeAimLock( KickStarter.playerInput.freeAimLock );

		wantedAspectRatio = (float)Screen.width / (float)Screen.height;
		
		settingsManager = AdvGame.GetReferences().settingsManager;
		LoadLookSensitivity();
		CalculateFormFactorAdjustment();
		AddGameResumeListener();
	}

	private void ConstrainPlayerSpeed() {
		if( overridePlayerSpeed ) {
			// The player's own speed scales are kept so OnDestroy can put them back.
			defaultWalkSpeedScale = KickStarter.player.walkSpeedScale;
			defaultRunSpeedScale = KickStarter.player.runSpeedScale;
			KickStarter.player.walkSpeedScale = walkSpeedScale;
			// With allowRun off, running uses the walk scale, so the run input has no effect on
			// speed.
			KickStarter.player.runSpeedScale = allowRun ? runSpeedScale : walkSpeedScale;
		}
	}

	private void LoadLookSensitivity()
	{
		// Falls back to the current value when the key has never been saved; OnGameResumeEvent
		// reloads it so a change made in a menu takes effect after resuming.
		_lookSensitivity = PlayerPrefs.GetFloat( "Look Sensitivity", _lookSensitivity );
	}

	/// <summary>
	/// Scales touch look by physical screen width, so a swipe of the same width turns about the
	/// same amount on small and large screens.
	/// </summary>
	private float formFactorAdjustment;

	private void CalculateFormFactorAdjustment()
	{
		// With no reported DPI, the width itself is used, so widthInInches is 1 and the adjustment
		// is 0.6. Example: 1920 px at 320 dpi gives 6 in and 3.6.
		var deviceDpi = Screen.dpi > 0 ? Screen.dpi : Screen.width;
		var widthInInches = Screen.width / deviceDpi;
		formFactorAdjustment = widthInInches * 0.6f;
	}

	private void AddGameResumeListener()
	{
		Events.instance.AddListener<ResumeEvent>( OnGameResumeEvent );
	}
	
	void OnGameResumeEvent( ResumeEvent e )
	{
		LoadLookSensitivity();
	}

	/// <summary>
	/// Accumulated yaw from user look input, added on top of the player's heading by
	/// SetCameraRotationXAdditive.
	/// </summary>
	private float turnOffset = 0;
	
	private void Update()
	{
		// Runs every frame because the player may be replaced; a null player clears the cached
		// camera and MouseLook references so they are found again.
		GetReferences();
		// Reattaches the camera to this rig if something such as ReleaseCameraForLevelChange moved
		// it elsewhere.
		ParentFPCam();
		
		charState = player.charState;
		
		if (shouldSmoothFollowPlayer) {
	        myTransform.position = Vector3.SmoothDamp(myTransform.position, player.transform.position, ref posVel, camPosSmoothTime);
		} else{
	        myTransform.position = player.transform.position;
		}
		
		// Fix aspect ratios
        float currentAspectRatio = (float)Screen.width / (float)Screen.height;
        
		// Adv Aspect Ratio
		KickStarter.mainCamera.borderWidth = Mathf.Max(0.0f, (1-(currentAspectRatio/wantedAspectRatio)));
		// Half of the unused height goes to each bar. Example: wanted 16:9 (1.778) on a 4:3 screen
		// (1.333) gives 1 - 0.75 = 0.25, then 0.125, so the viewport spans y 0.125 to 0.875. Equal
		// ratios give no border.
		KickStarter.mainCamera.borderWidth /= 2;
		
		KickStarter.mainCamera.GetComponent<Camera>().rect = new Rect( 0.0f, KickStarter.mainCamera.borderWidth, 1.0f, (1.0f - (2.0f*KickStarter.mainCamera.borderWidth)) );
		
		KickStarter.mainCamera.borderOrientation = MenuOrientation.Horizontal;
		
		// ----End of fixing aspect ratios

		if( shouldFollowPlayer ) {
			// Turns with the player while keeping any yaw the user has added, by way of
			// turnOffset.
			SetCameraRotationXAdditive( player.transform.rotation );
		}
		if( shouldFollowPlayerInstant) {
			Quaternion quat = AC.KickStarter.player.transform.rotation;
			SetCameraRotationX( quat );
			SetCameraRotationY( quat );
		}
		
		if( player.charState != CharState.Idle && followLook ) {
			if( !wasMoving ) {
				// Centre of the screen, so the target is whatever the player is looking at when
				// they start to move.
				Ray ray = fpCam.GetComponent<Camera>().ViewportPointToRay(new Vector3(0.5f, 0.5f, 1.0f));
				
				// fakesafe: sometimes hotspot has no lockcomponent yet
				_hotspotLock = null;
				if( AC.KickStarter.playerInteraction.hotspot != null ) {
					_hotspotLock = AC.KickStarter.playerInteraction.hotspot.GetComponent<HotspotLock>();
				}
				
				if( _hotspotLock != null && _hotspotLock.lookAtWhileWalking != null ) {
					// A hotspot that names a look-at point takes priority over the raycast.
					lookAtPoint = _hotspotLock.lookAtWhileWalking.position;
					hasHitScenePoint = true;
				} else {
					// default camera
					RaycastHit hit;
					// Looks 30 units ahead, hitting only the Default and Water layers.
					if (Physics.Raycast(ray, out hit, 30f, (1 << LayerMask.NameToLayer("Default") | (1 << LayerMask.NameToLayer("Water"))) )) {
						lookAtPoint = hit.point;
						hasHitScenePoint = true;
					} else {
						hasHitScenePoint = false;
					}
				}
				
				wasMoving = true;
			}
			
			// Any user look input this frame replaces the target with whatever is now under the
			// screen centre, so walking does not pull the view away from where the user turned.
			hasLookChanged = mouseLookX.hasLookChanged || mouseLookY.hasLookChanged;

			if( hasLookChanged ) {
				
				Ray ray = fpCam.GetComponent<Camera>().ViewportPointToRay(new Vector3(0.5f, 0.5f, 1.0f));
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 30f, (1 << LayerMask.NameToLayer("Default") | (1 << LayerMask.NameToLayer("Water"))) )) {
					lookAtPoint = hit.point;
					hasHitScenePoint = true;
				} else {
					hasHitScenePoint = false;
				}
				
				distanceToTarget = Vector3.Distance(lookAtPoint, fpCam.transform.position);
			}
			else if( !hasLookChanged && hasHitScenePoint && !KickStarter.playerInput.freeAimLock ) {
				distanceToTarget = Vector3.Distance(lookAtPoint, fpCam.transform.position);
				// Check if it's even in front of the camera
				Vector3 pointViewportPos = fpCam.GetComponent<Camera>().WorldToViewportPoint( lookAtPoint );
				// Only turns toward points in front of the camera (positive viewport depth) and
				// farther than the minimum distance; nearby points would make the view swing
				// sharply as the player passes them.
				if( pointViewportPos.z > 0 && distanceToTarget > minimumPointOfInterestDistance ) {
					Vector3 toPointOfInterest = lookAtPoint - fpCam.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0.0f));
					
					SetCameraRotationX( Quaternion.LookRotation( toPointOfInterest, Vector3.up) );
					SetCameraRotationY( Quaternion.LookRotation( toPointOfInterest, Vector3.up) );
				}
			}

		} else if( player.charState == CharState.Idle ) {
			wasMoving = false;
		}
		
		
		//------- IS ON BACK STUFF! ------
		
		if( isRolling ) {
			// Maps Euler angles above 180 to negatives so the lerp takes the short way: 350
			// becomes -10.
			float sourceRotZ = rotationZ > 180 ? -(360-rotationZ) : rotationZ;
			rotationZ = Mathf.Lerp(sourceRotZ, targetRoll, Time.deltaTime * player.turnSpeed);
			
			// Rolling ends within 2 degrees of the target; rotationZ is not snapped to the exact
			// target.
			if( Mathf.Abs(targetRoll-sourceRotZ) < 2.0f ) {
				isRolling = false;
			}
		}

		// Forced Z rotation
		if(isZAllowed) {
			if( isZClampedToYRotation ) {
				// The yaw chooses the roll. Example: yaw limits 0 to 60, yaw 15, minZ -10, maxZ 10
				// gives t = 0.25 and a target roll of -5, which rotationZ approaches by a
				// 10-per-second fraction of the gap.
				float YRotation = Mathf.DeltaAngle( 0.0f, mouseLookX.GetRotationX().eulerAngles.y );
				YRotation = Mathf.Clamp( YRotation, mouseLookX.minimumX, mouseLookX.maximumX );
				float AmountOfYRotation = Mathf.Clamp01( Mathf.InverseLerp( mouseLookX.minimumX, mouseLookX.maximumX, YRotation) );
				rotationZ += (Mathf.Lerp( minZ, maxZ, AmountOfYRotation ) - rotationZ) * Time.deltaTime * 10.0f;
			}
			// Min and Max let the limits be given in either order.
			rotationZ = Mathf.Clamp(rotationZ, Mathf.Min(minZ, maxZ), Mathf.Max(minZ, maxZ));
		}
		
		// Lying down, yaw turns the roller object instead of this rig, and LateUpdate applies
		// pitch directly to the camera.
		if(isOnBack) {
			if( isOnBackLookEnabled ) {
					mouseLookX._Update();
					mouseLookY._Update();

					rollerGameObject.transform.rotation = mouseLookX.GetRotationX();
				}
		}else{
			mouseLookX._Update ();
			mouseLookY._Update ();
			
			myTransform.rotation = mouseLookX.GetRotationX();
			
			Quaternion rotationY = mouseLookY.GetRotationY();
			
			// FirstPersonCamera receives pitch as an angle, taken from the x Euler of the Y
			// MouseLook's rotation.
			fpCam.SetRotationY(rotationY.eulerAngles.x);
			fpCam.SetRotationZ(rotationZ);
		
			fpCam._LateUpdate();
		}

		UpdateLookSensitivity();
		prevHasLookChanged = hasLookChanged;
	}
	
	void LateUpdate()
	{
		// Applied after all Update calls so nothing overwrites the lying-down pitch later in the
		// frame.
		if( isOnBack && isOnBackLookEnabled ) {
			fpCam.transform.rotation = mouseLookY.GetRotationY();
		}
		if(!isOnBack) {
			fpCam._LateUpdate();
		}
	}

	private void UpdateLookSensitivity()
	{
		// Touch sensitivity also scales by screen width; mouse sensitivity uses only the stored
		// multiplier. Example: touch 2, multiplier 1 and adjustment 3.6 give 7.2.
		if( IsUsingTouchLook() ) {
			SetTouchLookSensitivity();
		}
		else {
			SetLookSensitivity();
		}
	}
	
	private bool IsUsingTouchLook()
	{
		return OuyaIntegration.GetInstance().isTouchUI;
	}

	private void SetTouchLookSensitivity()
	{
		mouseLookX.sensitivityX = sensitivityTouchX * _lookSensitivity * formFactorAdjustment;
		mouseLookY.sensitivityY = sensitivityTouchY * _lookSensitivity * formFactorAdjustment;
	}

	private void SetLookSensitivity()
	{
		mouseLookX.sensitivityX = sensitivityX * _lookSensitivity;
		mouseLookY.sensitivityY = sensitivityY * _lookSensitivity;
	}
    
    void GetReferences()
    {
        if (player == null) {
        	player = KickStarter.player;
        	
			fpCam = null;
			mouseLookX = null;
	    	mouseLookY = null;
			
	    	if (player.GetComponent<SYSAZAMoveable>()) playerMove = player.GetComponent<SYSAZAMoveable>();
        }
        
        // The camera is found by the FirstPersonCamera tag; the rig needs exactly that object to
        // carry a FirstPersonCamera and a MouseLook.
        if (fpCam == null) fpCam = GameObject.FindGameObjectWithTag("FirstPersonCamera").GetComponent<FirstPersonCamera>();

        // Runs on every call, so RestoreCameraHeight always tweens back to
        // defaultRestoreCameraHeight.
        restoreCameraHeight = defaultRestoreCameraHeight;

        if (mouseLookX == null) {
        	mouseLookX = GetComponent<MouseLook>();

        	mouseLookX.sensitivityX = sensitivityX;
        	mouseLookX.whatIsUp = Vector3.up;
        	mouseLookX.ResetRotation();
        }

        if (mouseLookY == null) {
        	mouseLookY = fpCam.GetComponent<MouseLook>();

        	mouseLookY.sensitivityY = sensitivityY;
        	mouseLookY.whatIsRight = Vector3.right;
        	mouseLookY.ResetRotation();
        }
    }
    
    /// <summary>
    /// Checks and if we should set the camera rotation to the new one
    /// </summary>
    /// <param name="newRotation"></param>
    public void SetCameraRotationX(Quaternion newRotation) {
    	SetCameraRotationX (newRotation, false);
    }
    
    public void SetCameraRotationX(Quaternion newRotation, bool resetAverage) {
        // DeltaAngle gives the signed shortest offset from the MouseLook's starting yaw, from -180
        // to 180. Example: original 350, new 10 gives 20, not -340.
        mouseLookX.rotationX = Mathf.DeltaAngle(mouseLookX.originalRotation.eulerAngles.y, newRotation.eulerAngles.y);
        // Resetting the average drops MouseLook's history so the new angle is not blended with
        // earlier input.
        if (resetAverage) mouseLookX.ResetAverage();
    }
    
    public void SetCameraRotationXAdditive(Quaternion newRotation) {
    	SetCameraRotationXAdditive( newRotation, false );
    }
    
    // Super hacktactular for non- point of interest stuffs
    public void SetCameraRotationXAdditive(Quaternion newRotation, bool resetAverage) {
		// Adds this frame's look movement before setting the angle, so the user's turning stacks
		// on top of newRotation rather than being replaced by it.
		turnOffset += mouseLookX.GetLookMovementX();
        mouseLookX.rotationX = Mathf.DeltaAngle(mouseLookX.originalRotation.eulerAngles.y, newRotation.eulerAngles.y + turnOffset);
		Debug.Log("MouseRot: " + mouseLookX.rotationX + " New Rotation Y: " + newRotation.eulerAngles.y + " Movement: " + mouseLookX.GetLookMovementX());
        if (resetAverage) mouseLookX.ResetAverage();
    }
    
    public void SetCameraRotationY(Quaternion newRotation) {
    	SetCameraRotationY (newRotation, false);
    }
    
    public void SetCameraRotationY(Quaternion newRotation, bool resetAverage) {
        // Pitch uses the x Euler angle, measured from the Y MouseLook's original rotation.
        mouseLookY.rotationY = Mathf.DeltaAngle(mouseLookY.originalRotation.eulerAngles.x, newRotation.eulerAngles.x);
        if (resetAverage) mouseLookY.ResetAverage();
    }
    
    public void SetCameraRotationZ(Quaternion newRotation) {
        isRolling = true;
        targetRoll = newRotation.eulerAngles.z;
        // Normalised to -180..180 to match the range rotationZ is lerped in; Update then eases
        // toward it.
        if( targetRoll > 180 ) {
			targetRoll = -(360-targetRoll);
        }

    }
    
    void ParentFPCam() {
    	// Not done while lying down, because the camera is then parented to the roller object on
    	// purpose.
    	if (fpCam.transform.parent != myTransform && !isOnBack) {
    		myTransform.position = player.transform.position;
    		SetHorizRotFromPlayer();
    		// Keeps the camera object when a scene changes, since it belongs to the persistent
    		// player rig.
    		DontDestroyOnLoad(fpCam);
    		fpCam.transform.parent = myTransform;
    	}
    	
    }

	private void OnBeforeLoadLevelEvent( BeforeLoadLevelEvent e )
	{
		ReleaseCameraForLevelChange();
	}

	// ------------------------------------- Scene Control
	public void ReleaseCameraForLevelChange()
	{
		Debug.Log("ReleaseCameraForLevelChange");
		controlCamera = false;
		myTransform.position = AC.KickStarter.player.transform.position;
		fpCam.transform.rotation = myTransform.rotation;
		SetHorizRotFromPlayer();
		// The camera is parented to the player so it moves with them through the level change;
		// ParentFPCam takes it back on the next Update.
		fpCam.transform.parent = AC.KickStarter.player.transform;
				
		AC.KickStarter.playerInput.SetFreeAimLock( false );
		
		if (AC.KickStarter.player.GetComponent<SYSAZAMoveable>()) AC.KickStarter.player.GetComponent<SYSAZAMoveable>().Kill();
		if (AC.KickStarter.player.GetComponent<AC.Moveable>()) AC.KickStarter.player.GetComponent<AC.Moveable>().StopMoving();
		
		AC.KickStarter.player.Halt();
		// The player's movement is stopped and its body set kinematic so it does not drift or fall
		// during the load.
		AC.KickStarter.player.GetComponent<Rigidbody>().isKinematic = true;
	}

    public void SetFreeAimLock(bool shouldLock) {
    	if(shouldLock==true) {
			mouseLookX.isEnabled = false;
			mouseLookY.isEnabled = false;
		}else{
			mouseLookX.isEnabled = true;
			mouseLookY.isEnabled = true;
		}
    }
    /// <summary>
    /// Integer form for callers that can only pass ints: 0 unlocks, 1 locks, anything else only
    /// logs an error.
    /// </summary>
    public void SetFreeAimLock(int shouldLock) {
    	if(shouldLock==0) {
			SetFreeAimLock( false );
		}else if(shouldLock==1) {
			SetFreeAimLock( true );
		}
		else {
			Debug.LogError("Sent wrong int to SetFreeAimLock in TDCFPS");
		}
    }

	public void FollowPlayerOn()
	{
		Debug.Log("FollowPlayerOn");
		shouldFollowPlayer = true;
		// This turns off the MouseLook component itself, unlike SetFreeAimLock, which sets the
		// MouseLook's isEnabled field.
		mouseLookX.enabled = false;
	}

	public void FollowPlayerOff()
	{
		Debug.Log("FollowPlayerOff");
		shouldFollowPlayer = false;
		mouseLookX.enabled = true;
	}

	public void FollowPlayerInstantOn()
	{
		Debug.Log("FollowPlayerInstantOn");
		shouldFollowPlayerInstant = true;
	}

	public void FollowPlayerInstantOff()
	{
		Debug.Log("FollowPlayerInstantOff");
		shouldFollowPlayerInstant = false;
	}

	public void OnBackPause()
	{
		// Pausing parents the camera to this rig and turns look off; OnBackResume parents it to
		// the roller again. Both need OnBackOn to have created the roller.
		fpCam.transform.parent = transform;
		isOnBackLookEnabled = false;
		mouseLookX.isOnBackLookEnabled = false;
		mouseLookY.isOnBackLookEnabled = false;
	}

	public void OnBackResume()
	{
		fpCam.transform.parent = rollerGameObject.transform;
		isOnBackLookEnabled = true;
		mouseLookX.isOnBackLookEnabled = true;
		mouseLookY.isOnBackLookEnabled = true;
	}

	public void OnBackOn()
	{
		// The roller starts at the camera's pose, so entering the lying-down mode does not visibly
		// move the view.
		rollerGameObject = new GameObject();
		rollerGameObject.name = "OnBack";
		rollerGameObject.transform.position = fpCam.transform.position;
		rollerGameObject.transform.rotation = fpCam.transform.rotation;
		MouseLook tempRollerLook = rollerGameObject.AddComponent<MouseLook>();
		tempRollerLook.axes = MouseLook.RotationAxes.MouseX;
		// Yaw turns about the roller's own up axis, which lying down is not world up.
		tempRollerLook.whatIsUp = rollerGameObject.transform.up;
		tempRollerLook.isOnBackLookEnabled = true;
		tempRollerLook.rollerGameObject = rollerGameObject;
		
		// The standing yaw MouseLook is kept so OnBackOff can swap it back.
		oldMouseLookX = mouseLookX;
		tempMouseLookX = tempRollerLook;
		mouseLookX = tempMouseLookX;
		
		// The horizon is not used while lying down.
		mouseLookY.useHorizon = false;
		mouseLookY.isOnBackLookEnabled = true;
		mouseLookY.rollerGameObject = rollerGameObject;
		
		mouseLookX.ResetRotation ();
		mouseLookY.ResetRotation ();
		
		fpCam.transform.parent = rollerGameObject.transform;
		
		isOnBack = true;
		isOnBackLookEnabled = true;
	}

	public void OnBackOff()
	{
		isOnBack = false;
    	isOnBackLookEnabled = false;
		
		fpCam.transform.parent = transform;
		// The standing MouseLook is restored only if OnBackOn saved it; the roller object is left
		// in place here and destroyed by UnClamp.
		if( oldMouseLookX != null ) {
			mouseLookX = oldMouseLookX;
			mouseLookX.whatIsUp = Vector3.up;
			mouseLookX.isOnBackLookEnabled = false;
			mouseLookX.rollerGameObject = null;
		}
		oldMouseLookX = null;
		
		mouseLookY.useHorizon = true;
		mouseLookY.whatIsRight = Vector3.right;
		mouseLookY.isOnBackLookEnabled = false;
		mouseLookY.rollerGameObject = null;
		
		mouseLookX.ResetRotation ();
		mouseLookY.ResetRotation ();
	}
	
    /// <summary>
    /// Sets the camera rotation based on the direction the player is facing
    /// </summary>
    public void SetHorizRotFromPlayer() {
    	myTransform.rotation = player.transform.rotation;
    	
    	// or our rotation will be off
    	mouseLookX.ResetRotation();
    	mouseLookY.ResetRotation();
    }
    
    /// <summary>
    /// Set ZRotation
    /// </summary>
    /// <param name="euler"></param>
    public void SetRollEuler(Vector3 euler, bool isInstant) {
    	// Instant mode sets the roll at once and stops any roll in progress; otherwise Update
    	// eases toward the normalised target.
    	if( isInstant ) {
			isRolling = false;
			float newEulz = euler.z;
			if( newEulz > 180 ) {
				rotationZ = -(360.0f-newEulz);
			} else {
				rotationZ = newEulz;
			}
    	}
    	else {
	    	isRolling = true;
	    	targetRoll = euler.z;
    		Debug.Log("Target Roll: " + targetRoll + " transform: " + myTransform.position);
	    	if( targetRoll > 180 ) {
				targetRoll = -(360-targetRoll);
	    	}
    	}
    }

    /// <summary>
    /// Clamp Yaw [-X, X]
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    public void ClampX(float min, float max) {
        // Resetting makes the new limits apply from the current heading.
        mouseLookX.SetClamp(min, max);
        mouseLookX.ResetRotation();
    }
    
    /// <summary>
    /// Clamp Pitch [-X, X]
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    public void ClampY(float min, float max) {
        mouseLookY.SetClamp(min, max);
        mouseLookY.ResetRotation();
    }
    
    /// <summary>
    /// Clamp Roll [-X, X]
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    public void ClampZ(float min, float max) {
    	// Roll limits only take effect while isZAllowed is set, and are enforced each Update.
    	isZAllowed = true;
    	minZ = min;
    	maxZ = max;
    }
    
    /// <summary>
    /// ClampZ positions to y position of mousely
    /// </summary>
    public void ClampZToYRotation(float miny, float maxy, float minz, float maxz) {
    	ClampZ(minz, maxz);
    	// The y limits here are the yaw limits, which Update maps onto the roll range.
    	ClampX(miny, maxy);
    	isZClampedToYRotation = true;
    }
    
    public void UnClamp() {
        mouseLookX.UnClamp();
        // Pitch returns to the default -85..85 degrees rather than being left unlimited.
        mouseLookY.SetClamp(minDefaultY, maxDefaultY);
		minZ = maxZ = 0.0f;
		isZAllowed = false;
		isZClampedToYRotation = false;
		
		// reparent the character parent (at least if they made it with OnBackOn) so their camera can move again
		if( rollerGameObject != null ) {
			// Detaches this rig from any parent, then removes the roller created by OnBackOn.
			myTransform.parent = null;
			Destroy(rollerGameObject);
			rollerGameObject = null;
		}
    }
    
    public void SetCameraHeight(float h) {
    	HeadBob hb = fpCam.GetComponent<HeadBob>();
    	if( hb != null ) {
			// The HeadBob enabled state is saved before it is forced on, and RestoreHeadBob puts
			// it back when the tween completes.
			if( hb.bobbingAmount != 0.0f ) {
				SaveHeadBob();
				oldBobbingAmount = hb.bobbingAmount;
			}
			hb.enabled = true;
			// Bobbing is set to zero so the height tween moves smoothly; RestoreCameraHeight
			// brings back the saved amount.
			hb.bobbingAmount = 0.0f;
			
			// Tweens HeadBob's midpoint to h over one second with sine easing.
			TweenParms parms = new TweenParms().NewProp("midpoint", h, false).Ease(EaseType.EaseInOutSine).OnComplete(RestoreHeadBob);
			HOTween.To(hb, 1f, parms);
		}
		else {
			Debug.LogWarning("HeadBob is null, can't set height to "+h );
		}
    }
    
    public void HeadBobTurnOn() {
    	HeadBob hb = fpCam.GetComponent<HeadBob>();
    	if( hb != null ) {
			hb.enabled = true;
			Debug.Log("Head Bob Turn On");
		}
    }
    
    public void ZeroCameraHeight() {		
    	HeadBob hb = fpCam.GetComponent<HeadBob>();
    	if( hb != null ) {
			SaveHeadBob();
			hb.enabled = true;
			oldBobbingAmount = hb.bobbingAmount;
			hb.bobbingAmount = 0.0f;
			Debug.Log ( "Zero Camera Height" );
			TweenParms parms = new TweenParms().NewProp("midpoint", 0f, false).Ease(EaseType.EaseInOutSine).OnComplete(RestoreHeadBob);
			HOTween.To(hb, 1f, parms);
		}
		else {
			Debug.LogWarning("HeadBob is null, can't zero height");
		}
    }

	/// <summary>
	/// Same as ZeroCameraHeight, but the tween takes the given number of seconds.
	/// </summary>
	public void ZeroCameraHeightLong(Int32 duration)
	{
		HeadBob hb = fpCam.GetComponent<HeadBob>();
		if( hb != null ) {
			SaveHeadBob();
			hb.enabled = true;
			oldBobbingAmount = hb.bobbingAmount;
			hb.bobbingAmount = 0.0f;
			Debug.Log ( "Zero Camera Height: " + duration );
			TweenParms parms = new TweenParms().NewProp("midpoint", 0f, false).Ease(EaseType.EaseInOutSine).OnComplete(RestoreHeadBob);
			HOTween.To(hb, duration, parms);
		}
		else {
			Debug.LogWarning("HeadBob is null, can't zero height");
		}
	}
    
	public void ZeroCameraHeightNoHeadBob()
	{
		Vector3 pos = fpCam.transform.localPosition;
		pos.y = 0;
		// Moves the camera's local position directly, bypassing HeadBob; only y changes, to 0,
		// over one second.
		HOTween.To( fpCam.transform, 1.0f, "localPosition", pos, false, EaseType.EaseInOutSine, 0f );
	}

	public void ZeroCameraHeightNoHeadBobLong( Int32 duration )
	{
		Vector3 pos = fpCam.transform.localPosition;
		pos.y = 0;
		HOTween.To( fpCam.transform, duration, "localPosition", pos, false, EaseType.EaseInOutSine, 0f );
	}
    
    public void RestoreCameraHeight() {
    	HeadBob hb = fpCam.GetComponent<HeadBob>();
    	if( hb != null ) {
			SaveHeadBob();
			hb.enabled = true;
			// Brings back the bobbing amount saved by the last call that zeroed it.
			hb.bobbingAmount = oldBobbingAmount;
			Debug.Log ( "REstoreCameraHeight" );
			TweenParms parms = new TweenParms().NewProp("midpoint", restoreCameraHeight, false).Ease(EaseType.EaseInOutSine).OnComplete(RestoreHeadBob);
			HOTween.To(hb, 1f, parms);
    	}
    	else {
			Debug.LogWarning("HeadBob is null, can't restore height to "+restoreCameraHeight );
    	}
    }

    float oldBobbingAmount;

    private bool headBobState;
    /// <summary>
    /// Must run before a height tween starts; it needs the HeadBob found on the camera.
    /// </summary>
    private void SaveHeadBob() {
		headBobState = fpCam.GetComponent<HeadBob>().enabled;
    }

    private void RestoreHeadBob() {
        fpCam.GetComponent<HeadBob>().enabled = headBobState;
    }

	public float GetTouchXSensitivity()
	{
		return sensitivityTouchX;
	}

	public void SetTouchSensitivity( float s )
	{		
		sensitivityTouchX = s;
		// One value sets both touch axes; the change takes effect in the next Update through
		// SetTouchLookSensitivity.
		sensitivityTouchY = s;
	}

	void OnDestroy()
	{
		Events.instance.RemoveListener<BeforeLoadLevelEvent>( OnBeforeLoadLevelEvent );
		if( KickStarter.player != null ) {
			// Restores the player's own speed scales saved by ConstrainPlayerSpeed.
			if( overridePlayerSpeed ) {
				KickStarter.player.walkSpeedScale = defaultWalkSpeedScale;
				KickStarter.player.runSpeedScale = defaultRunSpeedScale;
			}
			// Hands the camera back to the player at zero local offset and rotation, with physics
			// made inert.
			fpCam.transform.parent = AC.KickStarter.player.transform;
			fpCam.transform.localPosition = Vector3.zero;
			fpCam.transform.localRotation = Quaternion.identity;		
			AC.KickStarter.player.GetComponent<Rigidbody>().isKinematic = true;
			AC.KickStarter.player.GetComponent<Rigidbody>().useGravity = false;
		}
		Events.instance.RemoveListener<ResumeEvent>( OnGameResumeEvent );
	}
	
	private AC.SettingsManager settingsManager;
	private float defaultWalkSpeedScale;
	private float defaultRunSpeedScale;
	
	private HotspotLock _hotspotLock;
	private bool controlCamera = true;
}
