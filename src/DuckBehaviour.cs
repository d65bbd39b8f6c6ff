/*
 * Drives a physics-based duck that follows the duckTarget transform. Update averages the duck's
 * measured speed over a rolling window and feeds it to the Animator. It also fires random idle
 * actions when the duck is still, wobbles and turns the animated body, and eases the head-look
 * parameters. FixedUpdate pushes the Rigidbody toward a point behind the target, in a way chosen
 * by the current DuckMode. Eating moves through ENTER_EAT, EAT and EXIT_EAT: EnterEatMode shortens
 * the approach distance and locks the camera, FixedUpdate switches to EAT on arrival and calls
 * DuckEat, DuckEat schedules ExitEatMode, and EXIT_EAT ends in IDLE or a camera unlock once the
 * duck settles. Idle actions set idleActionInProgress, and the delayed ResetIdleAction calls they
 * schedule clear it again.
 */
using UnityEngine;
using System.Collections;

public class DuckBehaviour : MonoBehaviour {
	
	/// <summary>
	/// ResetIdleAction picks new head-look targets within half of these values around the current
	/// look, so each step is within ±0.3.
	/// </summary>
	private const float MAX_LOOK_UP_DOWN = 0.6f;
	private const float MAX_LOOK_LEFT_RIGHT = 0.6f;
	
	public enum DuckMode {
		IDLE,
		ENTER_EAT,
		EAT,
		EXIT_EAT
	};
	public float maxVelocity = 1f;
	public DuckMode duckMode;
	
	// walking animations
	private Transform duckTransform;
	private Rigidbody duckRigidbody;
	private float currentVelocity = 0.0f;
	/// <summary>
	/// Ring buffer of per-frame speeds, sized 30 in Start; _currentVelocityFrame is the next slot
	/// to overwrite.
	/// </summary>
	private float[] _currentVelocity;
	private int _currentVelocityFrame;
	/// <summary>
	/// SmoothDamp time for moving into the eating position; EXIT_EAT uses 70% of it, 0.35 s.
	/// </summary>
	private float duckEatSmoothTime = 0.5f;
	/// <summary>
	/// Minimum seconds between two accepted DuckEat calls while in EAT mode.
	/// </summary>
	public float eatRepeatWaitTime = 0.3f;
	
	private Vector3 previousPosition;
	/// <summary>
	/// Averaged speed divided by maxVelocity and clamped to 0..1; it drives the "speed" animator
	/// value and the wiggle size, and only exactly 0 lets idle actions run.
	/// </summary>
	public float velocityFactor;
	private Animator animator;

	// idle animations
	private float idleTimeToAction = 1.0f;
	private float idleTimer;
	/// <summary>
	/// Remembers the last chosen action so ChooseAction never repeats it twice in a row; -1 lets
	/// the first draw be anything.
	/// </summary>
	private int lastAction = -1;
	private bool idleActionInProgress = false;
	public float idleActionGapTime = 3.0f;
	
	// duck head look position
	public float lookUpDown;
	/// <summary>
	/// Targets for the head; currentUpDown and currentLeftRight chase them with SmoothDamp using
	/// upDownVel and leftRightVel as damping state.
	/// </summary>
	public float lookLeftRight;
	private float currentUpDown;
	private float currentLeftRight;
	private float upDownVel;
	private float leftRightVel;
	
	// duck sounds
	public ManagedSound duckQuackSounds;
	public ManagedSound duckEatSounds;
	public ManagedSound duckSwimSounds;
	public ManagedSound duckMoveSounds;
	
	// eating movement
	private Vector3 duckEatVel;
	public float eatStartTime;
	/// <summary>
	/// Distance behind the target, along the duck's own backward axis, that the duck actually heads
	/// for: 0.5 normally, 0.23 while eating.
	/// </summary>
	private float behindTargetAmount = 0.5f;
	
	private float duckWiggleAmountX = 1.28f;
	private float duckWiggleAmountZ = 1.32f;
	
