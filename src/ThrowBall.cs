/*
 * Drives a ball throw tied to Jalmera's animator. FixedUpdate waits for the aim blend tree state and
 * for the transition into the throw blend tree to pass releaseTime. It then detaches the ball,
 * makes it a gravity rigidbody and pushes it along the far, near or exit vector. Update acts while
 * active. It sweeps Jalmera's aim, or nudges it from player input within
 * limits, and fires a throw trigger on a click or at the sweep's end. Far and near throws start
 * their cutscene and send Jalmera a Ready trigger a second later.
 */
using UnityEngine;

public class ThrowBall : MonoBehaviour {
	private AC.Player player;
	private AC.PlayerInput playerInput;

	public Animator jalmeraAnimator;
	private Animator animator;
	public AC.Cutscene cutsceneThrowFar;
	public AC.Cutscene cutsceneThrowNear;

	public Transform ball;

	public float minX;
	public float maxX;
	public float minY;
	public float maxY;
	public bool isActive;

	/// <summary>
	/// Set to 1 for a far throw and 0 for a near one; the throw code compares against exactly 1.
	/// </summary>
	[HideInInspector]
	public float throwDistance;
	private bool exit = false;
	private bool exiting = false;

	public string jalmeraLeftRightParameter = "ThrowLeftRight";
	public string jalmeraUpDownParameter = "ThrowUpDown";
	public Vector3 throwFarVector = Vector3.zero;
	public Vector3 throwNearVector = Vector3.zero;
	public Vector3 throwExitVector = Vector3.zero;

	public string ballLeftRightParameter = "armX";
	public string ballUpDownParameter = "armY";

	public float mecanimFreeAimPower = 7f;

	public float releaseTime = .3f;

	public float throwShortXMax = 0.5f;
	public float throwShortXMin = -0.5f;
	public float throwFarForce = 100f;
	public float throwExitForce = 100f;
	public float throwNearForce = 100f;
	private bool throwing;
	Vector3 lastPosition = Vector3.one;
	/// <summary>
	/// Progress of the exit sweep in seconds. It starts at 1 so no sweep runs until ThrowExit
	/// resets it.
	/// </summary>
	float exitTime = 1f;


