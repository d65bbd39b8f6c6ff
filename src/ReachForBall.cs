/*
 * Reach sets the animator's grab bool and turns on IK that pulls both hands and both feet to the
 * ball position plus offset at full weight. Ticking reach in the Inspector calls Reach once on the
 * next Update. isActive is never cleared in this class, so the IK stays on once reached.
 * OnAnimatorIK is only called for layers with IK Pass enabled.
 */
using UnityEngine;

public class ReachForBall : MonoBehaviour {
	private Animator animator;

	public bool isActive;
	public Transform ball;
	public string ballGrabParameter = "BallGrab";
	public Vector3 offset = Vector3.zero;

	private float t;

	public bool reach;

	private static int couchGrabNameHash = Animator.StringToHash("Base.CouchGrab");
	private static int couchIdleNameHash = Animator.StringToHash("Base.CouchIdle");

	void Awake () {
		animator = GetComponent<Animator>();
	}
	                                                                                                       
	public void Reach() {
		isActive = true;
		animator.SetBool(ballGrabParameter, true);
		Debug.Log("Toby Reach");
	}
	
	// Update is called once per frame
	public void Update () {
		// One-shot flag, reset after firing so Reach runs once per tick.
		if (reach) {
			Reach();
			reach = false;
		}
	}

	void OnAnimatorIK() {
		if (isActive && ball != null) {
			animator.SetIKPosition(AvatarIKGoal.LeftFoot, ball.position + offset);
			animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1.0f);

			animator.SetIKPosition(AvatarIKGoal.LeftHand, ball.position + offset);
			animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1.0f);

			animator.SetIKPosition(AvatarIKGoal.RightFoot, ball.position + offset);
			animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1.0f);

			animator.SetIKPosition(AvatarIKGoal.RightHand, ball.position + offset);
			animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1.0f);
		}
	}
}