	public bool eatWhileIdle = false;
	public bool isSwimming = false;
	/// <summary>
	/// Last frame's isSwimming, so Update can react only on the frames where swimming starts or
	/// stops.
	/// </summary>
	private bool wasSwimming = false;
	
	/// <summary>
	/// DuckScared raises these three powers and WaitUntilNotScared restores these starting values.
	/// </summary>
	private float duckTurnPower = 0.08f;
	private float duckPaddleFreq = 0.8f;
	private float duckPaddlePower = 1.7f;
	private float duckSwimPower = 1f;
	/// <summary>
	/// Time of the last paddle check; a new paddle burst can start at most every duckPaddleFreq
	/// seconds.
	/// </summary>
	private float duckPaddleStartTime; // first paddle

	public Transform jalmeraTransform;
	public GuideDuck duckCamera;
	
	public Transform duckTarget;
	
	private BreadDrop breadDrop;
	
	private void Awake() {
		animator = GetComponentInChildren<Animator>();
		duckTransform = transform;
		duckRigidbody = GetComponent<Rigidbody>();

		previousPosition = duckTransform.position;
		eatStartTime = 0;
	}
	
	void Start() {
		// duck target pos
		duckTarget.position = duckTransform.position + duckTransform.forward * behindTargetAmount;
		
		// All entries start at zero, so the averaged speed ramps up over the first 30 frames of
		// movement.
		_currentVelocity = new float[30];
		duckPaddleStartTime = Time.time;
		
		breadDrop = FindObjectOfType<BreadDrop>();
	}
	
	public void EatWhileIdle() {
		eatWhileIdle = true;
	}
	public void DontEatWhileIdle() {
		eatWhileIdle = false;
	}
	
	private void Update() {
		// update duck velocity
		currentVelocity = ((duckTransform.position - previousPosition)).magnitude / Mathf.Max(0.0001f, Time.deltaTime);
		
		//update velocity
		_currentVelocity[_currentVelocityFrame] = currentVelocity;
		
		//cycle the current velocity
		if (_currentVelocityFrame < _currentVelocity.Length - 1) {
			_currentVelocityFrame++;
		} else {
			_currentVelocityFrame = 0;
		}
		
		currentVelocity = 0;
		
		//average out the currentVelocity
		for (int i = 0; i < _currentVelocity.Length; i++) {
			currentVelocity += _currentVelocity[i];
		}
		// Example: 15 frames at 1 unit/s and 15 at rest average to 0.5, so velocityFactor is 0.5
		// with maxVelocity 1.
		currentVelocity = currentVelocity / _currentVelocity.Length;
		previousPosition = duckTransform.position;
		
		velocityFactor = Mathf.Clamp(currentVelocity / maxVelocity, 0, 1);


		////////// idle action /////////
		
		animator.SetFloat ("speed", velocityFactor);

		// Only allow idle actions when not moving
		if (velocityFactor == 0 && !idleActionInProgress) {
				idleTimer += Time.deltaTime;
				// Wait for a random amount of time ranging from 1 to 2 seconds
				if (idleTimer > idleTimeToAction) {
						// IdleAction sets idleActionInProgress, which stops this timer until
						// ResetIdleAction runs.
						IdleAction(ChooseAction ());
						// Set to wait for a different amount of time
						idleTimeToAction = Random.Range (1.0f, 2.0f);
						// Reset the timer so it can be reused
						idleTimer = 0;
				}
		} else {
		// Reset the timer so we get a new waiting value each time
		idleTimer = 0;
		}


		// guideduck
		if( duckCamera != null && !duckCamera.zoomed && duckMode == DuckMode.IDLE && !isSwimming && duckCamera.isRotating)  {
			 // While the camera rotates and the duck idles on land unzoomed, the target is
			 // re-anchored every frame so the duck holds its place.
			 ResetDuckTargetPos();
		}

		// walk cycle
		float xMove = Mathf.Sin(Time.time*12.0f+0.237f)*velocityFactor*duckWiggleAmountX;
		float zMove = Mathf.Sin(Time.time*12.7f+1.7f)*velocityFactor*duckWiggleAmountZ;
		Vector3 corkWiggle = new Vector3(xMove, 0, zMove);
		
		if(corkWiggle.magnitude > Mathf.Epsilon)
			animator.transform.Rotate(corkWiggle);

		// animator rotation
		animator.transform.rotation = Quaternion.Lerp( animator.transform.rotation, Quaternion.LookRotation(duckTransform.right), 0.03f);
		
	
		// Turns only the yaw, by at most 0.5 degrees per frame, toward the target while
		// approaching food; pitch and roll stay as they are.
		if( duckMode == DuckMode.ENTER_EAT ) {
			Vector3 duckEulerRot = duckTransform.eulerAngles;
			duckEulerRot.y = Quaternion.RotateTowards( duckTransform.rotation, Quaternion.LookRotation(duckTarget.position - duckTransform.position), 0.5f).eulerAngles.y;
			duckTransform.eulerAngles = duckEulerRot;
		}
		
		
		// head look
		if(Mathf.Abs(currentUpDown - lookUpDown) > 0.005f) {
			currentUpDown = Mathf.SmoothDamp( currentUpDown, lookUpDown, ref upDownVel, 0.5f);
			animator.SetFloat("lookUpDown", currentUpDown);
		}
		
		if(Mathf.Abs(currentLeftRight - lookLeftRight) > 0.005f) {
			currentLeftRight = Mathf.SmoothDamp( currentLeftRight, lookLeftRight, ref leftRightVel, 0.5f);
			animator.SetFloat("lookLeftRight", currentLeftRight);
		}
		
		
		
		// duck swim
		if(isSwimming && !wasSwimming) {
			DuckSwim(1);
		}else if(!isSwimming && wasSwimming) {
			DuckSwim(0);
		}
		wasSwimming = isSwimming;
	}
	
