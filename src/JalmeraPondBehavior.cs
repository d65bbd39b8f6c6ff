/*
 * Drives a character's Animator head-turn and pointing parameters. Every 2–4 s, FixedUpdate picks
 * a random action unless a throw is queued or pending. The chosen action sets from/to values that
 * are tweened over 1 s for the head and 0.5 s for pointing. While autoPoint is set, pointLeftRight
 * tracks the bearing to the duck. Throw waits for its tween to finish, then fires the Animator
 * trigger and sets waitingForThrow, which pauses automatic choices and tracking.
 */
using UnityEngine;

public class JalmeraPondBehavior : MonoBehaviour {

	
	public GameObject breadJalmeraThrows;
	
	public Transform duck;
	
	public float calcAngle = 0f;
	
	/// <summary>
	/// Setters mirror the value into pointX for the inspector, but getters read the Animator, so
	/// the Animator must be fetched first.
	/// </summary>
	private float pointLeftRight {
		set {
			pointX = value;
			animator.SetFloat("pointLeftRight", value);
		}
		get {
			return animator.GetFloat("pointLeftRight");
		}
	}
	private float pointUpDown {
		set {
			pointY = value;
			animator.SetFloat("pointUpDown", value);
		}
		get {
			return animator.GetFloat("pointUpDown");
		}
	}
	private float headLeftRight {
		set {
			headX = value;
			animator.SetFloat("headLeftRight", value);
		}
		get {
			return animator.GetFloat("headLeftRight");
		}
	}
	
	public float pointX;
	public float pointY;
	
	public float headX;
	public float headY;
	
	public float minAngle = 50f;
	public float maxAngle = 104f;
	
	private float time = 0f;
	private float timePoint = 0f;
	
	private float autoChooseTimer = 0f;
	
	private float headLeftRightTo = 0f;
	private float headLeftRightFrom = 0f;
	
	private float pointLeftRightFrom = 0;
	private float pointLeftRightTo = 0;
	private float pointUpDownFrom = 0;
	private float pointUpDownTo = 0;
	
	private bool throwBread = false;
	public bool waitingForThrow = false;
	
	private bool headLeftRightTurning = false;
	
	private Animator animator;
	
	private bool autoPoint = true;
	
	void Awake() {
		animator = GetComponent<Animator>();
		pointLeftRightFrom = pointLeftRight;
		pointUpDownFrom = pointUpDown;
	}
	
	/// <summary>
	/// Compares only the XZ projections, giving 0..180 degrees. The sign comes from the cross
	/// product's y, which is positive when b lies to the right of a seen from above.
	/// </summary>
	float SignedAngle(Vector3 a, Vector3 b) {
		var angle = Vector2.Angle( new Vector2(a.x, a.z), new Vector2(b.x,b.z) );
		return angle * Mathf.Sign(Vector3.Cross(a,b).y);
	}
	
	
	public void LookLeft() {
		time = 0f;
		timePoint = 0f;
		headLeftRightFrom = headLeftRight;
		// Picks a leftward head target between -.1 and -1.1 and lowers the pointing arm.
		headLeftRightTo = Random.Range(-.1f, -1.1f);
		pointLeftRightFrom = pointLeftRight;
		pointLeftRightTo = 0;
		pointUpDownTo = 0;
		headLeftRightTurning = true;
		autoPoint = false;
	}
	
	public void LookRight() {
		time = 0f;
		timePoint = 0f;
		headLeftRightFrom = headLeftRight;
		headLeftRightTo = Random.Range(.1f, 1.1f);
		pointLeftRightFrom = pointLeftRight;
		pointLeftRightTo = 0;
		pointUpDownTo = 0;
		headLeftRightTurning = true;
		autoPoint = false;
	}
	
	/// <summary>
	/// Leaves the timePoint and point targets alone; only the head tween restarts.
	/// </summary>
	public void LookForward() {
		time = 0f;
		headLeftRightFrom = headLeftRight;
		headLeftRightTo = 0f;
		headLeftRightTurning = true;
		autoPoint = true;
	}
	
