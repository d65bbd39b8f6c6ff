/*
 * Makes a character's hands tread water through Animator IK. Each IK pass pushes the hand targets'
 * rigidbodies with sine-shaped forces, then pins the hand IK goals to those targets at a weight
 * derived from the water's height.
 */
using UnityEngine;

public class MecanimMatcher : MonoBehaviour {
	
	public Transform leftHandTarget;
	public Transform rightHandTarget;
	Animator animator;
	
	// For water surface
	public Transform water;
	public float blendStartHeight = 0.0f;
	public float blendEndHeight;
	public float waterLevel = 0.0f;
	public float weight = 0.0f;
	
	// Offset treading so not all fishermen are in sync
	private float treadingOffset;
	
	// Floaty animation variables
	public float waterTreadingSpeed = 2.0f;
	public float waterTreadingForce = 1.5f;
	public float treadingRadius = 0.7f;
	
	public Transform leftShoulder;
	private Transform leftShoulderTarget;
	private Transform leftShoulderTargetChild;
	public Transform rightShoulder;
	private Transform rightShoulderTarget;
	private Transform rightShoulderTargetChild;
	
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		// A random phase in 0..1 keeps several characters from treading in step.
		treadingOffset = Random.Range(0.0f, 1.0f);
	}
	
	// Floaty treading for use to emulate water movement
	void OnAnimatorIK(int layerIndex) {
		// This equals (Time.time + treadingOffset) * waterTreadingSpeed, so the offset shifts the
		// phase by up to waterTreadingSpeed radians.
		float time = (Time.time * waterTreadingSpeed + treadingOffset*waterTreadingSpeed);
		
		// Floaty arms
		if (leftHandTarget != null) {
			// The hand target is expected to carry a Rigidbody; the force is applied in its local
			// space.
			Rigidbody leftRB = leftHandTarget.GetComponent<Rigidbody>();
			leftRB.AddRelativeForce(
				Mathf.Sin(time) * waterTreadingForce, 
				0.0f, Mathf.Sin(time) * waterTreadingForce, ForceMode.Force);
		}
		if (rightHandTarget != null) {
			Rigidbody rightRB = rightHandTarget.GetComponent<Rigidbody>();
			// The right hand uses a 0.1-radian phase lead and a negated sideways force, so it
			// mirrors the left.
			rightRB.AddRelativeForce(
				Mathf.Sin((time + 0.1f)) * -waterTreadingForce, 
				0.0f, Mathf.Sin(time) * waterTreadingForce, ForceMode.Force);
		}
		
		weight = 1.0f;
		if (water != null)
		{
			waterLevel = water.position.y;
			// InverseLerp clamps to 0..1: start 0, end 2 and water at 0.5 give 0.25; when start
			// equals end it returns 0, which skips the IK below.
			weight = Mathf.InverseLerp(blendStartHeight, blendEndHeight, waterLevel);
		}
		
		if (leftHandTarget != null && weight > 0.0f) {
			animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandTarget.position);
			animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, weight);
			animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandTarget.rotation);
			animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, weight);
		}
		
		if (rightHandTarget != null && weight > 0.0f) {
			animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandTarget.position);
			animator.SetIKPositionWeight(AvatarIKGoal.RightHand, weight);
			animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandTarget.rotation);
			animator.SetIKRotationWeight(AvatarIKGoal.RightHand, weight);
		}
	}
}