	private void FixedUpdate() {
		// duck moves to its target
		Vector3 duckTargetPos = duckTarget.position;
		duckTargetPos.y = duckTransform.position.y;
		Vector3 behindTarget = duckTargetPos + -duckTransform.forward * behindTargetAmount;
		
		// delta pos euclidean
		Vector3 behindDeltaPos = behindTarget - duckTransform.position;
		float targetDistance = behindDeltaPos.magnitude;
		
		// Headings are measured in degrees from +z; DeltaAngle gives the signed shortest turn in
		// -180..180. Clamping that gives the torque scale: 45 becomes 1, 0.4 stays 0.4.
		float duckHeading = Mathf.Atan2( duckTransform.forward.x, duckTransform.forward.z) * Mathf.Rad2Deg;
		float targetHeading = Mathf.Atan2( behindDeltaPos.normalized.x, behindDeltaPos.normalized.z) * Mathf.Rad2Deg;
		float angleDiff = Mathf.DeltaAngle(duckHeading, targetHeading);
		float angleDiffSign = Mathf.Clamp(angleDiff, -1f, 1f);
		
		// When zoomed the duck only turns toward the behind point and never moves; the return
		// skips all mode handling.
		if( duckCamera != null && duckCamera.zoomed ) {
			// Beyond 2 degrees torque swings the body round; within 2 degrees a 2% Slerp settles
			// it without overshoot.
			if(Mathf.Abs(angleDiff) > 2f) {
				duckRigidbody.AddTorque( Vector3.up*angleDiffSign*duckTurnPower );
			} else {
				duckRigidbody.MoveRotation( Quaternion.Slerp( duckTransform.rotation, Quaternion.LookRotation(behindDeltaPos.normalized), 0.02f) );
			}
			return;
		}
		
		if(duckMode == DuckMode.IDLE) {
			// so duck target is far away, paddle forwards to reach it, otherwise just lerp towards it
			if(targetDistance > 0.15f) {
				if( !duckCamera.isRotating ) {
					if(Mathf.Abs(angleDiff) > 2f) {
						duckRigidbody.AddTorque( Vector3.up*angleDiffSign*duckTurnPower );
					} else {
						duckRigidbody.MoveRotation( Quaternion.Slerp( duckTransform.rotation, Quaternion.LookRotation(behindDeltaPos.normalized), 0.02f) );
					}
				}
				
				// Force is applied only when nearly aligned (within 10 degrees); the Dot sign
				// chooses forward or backward so the duck can also back toward a point behind it.
				if(Mathf.Abs(angleDiff) < 10f) {
					if(Vector3.Dot(behindDeltaPos.normalized, duckTransform.forward) >= 0f) {
						duckRigidbody.AddForce( duckTransform.forward*duckSwimPower);
					} else {
						duckRigidbody.AddForce( -duckTransform.forward*duckSwimPower);
					}
				}
				isSwimming = true;
			}
			else {
				// Moves 3% of the remaining distance per fixed step; clearing isSwimming makes
				// Update call DuckSwim(0).
				duckRigidbody.MovePosition( Vector3.Lerp( duckTransform.position, behindTarget, 0.03f) );
				isSwimming = false;
			}
			
			// so duck can have a paddle cycle
			if(Mathf.Abs(angleDiff) < 10f) {
				if((Time.time - duckPaddleStartTime) > duckPaddleFreq) {
					if(targetDistance > 0.2f) {
						StartCoroutine(Paddle());
					}
					duckPaddleStartTime = Time.time;
					
				}
			}

		} else if(duckMode == DuckMode.ENTER_EAT || duckMode == DuckMode.EAT ) {
			Vector3 lookToTargetDir = (duckTargetPos - duckTransform.position).normalized;
			// duckEatVel carries the SmoothDamp velocity between steps and is shared with
			// EXIT_EAT.
			duckRigidbody.MovePosition(Vector3.SmoothDamp(duckTransform.position, behindTarget, ref duckEatVel, duckEatSmoothTime));
			duckRigidbody.MoveRotation( Quaternion.Slerp(duckTransform.rotation, Quaternion.LookRotation(lookToTargetDir), 0.02f) );
			
			// Arriving within 0.005 switches to EAT and eats once immediately.
			if( duckMode == DuckMode.ENTER_EAT && targetDistance <= 0.005f) {
				EatMode();
				DuckEat();
			}
		} else if(duckMode == DuckMode.EXIT_EAT ) {
			// ExitEatMode restored behindTargetAmount to 0.5, so the behind point has moved back
			// and the duck retreats to it.
			if(targetDistance > 0.001f) {
				duckRigidbody.MovePosition(Vector3.SmoothDamp(duckTransform.position, behindTarget, ref duckEatVel, duckEatSmoothTime*0.7f));
			} else {
				// The mode changes here only when the camera is not following; otherwise the mode
				// stays EXIT_EAT and this branch runs again on later steps.
				if(!duckCamera.shouldFollow) {
					IdleMode();
				} else {
					duckCamera.UnlockCamera();
				}
				breadDrop.RenableDroppedPiecesAfterEating();
			}
		}
	}
	