	void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, transform.position + (throwFarVector * 3f));
		Gizmos.color = Color.green;
		Gizmos.DrawLine(transform.position, transform.position + (throwNearVector * 3f));
	}

	void Start () {
		// Requires an object tagged Player that has an AC.Player component.
		player = GameObject.FindWithTag("Player").GetComponent<AC.Player>();
		playerInput = AC.KickStarter.playerInput;
		animator = this.GetComponent<Animator>();

		// if we don't have the ball touching the hand just use it's own transform..
		if (ball == null) {
			ball = this.transform;
		}
	}


	public void TurnOn() {
		isActive = true;
	}

	public void TurnOff() {
		isActive = false;
	}

	/// <summary>
	/// Starts a scripted throw. Update sweeps the aim to -1 over a second and then throws long,
	/// with no cutscene.
	/// </summary>
	public void ThrowExit() {
		Debug.Log("ThrowExit");
		exit = true;
		exiting = true;
		isActive = true;
		exitTime = 0;
	}
	
	void FixedUpdate() {
		if (isActive && jalmeraAnimator != null) {

			// Full-path hashes of the aim and throw states on layer 0, compared against the
			// animator's current and next states.
			int pivotState = Animator.StringToHash("Base.ThrowSetBlendTree");
			int throwState = Animator.StringToHash("Base.ThrowBlendTree");

			AnimatorStateInfo currentState = jalmeraAnimator.GetCurrentAnimatorStateInfo(0);
			AnimatorStateInfo nextState = jalmeraAnimator.GetNextAnimatorStateInfo(0);
			AnimatorTransitionInfo transitionState = jalmeraAnimator.GetAnimatorTransitionInfo(0);
			// This is the progress of the current transition, so the release timing below is
			// measured through the blend into the throw state.
			float normalizedTime = transitionState.normalizedTime;

			// Reaching the aim blend tree arms the throw. It stays armed until the release below.
			if (currentState.nameHash == pivotState) {
				throwing = true;
				Debug.Log("Throwing AIM:");
			}

			if (currentState.nameHash == throwState) {
				Debug.Log("Transition: " + normalizedTime);
			}

			if (exit || throwing) {

				// The ball is released only while Jalmera is transitioning into the throw blend tree.
				if (nextState.nameHash == throwState) {
						lastPosition = transform.position;

					
						if (throwing || exit) {
							// With releaseTime 0.3, the ball leaves once the transition is 30
							// percent done. Clearing throwing and isActive makes the release
							// happen only once.
							if (normalizedTime > releaseTime) {
								throwing = false;
								isActive = false;
								Vector3 throwVector;
								if (throwDistance == 1) {
									throwVector = throwFarVector;
								} else {
									throwVector = throwNearVector;

								}
								if (exit) {
									// An exit always counts as far and uses its own vector.
									throwDistance = 1;
									throwVector = throwExitVector;

								}
								Debug.DrawRay(transform.position, throwVector.normalized * 2f, Color.cyan, 10f);
								// The ball becomes a free, solid physics body and is unparented,
								// so it stops following the hand. Its old velocity is cleared
								// before the push.
								GetComponent<Rigidbody>().isKinematic = false;
								GetComponent<Rigidbody>().useGravity = true;
								
								GetComponent<Collider>().isTrigger = false;
								transform.parent = null;
								GetComponent<Rigidbody>().velocity = Vector3.zero;
								GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
								if (exit) {
									// In FixedUpdate, deltaTime is the fixed step, so the impulse
									// is force times that step; the default 100 and a 0.02 step
									// give 2 along the normalized vector.
									GetComponent<Rigidbody>().AddForce(throwVector.normalized * throwExitForce * Time.deltaTime, ForceMode.Impulse);
								} else {
									if (throwDistance == 1f) {
										GetComponent<Rigidbody>().AddForce(throwVector.normalized * throwFarForce * Time.deltaTime, ForceMode.Impulse);
									} else {
										GetComponent<Rigidbody>().AddForce(throwVector.normalized * throwNearForce * Time.deltaTime, ForceMode.Impulse);
									}
								}

								Debug.Log("Throw it now");

								// Exit throws start no cutscene and do not queue Ready.
								if (exit) {

									Debug.Log("Exit");
								} else if (throwDistance == 1f) {
									ThrowFar();
								} else {
									ThrowNear();
								}
							}
						}
				}
			}
		}
	}

	void Update() {
		// While active, aiming and clicking are handled; after ThrowExit the sweep runs instead.
		if (isActive) {

			if (exit && exiting) {
				// Lerp clamps its factor, so the parameter moves from 0 to -1 over one second and
				// then holds at -1.
				jalmeraAnimator.SetFloat(jalmeraLeftRightParameter, Mathf.Lerp(0f, -1f, exitTime));
				exitTime += Time.deltaTime;
			} else {
			// clamp the jalmera's throwing hand Left/Right
			float xVal = Mathf.Clamp(jalmeraAnimator.GetFloat(jalmeraLeftRightParameter) + (playerInput.freeAim.x * mecanimFreeAimPower), minX, maxX);
			// clamp the jalmera's throwing hand Up/Down
			float yVal = Mathf.Clamp(jalmeraAnimator.GetFloat(jalmeraUpDownParameter) + (playerInput.freeAim.y * mecanimFreeAimPower), minY, maxY);

				// Input adds to the current value each frame; with power 7, a freeAim.x of 0.1
				// moves the parameter by 0.7 before clamping to minX..maxX.
				jalmeraAnimator.SetFloat(jalmeraLeftRightParameter, xVal);
				jalmeraAnimator.SetFloat(jalmeraUpDownParameter, yVal);

			if (animator != null) {
				// The ball's own animator gets the scaled input for this frame, not an accumulated
				// value.
				animator.SetFloat(ballLeftRightParameter, (playerInput.freeAim.x * mecanimFreeAimPower));
				animator.SetFloat(ballUpDownParameter, (playerInput.freeAim.y * mecanimFreeAimPower));
			}
			}
			if (( exit && exitTime >= 1f && exiting ) || playerInput.mouseState == AC.MouseState.SingleClick) {
				Debug.Log("Throw it");
				// Beyond throwShortXMax or throwShortXMin the throw counts as far. With the
				// defaults, a left/right value of 0.7 or -0.6 gives throwDistance 1 and 0.2 gives
				// 0. The exit sweep ends at -1, so it reads as far.
				exiting = false;
				// if they click, and throw it..
				throwDistance = jalmeraAnimator.GetFloat(jalmeraLeftRightParameter) > throwShortXMax || jalmeraAnimator.GetFloat(jalmeraLeftRightParameter) < throwShortXMin ? 1 : 0;
				// Both vectors get a sideways z of 0.3 times the aim, for example -0.3 after the
				// exit sweep.
				throwFarVector.z = jalmeraAnimator.GetFloat(jalmeraLeftRightParameter) * 0.3f;
				throwNearVector.z = jalmeraAnimator.GetFloat(jalmeraLeftRightParameter) * 0.3f;

				// if the ball is far, do the long throw, start the cutscene, 
				// start playing the animation
				jalmeraAnimator.SetTrigger(throwDistance == 1f || exit ? "ThrowLong" : "ThrowShort");
				
				// The aim is zeroed once the trigger is set, so the next throw starts centred.
				jalmeraAnimator.SetFloat(jalmeraLeftRightParameter, 0);
				jalmeraAnimator.SetFloat(jalmeraUpDownParameter, 0);
			}
		}
	}

	/// <summary>
	/// Starts the far cutscene and queues Ready a second later; ThrowNear does the same with its
	/// own cutscene.
	/// </summary>
	void ThrowFar() {
		cutsceneThrowFar.Interact();
		Invoke("Ready", 1f);
	}

	void ThrowNear() {
		cutsceneThrowNear.Interact();
		Invoke("Ready", 1f);
	}

	void Ready() {
		jalmeraAnimator.SetTrigger("Ready");
	}

}
