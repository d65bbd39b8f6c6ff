/*
 * Animates four limb targets in looping ellipses and swings, then feeds them to the Animator's IK
 * goals. When isActive, Update places each target at its offset plus a point on an ellipse in the
 * local Y/Z plane, with sine for height and cosine for reach. It also rotates each target about
 * local X by a sine swing added to a base angle, each limb phase-shifted by its own offsets.
 * OnAnimatorIK clamps weight, applies it to all eight IK weights and, when it is above zero,
 * copies the targets' world positions and rotations into the goals.
 */
using UnityEngine;

public class Gallop : MonoBehaviour 
{
    public bool isActive = false;

    public float speed = 2.0f;

	private Animator animator;

    public Transform leftHand;

    public Transform rightHand;

    public Transform leftFoot;

    public Transform rightFoot;

    public Vector3 leftHandOffset = Vector3.zero;
    public Vector3 rightHandOffset = Vector3.zero;
    public Vector3 leftFootOffset = Vector3.zero;
    public Vector3 rightFootOffset = Vector3.zero;
    /// <summary>
    /// Phase offsets are radians added to the sine and cosine arguments; pi on one limb puts it
    /// half a cycle out of step with a limb at 0.
    /// </summary>
    public float leftHandTimeOffset = 0;
    public float rightHandTimeOffset = 0;
    public float leftFootTimeOffset = 0;
    public float rightFootTimeOffset = 0;

    public float handHorizMoveSize = 0.5f;
    public float handVertMoveSize = 0.5f;
    public float footHorizMoveSize = 0.5f;
    public float footVertMoveSize = 0.5f;

    /// <summary>
    /// Base angles in degrees about local X; with 90 and a size of 20, the swing ranges between 70
    /// and 110.
    /// </summary>
    public float leftHandRotOffset = 90;
    public float rightHandRotOffset = 90;
    public float leftFootRotOffset = 90;
    public float rightFootRotOffset = 90;

    public float leftHandRotTimeOffset = 0;
    public float rightHandRotTimeOffset = 0;
    public float leftFootRotTimeOffset = 0;
    public float rightFootRotTimeOffset = 0;

    public float handRotSize = 20.0f;
    public float footRotSize = 20.0f;

    /// <summary>
    /// Shared IK weight for all four goals; values outside 0-1 are clamped at the next IK pass.
    /// </summary>
    public float weight = 0;
    private float lastWeight = 0;

    void Awake()
    {
		// Requires an Animator on the same object, which SetWeights uses immediately.
		animator = GetComponent<Animator>();
        SetWeights();
    }

    // Update is called once per frame
    void Update() 
	{
        if (isActive == true)
        {
            // Positions run on -Time.time while rotations below run on +Time.time. With speed 2, a
            // cycle lasts pi, about 3.14 seconds, and the move sizes are the ellipse's half-height
            // and half-reach.
            Vector3 leftHandPos = new Vector3(0, Mathf.Sin(-Time.time*speed+leftHandTimeOffset)*handVertMoveSize, Mathf.Cos(-Time.time * speed + leftHandTimeOffset) * handHorizMoveSize);
            leftHand.localPosition = leftHandOffset + leftHandPos;
            Vector3 rightHandPos = new Vector3(0, Mathf.Sin(-Time.time * speed + rightHandTimeOffset) * handVertMoveSize, Mathf.Cos(-Time.time * speed + rightHandTimeOffset) * handHorizMoveSize);
            rightHand.localPosition = rightHandOffset + rightHandPos;
            Vector3 leftFootPos = new Vector3(0, Mathf.Sin(-Time.time * speed + leftFootTimeOffset) * footVertMoveSize, Mathf.Cos(-Time.time * speed + leftFootTimeOffset) * footHorizMoveSize);
            leftFoot.localPosition = leftFootOffset + leftFootPos;
            Vector3 rightFootPos = new Vector3(0, Mathf.Sin(-Time.time * speed + rightFootTimeOffset) * footVertMoveSize, Mathf.Cos(-Time.time * speed + rightFootTimeOffset) * footHorizMoveSize);
            rightFoot.localPosition = rightFootOffset + rightFootPos;

            float leftHandRotAmount = Mathf.Sin(Time.time * speed + leftHandRotTimeOffset) * handRotSize;
            leftHand.localRotation = Quaternion.AngleAxis(leftHandRotAmount + leftHandRotOffset, Vector3.right);
            float rightHandRotAmount = Mathf.Sin(Time.time * speed + rightHandRotTimeOffset) * handRotSize;
            rightHand.localRotation = Quaternion.AngleAxis(rightHandRotAmount + rightHandRotOffset, Vector3.right);

            float leftFootRotAmount = Mathf.Sin(Time.time * speed + leftFootRotTimeOffset) * footRotSize;
            leftFoot.localRotation = Quaternion.AngleAxis(leftFootRotAmount + leftFootRotOffset, Vector3.right);
            float rightFootRotAmount = Mathf.Sin(Time.time * speed + rightFootRotTimeOffset) * footRotSize;
            rightFoot.localRotation = Quaternion.AngleAxis(rightFootRotAmount + rightFootRotOffset, Vector3.right);
        }
	}

	/// <summary>
	/// Runs whether or not isActive is set, so a non-zero weight keeps the limbs on the targets
	/// wherever they were left.
	/// </summary>
	void OnAnimatorIK()
	{
        weight = Mathf.Clamp01(weight);

        SetWeights();

        if (weight > 0)
        {
            animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHand.position);
            animator.SetIKPosition(AvatarIKGoal.RightHand, rightHand.position);
            animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFoot.position);
            animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFoot.position);

            animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHand.rotation);
            animator.SetIKRotation(AvatarIKGoal.RightHand, rightHand.rotation);
            animator.SetIKRotation(AvatarIKGoal.LeftFoot, leftFoot.rotation);
            animator.SetIKRotation(AvatarIKGoal.RightFoot, rightFoot.rotation);
        }

        lastWeight = weight;
	}

    void SetWeights()
    {
        animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, weight);
        animator.SetIKPositionWeight(AvatarIKGoal.RightHand, weight);
        animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, weight);
        animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, weight);

        animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, weight);
        animator.SetIKRotationWeight(AvatarIKGoal.RightHand, weight);
        animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, weight);
        animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, weight);
    }
}