	public void ResetDuckTargetPos() {
		// Puts the target ahead by behindTargetAmount so the behind point is the duck's current
		// position and it stops chasing.
		duckTarget.position = duckTransform.position + duckTransform.forward * behindTargetAmount;
	}
	
	private IEnumerator Paddle() {
		// Pushes on 7 consecutive frames, recomputing the direction each frame the same way
		// FixedUpdate does.
		for(int i = 0; i < 7; i++) {
			Vector3 duckTargetPos = duckTarget.position;
			duckTargetPos.y = duckTransform.position.y;
			Vector3 behindTarget = duckTargetPos + -duckTransform.forward * behindTargetAmount;
			Vector3 behindDeltaPos = behindTarget - duckTransform.position;
			if(Vector3.Dot(behindDeltaPos.normalized, duckTransform.forward) >= 0f) {
				duckRigidbody.AddForce( duckTransform.forward*duckPaddlePower);
			} else {
				duckRigidbody.AddForce( -duckTransform.forward*duckPaddlePower);
			}
			yield return null;
		}
	}
	
	public int ChooseAction() {
		int action;
		do {
			// The integer Range excludes its maximum, so actions are 0 to 3.
			action = Random.Range(0, 4);
			// Do not allow the same action to play twice in a row
		} while (action == lastAction);
		
		// Save the action to check if the next is the same
		lastAction = action;
		
		return action;
	}
	
