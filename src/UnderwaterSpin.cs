/*
 * Moves a rigidbody along a Bezier path whose position is the parameter currentTime, from 0 to 1.
 * Spin frees the body to rotate, records the start and calls FollowTrack, which finds the nearest
 * path point and starts AlignCamera; about a second later this turns on swim mode, which Update
 * needs before it does anything. Each button press gives a short burst of swimming up or down,
 * chosen by where the main camera faces. Reaching the path's end counts as surfacing and starts a
 * cooldown that letterboxes the screen and blocks swimming. When idle, currentTime eases back to
 * the start point.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class UnderwaterSpin : MonoBehaviour {
	public BezierPath swimPath;
	public float secondsToTravelTrack = 1f;
	public Vector3 torqueForce = Vector3.right;
	public Vector3 swimForce = Vector3.up * 100f;
	public float swimPowerFactor = 3f;
	public float maxSwim = 0.3f;
	public float swimDecay = 0.5f;
	public float returnToRootInSeconds = 3f;
	public Transform lookAt;
	public float waterSurfaceOffset = -1f;
	private bool wasUnder = true;
	private Animator animator;
	public float currentTime;
	public bool isEnabled;
	public EaseType easeType;
	/// <summary>
	/// Sine-eased curve from 0 to 1 over one unit of t, used to ease the idle drift back to
	/// rootTime.
	/// </summary>
	TweenVar v = new TweenVar (0f, 1f, 1f, EaseType.EaseInOutSine);
	public bool isSpinning;
	public bool isSwimMode;
	public float swim;
	public float minSwim;
	public Transform swimDownTarget;
	public Transform swimUpTarget;
	public ManageBuoyancyForce life;
	public ManagedSound surfaceSoundFromBelow;
	Vector3 rootPosition;
	public float rootTime;
	float velocity;
	Quaternion look;
	TweenVar var;
	Hints hints;
	AboveBelowWaterFog aFog;
	GuideUnderwater guideUnderwater;
	public void Awake(){
		guideUnderwater = AC.KickStarter.player.GetComponent<GuideUnderwater>();
		hints = FindObjectOfType<Hints>();
		aFog = FindObjectOfType<AboveBelowWaterFog>();
		if(aFog != null)
			aFog.swimLerp = 0f;
	}
	public void Spin(){
		animator = GetComponentInChildren<Animator>();
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().useGravity = false;
		// The body can turn from torque but cannot move until swimming clears the constraints.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
		isSpinning = true;
		swamToPosition = rootPosition = transform.position;
		FollowTrack();
	}
	public void StopSpin(){
		isSpinning = false;
		isSwimMode = false;
		swim = 0f;
		animator = GetComponentInChildren<Animator>();
		if(animator!=null) animator.SetTrigger("Treading");
	}
	public void FollowTrack(){
		
		var currentPosition = transform.position;
		// Seeded far above the body so nearer path samples replace it; closest is also the camera
		// target when lookAt is null.
		closest = Vector3.up * 1000f;
		currentTime = 0f;
		// Samples the path in steps of 0.01; the nearest sample sets the current, root and
		// last-swum times together.
		for (float i = 0f; i <= 1f; i+=.01f){
			var tmpPosition = swimPath.LerpPosition(i);
			if (Vector3.Distance(tmpPosition , currentPosition) < Vector3.Distance(closest, currentPosition)){
				Debug.Log("Closer: " + i + " closest: " + Vector3.Distance(tmpPosition , currentPosition) );
				closest = tmpPosition;
				currentTime = i;
				rootTime = i;
				swamToTime = i;
			}
		}
		Debug.Log("rootTime: " + rootTime);
		
		
		StartCoroutine(AlignCamera() );
		
	}
	IEnumerator AlignCamera(){
		var targetPosition = swimPath.LerpPosition(currentTime);
		var fromPosition = transform.position;
		
		// Waits about one second of frames before swim mode starts.
		for (float i = 0f; i < 1f; i += Time.deltaTime){
			Vector3 tmpPosition = Vector3.Lerp(fromPosition, targetPosition, i);
			yield return null;
		}
		yield return null;
		isSwimMode = true;
	}
	Vector3 closest;
	Vector3 swamToPosition;
	float swamToTime;
	float t;
	bool isPressed;
	public bool wasSwimming;
	float lastClicked;
	public float maxCantSwimTimer = 10f;
	public float cantSwimTimer;
	bool wideScreen;
	int surfaceCount;

	public void Update(){
		if(isSwimMode){
			if(isSpinning){
				GetComponent<Rigidbody>().AddTorque(torqueForce * Time.deltaTime,  ForceMode.Acceleration);
			}
			cantSwimTimer -=Time.deltaTime;
			// Swimming is allowed only once the cooldown set on surfacing has run down to zero or
			// below.
			guideUnderwater.canSwim = cantSwimTimer<= 0;
			if(guideUnderwater.canSwim){
				// wideScreen records the letterbox state, so the on and off calls run once per
				// change rather than every frame.
				if( wideScreen ){
					hints.LetterBoxOff();
					AC.KickStarter.player.GetComponent<GuideUnderwater>().enableFollow = true;
					AC.KickStarter.player.GetComponent<GuideUnderwater>().t = 1f;
					wideScreen = false;
					swimUpTarget.GetComponent<AC.Hotspot>().TurnOn();
				}
			}else if( !wideScreen ){
				hints.LetterBoxOn();
				AC.KickStarter.player.GetComponent<GuideUnderwater>().enableFollow = false;
				wideScreen = true;
				swimUpTarget.GetComponent<AC.Hotspot>().TurnOff();
			}
			
			
			
			if(guideUnderwater.canSwim && AC.KickStarter.playerInput.InputGetButton("InteractionA") ){
				// lastClicked is stamped only on the first frame of a press, so holding the button
				// does not extend the burst.
				if( ! isPressed){
					isPressed = true;
					lastClicked = Time.time;
				}
			}else{
				isPressed = false;
			}
			
			
			// Within 0.5 s of the latest press, swim grows by deltaTime; otherwise it shrinks,
			// taking returnToRootInSeconds to fall from 1 to 0 (3 s by default).
			if(Time.time - lastClicked > 0.5f){
				swim -= Time.deltaTime / returnToRootInSeconds;
				wasSwimming = false;
			}else{
				if(!wasSwimming && wasUnder){
					Debug.Log("SetTrigger to swim");
					animator.SetTrigger("Swim");
				}
				swim += Time.deltaTime;
				wasSwimming = true;
			}
			
			swim = Mathf.Clamp01(swim);
			
			// Keeps the first-person camera aimed at lookAt, or else at the nearest path point.
			if(lookAt != null){
				look = Quaternion.LookRotation(lookAt.position - AC.KickStarter.sysazaFPS.fpCam.transform.position);
			}else{
				look = Quaternion.LookRotation(closest - AC.KickStarter.sysazaFPS.fpCam.transform.position);
			}
			AC.KickStarter.sysazaFPS.SetCameraRotationX(look);
			AC.KickStarter.sysazaFPS.SetCameraRotationY(look);
			
			
			animator.SetFloat("SwimSpeed", swim);
			var direction = 0f;
			if(wasSwimming){
				isSpinning = false;
				var relativeForce = transform.TransformDirection(swimForce);
				Vector3 direction3 = Vector3.zero ;
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				// A currentTime of 1 is the path's end, treated as the surface.
				if( currentTime < 1f){
					// If the camera faces below horizontal, currentTime decreases (direction -1);
					// otherwise it increases (+1).
					if(  (transform.position + Camera.main.GetComponent<Camera>().transform.forward).y < transform.position.y) {
						direction3 = swimDownTarget.position - transform.position;
						var tmpLook = Quaternion.LookRotation(direction3);
						transform.rotation = Quaternion.Slerp(GetComponent<Rigidbody>().rotation, tmpLook, Time.deltaTime*2f);
						direction = -1;
						guideUnderwater.isSwimmingUp = false;
					}else{
						direction3 = swimUpTarget.position - transform.position;
						var tmpLook = Quaternion.LookRotation(direction3);
						transform.rotation = Quaternion.Slerp(GetComponent<Rigidbody>().rotation, tmpLook, Time.deltaTime*2f);
						direction = 1;
						guideUnderwater.isSwimmingUp = true;
					}
					if( !wasUnder ){
					
						animator.SetTrigger("Swim");
						wasUnder = true;
					}
				}else{
					direction3 = swimUpTarget.position - transform.position;
					// At the surface, only the vertical part of the aim remains, and progress
					// along the path stops.
					direction3 .x = direction3.z = 0;
					var tmpLook = Quaternion.LookRotation(direction3);
					transform.rotation = Quaternion.Slerp(GetComponent<Rigidbody>().rotation, tmpLook, Time.deltaTime*2f);
					direction = 0f;
					// On the first surfaced frame, starts the cooldown (10 s by default) and
					// counts the surfacing; only the first one calls life.Sink.
					if(wasUnder){
						wasUnder = false;
						cantSwimTimer = maxCantSwimTimer;
						surfaceCount++;
						if(surfaceCount == 1){
							life.Sink();
						}
					}
				}
			
			
				// Example: direction 1, swim 0.5, secondsToTravelTrack 1 and deltaTime 0.02 raise
				// currentTime by 0.01.
				currentTime += (direction * (Time.deltaTime / secondsToTravelTrack) * swim );
				
				
				currentTime = Mathf.Clamp01(currentTime);
				var tmpPosition = swimPath.LerpPosition(currentTime);
				// Eases toward the path point instead of snapping, and clears velocity so physics
				// cannot carry the body off the path.
				transform.position = Vector3.Lerp(transform.position,tmpPosition, Time.deltaTime * 4f );
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				// Records where swimming stopped and resets t, so the drift back starts from here.
				swamToPosition = transform.position;
				swamToTime = currentTime;
				t = 0f;
			}else{
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;
				
				// Over returnToRootInSeconds, t rises from 0 to 1 and moves currentTime from
				// swamToTime to rootTime along the eased curve.
				currentTime =Mathf.Lerp(swamToTime,rootTime,v.Update(t));
				t +=  Time.deltaTime / returnToRootInSeconds;
				isSpinning = true;
				var tmpPosition = swimPath.LerpPosition(currentTime);
				transform.position = Vector3.Lerp(transform.position,tmpPosition, Time.deltaTime * 4f );
				
			}
			// From the second surfacing onward, the fog's swimLerp rises by 1 every 5 s.
			if(surfaceCount > 1){
				if(aFog == null)
					aFog = FindObjectOfType<AboveBelowWaterFog>();
				
				aFog.swimLerp += Time.deltaTime / 5f;
			}
		}
	}
}
