/*
 * Grows and tilts this object from its starting scale toward maxScale over growTimeInSeconds,
 * while it moves the player along a Bezier path, turns the first-person camera toward a look
 * target, moves the sky and mixes sounds by the current scale. Grow, called directly or through
 * doGrow, stores the starting transforms and sets growing, and Update then advances growTime on
 * each unpaused frame. After growTime passes 1, the player drifts back and forth on a second path,
 * the MoonGame character is worked into view and the game starts. Reset stops the growth, and
 * Update blends the stored values back over about a quarter second. Reset blends back toward the
 * values that Grow stored, so Grow should have run first.
 */
using UnityEngine;
using AC;

public class MoonGrow : MonoBehaviour {
	public float growTimeInSeconds = 10;
	public float growTime;
	public float growSpeed = 1;
	public float rotateSpeed = 1;
	public float zoomSpeed = 1;
	public float lookSpeed = 10;
	public float jalmeraLookSpeed = 10;
	public float rotateFactor = 10;
	public float growFactor = .01f;
	public float zoomFactor = 1;
	public float lookFactor = 1;
	public float maxZoom = 10;
	public float jalmeraMaxZoom = 10;
	public Vector3 maxScale = Vector3.one * 4;
	
	/// <summary>
	/// Captured in Awake. It is the start of the grow lerp and the end of the reset blend.
	/// </summary>
	private Vector3 resetScale = Vector3.one;
	private Quaternion resetRotation;
	private Quaternion resetCamRotation;
	private Vector3 resetPlayerPosition;
	private Quaternion resetSkyRotation;
	private Vector3 resetFromSkyForegroundPosition;
	
	public bool doReset;
	public bool doGrow;
	public bool growing;
	private bool reset;
	
	public FirstPersonCamera firstPersonCamera;	
	public PlayerInput playerInput;
	public Player player;
	private float resetCamAngle;
	/// <summary>
	/// Progress of the reset blend. Reset sets it to 0, and Update raises it by four times
	/// deltaTime until it passes 1.
	/// </summary>
	private float t = 1;	
	
	private Vector3 fromScale;
	private float fromAngle;
	private Quaternion fromRotation;
	private Quaternion fromCamRotation;
	private Quaternion fromSkyRotation;
	private Vector3 fromSkyForegroundPosition;
	private Vector3 fromPlayerPosition;
	
	public BezierPath moonCameraPath;
	public BezierPath moonCameraDriftPath;	
	public float driftTime;	
	public float driftMinimum;
	public float jalmeraPushIntoFrameForce = 4.6f;
	public float driftDirection = 1;
	
	public Vector3 moonFrame = Vector3.zero;
	
	private bool turnReset;
	
	private bool isPlaying;
	
	private MoonGame moonGame;
	private RuntimeVariables runtimeVars;
	private int playedMoonVarId = -1;
	
	public Cutscene cutsceneWhenZoomedIn;
	public Cutscene cutsceneWhenEscapeMoon;
	
	private bool cutsceneWhenZoomedPlayed;
	
	public Transform skyStars;
	public Transform skyForeground;
	public Transform moon;
	
	public float skyRotateSpeed = 1;
	public float skyForegroundSpeed = .3f;
	
	public ManagedSound tvSound;
	public ManagedSound tvStaticSound;
	public ManagedSound moogBass;
	public ManagedSound moogMelody;
	
	public ReverbZoneController reverbZone;
	
	public void Awake(){
		resetScale = transform.localScale;
		moonGame = this.GetComponent<MoonGame>();
		
		moonGame.jalmeraMoonAnimator.gameObject.SetActive(false); //turn off at first and wait until player has opportunity to select jalmera
	}

	public void Grow () {
		// Once MoonGame is playing or has played, Grow changes nothing, not even growing, so the
		// stored reset values are captured only for a fresh run.
		if (!moonGame.isPlaying && !moonGame.hasPlayed){
			runtimeVars = KickStarter.runtimeVariables;
			foreach (GVar gVar in runtimeVars.globalVars){
				if (gVar.label.Equals("HospitalTime_PlayedMoon")){
					Debug.Log ("FOUND: HospitalTime_PlayedMoon");
					playedMoonVarId = gVar.id;
					break;
				}
			}
			
			growing = true;
					
			if (firstPersonCamera == null){
				firstPersonCamera = GameObject.FindGameObjectWithTag("FirstPersonCamera").GetComponent<FirstPersonCamera>();
			}
			
			if (player == null){
				player = AC.KickStarter.player;
			}
			
			if (playerInput == null){
				playerInput = AC.KickStarter.playerInput;
			}				
			// Update adds this frame's step before it calls Grow, so the first growing frame lerps
			// from exactly 0.
			growTime = 0;
			
			// Paired with OnBackResume, which runs when the reset blend in Update finishes.
			KickStarter.sysazaFPS.OnBackPause();
			resetCamAngle = firstPersonCamera.GetComponent<Camera>().fieldOfView;
			resetRotation = transform.rotation;
			resetCamRotation = firstPersonCamera.transform.rotation;
			resetPlayerPosition = player.transform.position;
			
			resetSkyRotation = skyStars.rotation;
			resetFromSkyForegroundPosition = skyForeground.position;
			
			reverbZone.ToggleReverb(true);
			
			if (moonCameraPath != null){
				moonCameraPath.InitLerp();
			}
		}
	}
	