	/// <summary>
	/// PlayerIdleAction maps only 0 to 2, so a drawn 3 falls through to its default quack.
	/// </summary>
	public int PlayerChooseAction() {
		return ChooseAction();
	}
	
	private void ResetIdleAction() {
		idleActionInProgress = false;
		animator.SetInteger("duckTail", 0);
		
		if(!isSwimming) {
			// On land the new head target stays within ±0.3 of the current look; while swimming
			// the head is centred.
			lookUpDown = Random.Range(currentUpDown - (MAX_LOOK_UP_DOWN*0.5f), currentUpDown + (MAX_LOOK_UP_DOWN*0.5f));
			lookLeftRight = Random.Range(currentLeftRight - (MAX_LOOK_LEFT_RIGHT*0.5f), currentLeftRight + (MAX_LOOK_LEFT_RIGHT*0.5f));
		} else {
			lookUpDown = 0f;
			lookLeftRight = 0f;		
		}
	}
	
	public void IdleAction(int action) {
		idleActionInProgress = true;
		
		switch(action) {
			case 0:
				DuckNibble();
				break;
			case  1:
				DuckQuack();
				break;
			case 2:
				DuckLookAround();
				break;
			case 3: 
				DuckRuffle();
				break;
			default:
				DuckQuack();
				break;
		}
	}
	
	public void PlayerIdleAction(int action) {
		idleActionInProgress = true;
		switch(action) {
			case 0:
				DuckNibble();
				break;
			case  1:
				DuckQuack();
				break;
			case 2:
				DuckRuffle();
				break;
			default:
				DuckQuack();
				break;
		}
	}
	
	public void DuckAction() {
		IdleAction( ChooseAction() );
	}
	
	public void EnterEatMode() {
		duckMode = DuckMode.ENTER_EAT;
		behindTargetAmount = 0.23f;
		
		duckCamera.LockCamera();
	}
	
	public void EatMode() {
		duckMode = DuckMode.EAT;
	}
	
	public void ExitEatMode() {
			// The camera stays locked here; FixedUpdate unlocks it or returns to IDLE once the
			// duck has backed off.
			duckMode = DuckMode.EXIT_EAT;
			behindTargetAmount = 0.5f;
	}
	
	public void IdleMode() {
			duckMode = DuckMode.IDLE;
			behindTargetAmount = 0.5f;
	}
	
	public void DuckEat() {
		// Repeats in EAT are rate-limited by eatRepeatWaitTime; each accepted eat stops the eating
		// animation after 2 s and leaves EAT after 3 s. CancelInvoke keeps a single pending
		// DuckStopEating. ENTER_EAT and EXIT_EAT do nothing here.
		if(duckMode == DuckMode.EAT && (Time.time - eatStartTime) > eatRepeatWaitTime) {
			Debug.Log("Duck Eat");
			if(duckEatSounds != null)
				duckEatSounds.PlayOnce();
			animator.SetInteger("eating", 1);
			animator.SetTrigger("Eat");
			CancelInvoke("DuckStopEating");
			Invoke("DuckStopEating", 2);
			Invoke("ExitEatMode", 3);
			
			eatStartTime = Time.time;
		} else if(duckMode == DuckMode.IDLE) {
			PlayerIdleAction(PlayerChooseAction());
		}
	}
	private void DuckStopEating() {
		animator.SetInteger("eating", 0);
	}
	
	public void DuckSwim(int state) {
		// State 1 starts swimming; any other value only fades the swim sound out.
		if(state == 1) {
			DuckRuffle();
			if(duckSwimSounds != null)
				duckSwimSounds.PlayAndFade(1);
			// Range(0, 5) yields 0 to 4, so there is a 1 in 5 chance of a quack.
			int action = Random.Range(0, 5);
			if(action == 0)
				DuckQuack();
			lookUpDown = 0f;
			lookLeftRight = 0f;
		} else if(duckSwimSounds != null) {
			duckSwimSounds.FadeAndStop(1);
		}
	}
	