	/// <summary>
	/// Brings the head and arm to neutral first; the actual trigger fires in FixedUpdate once the
	/// tween ends.
	/// </summary>
	public void Throw() {
		Debug.Log("Throw");
		time = 0f;
		timePoint = 0f;
		pointLeftRightFrom = pointLeftRight;
		pointUpDownFrom = pointUpDown;
		headLeftRightFrom = headLeftRight;
		headLeftRightTo = 0f;
		pointLeftRightTo = 0f;
		pointUpDownTo = 0f;
		throwBread = true;
		autoPoint = false;
		headLeftRightTurning = true;
	}
	
	public void DuplicateAndThrow() {
		if (breadJalmeraThrows != null) {
			// Hands the throw to the bread object by message, if one is assigned.
			breadJalmeraThrows.SendMessage("DuplicateAndThrow");
		}
	}
	
	public void PointAtDuck() {
		autoPoint = true;
	}
	
	public void StopPointing() {
		autoPoint = false;
		time = 0f;
		pointLeftRightFrom = pointLeftRight;
		pointUpDownFrom = pointUpDown;
		pointLeftRightTo = 0f;
		pointUpDownTo = 0f;
	}
	
	public void Clap() {
		animator.SetTrigger("Clap");
	}
	
	public void FixedUpdate() {

		// r is 0..4: 0 looks left, 1 looks right, 2 stops pointing, and 3 or 4 look forward, so
		// forward has a 40% chance.
		if ((autoChooseTimer <= 0f) && !throwBread && !waitingForThrow) {
			autoChooseTimer = Random.Range(2.0f, 4.0f);
			
			int r = Random.Range(0,5);
			
			if (r == 0) {
				LookLeft();
			} else if (r == 1) {
				LookRight();
			} else if (r == 2) {
				StopPointing();
			} else if (r > 2) {
				LookForward();
			}
		}
		
		autoChooseTimer -= Time.deltaTime;
		
		
		if (autoPoint && !waitingForThrow && duck != null) {
			calcAngle = SignedAngle(transform.forward, duck.position - transform.position);
			// Maps calcAngle from 50..104 onto -1..1 (77 gives 0), then eases toward it at 2 *
			// deltaTime.
			pointLeftRight = Mathf.Lerp(pointLeftRight, Mathf.Lerp(-1f, 1f, Mathf.InverseLerp(minAngle, maxAngle, calcAngle)), Time.deltaTime * 2f);
		}
		
		
		// Runs until both timers reach 1; the head takes 1 s and pointing 0.5 s, since timePoint
		// advances twice as fast.
		if ((time < 1) || (timePoint < 1)) {
			
			
			
			if (headLeftRightTurning) {
				headLeftRight = Mathf.Lerp(headLeftRightFrom, headLeftRightTo, time);
			}
			
			
			// While auto-pointing, left-right comes from the duck tracking above, so only up-down
			// is tweened.
			if (autoPoint) {
				pointUpDown = Mathf.Lerp(pointUpDownFrom, pointUpDownTo, timePoint);
			} else {
				pointLeftRight = Mathf.Lerp(pointLeftRightFrom, pointLeftRightTo, timePoint);
				pointUpDown = Mathf.Lerp(pointUpDownFrom, pointUpDownTo, timePoint);
			}

			time += Time.deltaTime;
			timePoint += Time.deltaTime * 2.0f;
			
			
		} else {
			
			// Snaps to exact final values once the tween is over.
			if (headLeftRightTurning) {
				headLeftRight = headLeftRightTo;
				headLeftRightTurning = false;
			}
			
			if (!autoPoint) {
				pointLeftRight = pointLeftRightTo;
				pointUpDown = pointUpDownTo;
			}
			
			
			// Fires once, then waitingForThrow blocks new random actions.
			if (throwBread) {
				Debug.Log("do Throw");
				animator.SetTrigger("Throw");
				throwBread = false;
				waitingForThrow = true;
			}
		}
		
		
		
	}
}