	public void Reset(){
		//turn 3d moon back off
		
		transform.localScale = resetScale;
		
		growing = false;
		reset = true;
			
		fromScale = transform.localScale;
		fromAngle = firstPersonCamera.GetComponent<Camera>().fieldOfView;
		fromRotation = transform.rotation;
		fromCamRotation = firstPersonCamera.transform.rotation;
		
		fromSkyRotation = skyStars.rotation;
		fromSkyForegroundPosition = skyForeground.position;
		fromPlayerPosition = player.transform.position;
		
		// Reset has already set localScale to resetScale before fromScale is read, so the scale
		// part of the blend starts and ends at the same value.
		t = 0;		
	}
	
	private void PositionPlayer(float time){
		if (moonCameraPath != null){
			float lerpTime = BezierPath.GetEasingFunc(BezierPath.EaseType.EaseInOutQuint)(time, .2f, 1, 1, 0, 0);
			moonCameraPath.LerpPosition(player.transform, lerpTime, BezierPath.Direction.Forward);
		}
	}
	
	private void PositionPlayerDrift(float time){
		if (moonCameraDriftPath != null){
			float lerpTime = BezierPath.GetEasingFunc(BezierPath.EaseType.EaseInOutCubic)(time, 0, 1, 1, 0, 0);
			moonCameraDriftPath.LerpPosition(player.transform, lerpTime, BezierPath.Direction.Forward);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Returning while paused freezes growTime, the drift and the reset blend.
		if(Time.timeScale == 0){
			return;
		}
		
		// Runs even when not growing. With growTimeInSeconds 10, growTime reaches 1 after 10
		// seconds and keeps rising, and Vector3.Lerp clamps so the scale holds at maxScale.
		growTime += Time.deltaTime / growTimeInSeconds;
		
		if (doGrow){
			Grow();
			doGrow = false;
		}	
		
		if (growing){
			transform.localScale = Vector3.Lerp(resetScale, maxScale, growTime);
			// The Mathf.Min cap stops the eased tilt at full progress, which gives a 190 degree
			// tilt.
			float progress = BezierPath.GetEasingFunc(BezierPath.EaseType.EaseInOutSine)(Mathf.Min(1, growTime), 0, 1, 1, 0, 0);
			// Restoring the base rotation before Rotate makes the tilt absolute rather than added
			// up frame by frame. For example, a progress of 0.5 gives 95 degrees.
			transform.rotation = resetRotation;
			transform.Rotate(-Vector3.right, 190 * progress, Space.Self);
			
			if (skyStars != null){
				skyStars.RotateAround(skyStars.forward, skyRotateSpeed * Time.deltaTime);
			}
			
			if (skyForeground != null){
				skyForeground.Translate(-skyForeground.up * skyForegroundSpeed * Time.deltaTime, Space.Self);
			}
			
			if (moonCameraPath != null){
				if (growTime < 1){
					PositionPlayer(growTime);
				}
				else {
					//drift
					if (driftTime > 1){
						driftDirection = -driftDirection;
						driftTime = 1;
						driftMinimum = Random.Range(.4f, .9f);
					}
					else if (driftTime < driftMinimum){
						driftDirection = -driftDirection;
						driftTime = driftMinimum;
					}
					
					PositionPlayerDrift(driftTime);
				}
			}
			
			// Default look target. It is replaced by the character's position once the character
			// is in frame.
			Vector3 lookPosition = transform.position - moonFrame;
			
			if (growTime > 1){
				//jalmera push camera; must happen before lookPosition so that camera looks at jalmera if he's offscreen
				if (!moonGame.jalmeraMoonAnimator.gameObject.activeSelf){
					// While the character's viewport x is below 1.5, it steps one unit along its
					// negative right axis each frame. If it sits below the bottom edge, it rises
					// 0.1 instead. Otherwise it is activated and given an impulse.
					if (firstPersonCamera.GetComponent<Camera>().WorldToViewportPoint(moonGame.jalmeraMoonAnimator.transform.position).x < 1.5f){
						moonGame.jalmeraMoonAnimator.transform.position += moonGame.jalmeraMoonAnimator.transform.right * -1;
					}
					else if (firstPersonCamera.GetComponent<Camera>().WorldToViewportPoint(moonGame.jalmeraMoonAnimator.transform.position).y < 0){
						moonGame.jalmeraMoonAnimator.transform.position += moonGame.jalmeraMoonAnimator.transform.up * .1f;
					}
					else {
						//we got him in the viewport, activate and push him in
						moonGame.jalmeraMoonAnimator.gameObject.SetActive(true);
						moonGame.jalmeraMoonAnimator.GetComponent<Rigidbody>().AddForce(moonGame.jalmeraMoonAnimator.transform.right * jalmeraPushIntoFrameForce, ForceMode.Impulse);
					}
				}
			}
			
			// The flag is never cleared here, so this cutscene plays only the first time growTime
			// passes 1.
			if (growTime > 1 && !cutsceneWhenZoomedPlayed){
				cutsceneWhenZoomedPlayed = true;
				cutsceneWhenZoomedIn.Interact();
			}
			
			
			if (growTime > 1){
				// Once the character's viewport x falls under 0.75, or the game is already
				// playing, the camera follows the character. The jalmeraLookSpeed assignment stays
				// after this branch.
				if (firstPersonCamera.GetComponent<Camera>().WorldToViewportPoint(moonGame.jalmeraMoonAnimator.transform.position).x < .75f || moonGame.isPlaying){
					
					lookPosition = moonGame.GetJalmeraPosition(driftTime);
					lookSpeed = jalmeraLookSpeed;
					
					// Happens on the frame before the game reports playing. driftTime restarts at
					// 0, so when driftMinimum is above one frame's step, the next frame's
					// below-minimum branch jumps it to driftMinimum and flips direction.
					if (!moonGame.isPlaying){
						AC.RuntimeVariables.SetBooleanValue(playedMoonVarId, true);
						
						if (moonCameraDriftPath != null){
							moonCameraDriftPath.InitLerp();
							driftTime = 0;
						}
					}
					
					// A full 0 to 1 sweep of driftTime would take growTimeInSeconds, the same rate
					// as the growth.
					driftTime += (Time.deltaTime * driftDirection) / growTimeInSeconds;
					
					moonGame.PlayGame();
				}
			}
			
			
			// The turn is capped per frame. With lookFactor 1 and lookSpeed 10, it turns 10
			// degrees per second, about 0.17 degrees at 60 fps.
			firstPersonCamera.transform.rotation = Quaternion.RotateTowards(firstPersonCamera.transform.rotation, Quaternion.LookRotation(lookPosition - firstPersonCamera.transform.position), lookFactor * (lookSpeed * Time.deltaTime));
		}
		
		if(reset){
			if (t <= 1){
				// At 60 fps each frame adds about 0.067, so the blend takes about 15 frames. Lerp
				// clamps the last step, where t exceeds 1.
				t += Time.deltaTime * 4;
				transform.localScale = Vector3.Lerp(fromScale, resetScale, t);
				transform.rotation = Quaternion.Lerp(fromRotation, resetRotation, t);

				player.transform.position = Vector3.Lerp(fromPlayerPosition, resetPlayerPosition, t);
				
				if (skyStars != null){
					skyStars.rotation = Quaternion.Lerp(fromSkyRotation, resetSkyRotation, t);
				}
				
				if (skyForeground != null){
					skyForeground.position = Vector3.Lerp(fromSkyForegroundPosition, resetFromSkyForegroundPosition, t);
				}
			}
			else
			{
				// The final snap. Camera rotation and field of view are restored only here, not
				// blended.
				transform.localScale = resetScale;
				transform.rotation = resetRotation;
				player.transform.position = resetPlayerPosition;
				firstPersonCamera.transform.rotation = resetCamRotation;
				firstPersonCamera.GetComponent<Camera>().fieldOfView = resetCamAngle;
				reset = false;
				KickStarter.sysazaFPS.OnBackResume();
				
				turnReset = false;
				
				if (skyStars != null){
					skyStars.rotation = resetSkyRotation;
				}
				
				if (skyForeground != null){
					skyForeground.position = resetFromSkyForegroundPosition;
				}
			}
		}
		
		// Sound mixing runs only while growing and when all five references are assigned.
		if (growing && tvSound && tvStaticSound && moogBass && moogMelody && reverbZone){
			// Each factor is a clamped ramp on the x scale. At x 2.5, for example, tv gives 0.5,
			// static 0.75, spatial blend 0, bass 0.5, melody 0.375 and reverb wet mix 0.75.
			tvSound.externalVolumeFactor = Mathf.Clamp(1 - (transform.localScale.x - 1) / 3, 0, 1);
			tvStaticSound.externalVolumeFactor = Mathf.Clamp((transform.localScale.x - 1) / 2, 0, 1);
			tvStaticSound.source.spatialBlend = Mathf.Clamp(1 - (transform.localScale.x - 1) / 1, 0, 1);
			moogBass.externalVolumeFactor = Mathf.Clamp((transform.localScale.x - 1) / 3, 0, 1);
			moogMelody.externalVolumeFactor = Mathf.Clamp((transform.localScale.x - 1) / 4, 0, 1);
			reverbZone.wetMix = Mathf.Clamp((transform.localScale.x - 1) / 2, 0, 1);
		}
		
	}
}