	public void DuckQuack() {
		if(!isSwimming) {
			lookUpDown = Random.Range(-0.5f, 0.5f);
			lookLeftRight = Random.Range(-0.5f, 0.5f);
		} else {
			lookUpDown = 0f;
			lookLeftRight = 0f;
		}
		animator.SetTrigger ("Quack");
		if(duckQuackSounds != null)
			duckQuackSounds.PlayOnce();
		Invoke("ResetIdleAction", idleActionGapTime);
	}
	
	public void DuckNibble() {
		// Without eatWhileIdle a nibble plays nothing and only schedules the idle reset.
		if(eatWhileIdle)
			StartCoroutine(DuckNibbleTimed());
		else
			Invoke("ResetIdleAction", idleActionGapTime);
	}
	
	private IEnumerator DuckNibbleTimed() {
		animator.SetTrigger ("NibbleWater");
		// The eating flag is set one second after the nibble trigger fires.
		yield return new WaitForSeconds(1.0f);
		animator.SetInteger("eating", 1);
		if(duckEatSounds != null)
			duckEatSounds.PlayOnce();
			
		// While swimming no reset is scheduled from here.
		if(!isSwimming)
			Invoke("ResetIdleAction", idleActionGapTime);
		
		CancelInvoke("DuckStopEating");
		Invoke("DuckStopEating", 2.0f);
		
		yield return null;
	}
	
	public void DuckLookAround() {
		if(!isSwimming) {
			lookUpDown = Random.Range(-1.0f, 1.0f);
			lookLeftRight = Random.Range(-1.0f, 1.0f);
		} else {
			lookUpDown = 0f;
			lookLeftRight = 0f;
		}
		
		// Values 1 to 3 out of 0 to 3 give a 3 in 4 chance of a delayed quack, which schedules its
		// own ResetIdleAction.
		int action = Random.Range(0, 4);
		if(action > 0) {
			Invoke("DuckQuack", Random.Range(0.7f, 1.5f));
		}
		
		Invoke("ResetIdleAction", idleActionGapTime);
	}
	
	public void DuckScared() {
		animator.SetTrigger("Wings");
		animator.SetInteger("duckTail", 1);
		lookUpDown = -1f;
		lookLeftRight = -1f;
		if(duckMoveSounds != null)
			duckMoveSounds.PlayOnce();
		
		// scared target
		if(breadDrop != null)
		if(breadDrop.currentDropBreadIndex > breadDrop.jalmeraDropBreadIndex) {
			duckTurnPower = 0.16f;
			duckPaddlePower = 3f;
			duckSwimPower = 2f;
			
			Vector3 returnPos = breadDrop.droppedPieces[breadDrop.droppedPieces.Count-1].transform.position;
			returnPos.y = duckTransform.position.y;
			duckTarget.position = duckTransform.position + (returnPos - duckTransform.position).normalized * -3f;
			Debug.Log("DuckScared() so duck target makes us run away");
			StartCoroutine(WaitUntilNotScared(returnPos));
		}
		
		Invoke("ResetIdleAction", idleActionGapTime);
	}
	
	IEnumerator WaitUntilNotScared(Vector3 returnPos) {
		// return duck target
		yield return new WaitForSeconds(4.0f);
		duckTurnPower = 0.08f;
		duckPaddlePower = 1.7f;
		duckSwimPower = 1f;
		duckTarget.position = returnPos;
		Debug.Log("WaitUntilNotScared() so duck target to returnPos");
	}
	
	public void DuckRuffle() {
		// Wings flap on half of the calls; the tail value is 0, 1 or 2.
		int wings = Random.Range(0, 2);
		if(wings == 1)
			animator.SetTrigger("Wings");
		int tail = Random.Range(0,3);
		animator.SetInteger("duckTail", tail);
		if(duckMoveSounds != null)
			duckMoveSounds.PlayOnce();
			
		Invoke("ResetIdleAction", idleActionGapTime);
	}
}
