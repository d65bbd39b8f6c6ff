/*
 * Drives a character's Animator and the limits on KickStarter.sysazaFPS. Each Update eases the
 * player's normalized move speed into WalkSpeed and sets Walk. It calls ClampX, ClampY or UnClamp
 * when walking starts or slows, and flags sitting states from animator hashes. Sit and SitNoCamera
 * run doSit, which moves the body onto sitMarker and, unless noCamera is set, lerps the camera
 * rotation toward a pose taken from the neck object. Inspector trigger booleans fire actions once,
 * and the look tweens drive the layer 1 weight through weight.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RyanDehydrationControl : MonoBehaviour
{
	private Animator animator;
	public bool isSitting;
	public bool isSittingIdle;
    
	public bool triggerWalk;
	public bool triggerStop;
	public bool triggerSit;
	public bool triggerGetUp;
	public bool triggerRaiseArm;
	public bool triggerLowerArm;
	public bool triggerLookRight;
	public bool triggerLookAhead;

	public bool isActivelySittingDown;

	public bool isWalking;

	public float walkSpeed;

    public float minWalkSpeed;
	public float maxWalkSpeed = 1f;
    /// <summary>
    /// Easing applied in doSit to the progress values t and t2, which run from 0 to 1.
    /// </summary>
    private TweenVar tween = new TweenVar(0f, 1f, 1f, EaseType.EaseOutSine);

    /// <summary>
    /// Compared in Update with the current state and transition hashes to set isActivelySittingDown
    /// and isSittingIdle.
    /// </summary>
    private int hashSitDown = Animator.StringToHash("Base Layer.sitDown");
    private int hashSitPose = Animator.StringToHash("Base Layer.SitPoseBlend");
    private int hashStandUp = Animator.StringToHash("Base Layer.standUp");
    private int hashIdlesit = Animator.StringToHash("Base Layer.Idlesit");
    private int hashTransIdleSitDown = Animator.StringToHash("Base Layer.Idle -> Base Layer.sitDown");
    private int hashTransSitDownIdleSit = Animator.StringToHash("Base Layer.sitDown -> Base Layer.SitPoseBlend");
    private int hashTransIdlesitStandUp = Animator.StringToHash("Base Layer.SitPoseBlend -> Base Layer.standUp");
    private int hashTransStandUpIdle = Animator.StringToHash("Base Layer.standUp -> Base Layer.Idle");

	public AC.Marker sitMarker;

	/// <summary>
	/// First object tagged DehydrationNeck, or null if there is none. doSit reads it, so sitting
	/// needs such an object in the scene.
	/// </summary>
	private GameObject neck;

	public bool noCamera;

	/// <summary>
	/// True while doSit runs, which holds isActivelySittingDown true.
	/// </summary>
	private bool doSitting;

	/// <summary>
	/// Tweened to 1 by LookRight and to 0 by LookAhead, and copied to layer 1 on each tween update.
	/// ShrinkHead and RestoreHead set the same layer weight, so whichever writes last wins.
	/// </summary>
	public float weight;

	public float acceleration;

	public bool isShrunk;

    /// <summary>
    /// Smooths the normalized walk speed before it reaches the Animator.
    /// </summary>
    TweenVar update = new TweenVar(0f, 1f, 1f);

    float lastWalkSpeed;

	public RyanDehydrationControl ()
	{
	}

	void Awake ()
	{
		animator = GetComponent<Animator> ();
        if ((GameObject.FindGameObjectsWithTag("DehydrationNeck").Length > 0))
        {
            neck = GameObject.FindGameObjectsWithTag("DehydrationNeck")[0];
        }
	}

	void Start ()
	{
		isSitting = true;
		Singleton<DehydrationSceneManager>.Instance.DockCamera ();
	}

	public void Walk ()
	{
		isWalking = true;
		if (animator.GetInteger ("Walk") != 1)
			animator.SetInteger ("Walk", 1);
	}

	public void StopWalk ()
	{
		if (animator.GetInteger ("Walk") == 1)
		{
			isWalking = false;
			animator.SetInteger ("Walk", 0);
		}
	}

	public void Sit ()
	{
		noCamera = false;
		StopCoroutine ("doSit");
		// Restarting by name stops any earlier sit before starting again.
		StartCoroutine ("doSit");
	}
    public void SitNormal()
    {
        animator.SetFloat("SitPose", 0f);
    }
	public void SitJuice()
	{
		animator.SetFloat ("SitPose", 1f);
	}

	public void SitVomit()
	{
		animator.SetFloat ("SitPose", 3f);
	}

    public void SitPrayer()
    {
        animator.SetFloat("SitPose", 4f);
    }

	public void SitEnd()
	{
		animator.SetTrigger ("SitEnd");
	}

	public void SitNoCamera ()
	{
		noCamera = true;
		StopCoroutine ("doSit");
		StartCoroutine ("doSit");
	}

	/// <summary>
	/// Finds the camera target without a visible change. Within one frame it poses the body at the
	/// marker rotation, turns the neck -45 degrees about up and 20 degrees about right, reads the
	/// neck rotation, then restores both. Free-aim stays locked until the end.
	/// </summary>
	public IEnumerator doSit ()
	{
		doSitting = true;
		float t = 0f;
		Vector3 fromPosition = transform.position;
		Quaternion fromRotation = transform.rotation;
		AC.KickStarter.playerInput.SetFreeAimLock (true);
		float t2 = 0f;
		Quaternion oldRotation = transform.rotation;
		transform.rotation = sitMarker.transform.rotation;
		Quaternion oldNeckRotation = neck.transform.rotation;
		neck.transform.rotation *= Quaternion.AngleAxis(-45, Vector3.up);
		neck.transform.rotation *= Quaternion.AngleAxis(20, Vector3.right);
		Quaternion toRot = neck.transform.rotation;
		neck.transform.rotation = oldNeckRotation;
		transform.rotation = oldRotation;
		Quaternion fromRot = AC.KickStarter.sysazaFPS.fpCam.transform.rotation;
		// t grows at half speed, so it takes 2 seconds. t2 starts once t passes 0.2, at 0.4
		// seconds, so the loop ends after about 2.4 seconds.
		while (t < 1f || t2 < 1f)
		{
			t += Time.deltaTime / 2f;
			if (t > 0.2f)
				t2 += Time.deltaTime / 2f;
			transform.position = Vector3.Lerp (fromPosition, sitMarker.transform.position, tween.Update (t));
			transform.rotation = Quaternion.Lerp (fromRotation, sitMarker.transform.rotation, tween.Update (t));
			if(!noCamera)
			{
				Quaternion rot = Quaternion.Lerp(fromRot, toRot, tween.Update (t2));
				AC.KickStarter.sysazaFPS.SetCameraRotationX(rot);
				AC.KickStarter.sysazaFPS.SetCameraRotationY(rot);
			}
			yield return null;
		}
		t = 0f;
		fromRot = AC.KickStarter.sysazaFPS.fpCam.transform.rotation;
		// The second phase starts the sit animation and, over 1 second, turns the camera to the
		// neck's rotation at the new position, then calls ClampX(-80, 80).
		toRot = neck.transform.rotation;
        animator.SetInteger ("Sit", 1);
        if(!noCamera)
        {
            while (t < 1f)
            {
                t += Time.deltaTime;
                Quaternion rot = Quaternion.Lerp(fromRot, toRot, tween.Update(t));
                AC.KickStarter.sysazaFPS.SetCameraRotationX(rot);
                AC.KickStarter.sysazaFPS.SetCameraRotationY(rot);
                yield return null;
            }
            AC.KickStarter.sysazaFPS.ClampX(-80, 80);
        }
        AC.KickStarter.playerInput.SetFreeAimLock(false);
        doSitting = false;
        isSitting = true;
	}

	public void ReturningFromOutside ()
	{
		LookRight ();
		Vector3 newForward = -transform.forward;
		// Turns the body 180 degrees over 2 seconds. Calling LookAhead after 1 second kills the
		// look-right tween halfway and eases weight back to 0.
		HOTween.To (transform, 2f, new TweenParms ().Prop ("rotation", Quaternion.LookRotation(newForward)).Ease (EaseType.EaseInOutSine));
		Invoke ("LookAhead", 1f);
	}

	public void GetUp ()
	{
		if (animator.GetInteger ("Sit") == 1)
		{
			isSitting = false;
			animator.SetInteger ("Sit", 0);
		}
	}

	public void RaiseArm ()
	{
		animator.SetInteger ("RaiseLowerArm", 1);
	}

	public void LowerArm ()
	{
		if (animator.GetInteger ("RaiseLowerArm") == 1)
			animator.SetInteger ("RaiseLowerArm", 0);
	}

	public void ShrinkHead ()
	{
		isShrunk = true;
		animator.SetLayerWeight (1, 1f);
		animator.SetInteger ("HeadScale", 0);
	}

	public void RestoreHead ()
	{
		isShrunk = false;
		animator.SetLayerWeight (1, 0f);
		animator.SetInteger ("HeadScale", 1);
	}

	public void LookRight ()
	{
		HOTween.Kill ("DehydrationLook");
		HOTween.To (this, 2f, new TweenParms ().Prop ("weight", 1f).Id("DehydrationLook").Ease (EaseType.EaseInOutSine).OnUpdate (OnUpdateTurn));
	}

	public void LookAhead ()
	{
		HOTween.Kill ("DehydrationLook");
		HOTween.To (this, 2f, new TweenParms ().Prop ("weight", 0f).Id("DehydrationLook").Ease (EaseType.EaseInOutSine).OnUpdate (OnUpdateTurn));
	}

	public void OnUpdateTurn (TweenEvent data)
	{
		animator.SetLayerWeight (1, weight);
	}

	void Update ()
	{
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo (0);
		AnimatorTransitionInfo transState = animator.GetAnimatorTransitionInfo (0);
        isActivelySittingDown = (stateInfo.nameHash == hashSitDown || stateInfo.nameHash == hashStandUp || stateInfo.nameHash == hashSitPose
            || transState.nameHash == hashTransIdleSitDown || transState.nameHash == hashTransSitDownIdleSit || transState.nameHash == hashTransIdlesitStandUp
            || transState.nameHash == hashTransStandUpIdle || doSitting);
        isSittingIdle = stateInfo.nameHash == hashIdlesit;
        // Get walk info
        walkSpeed = AC.KickStarter.player.GetMoveSpeed();
		// Grows to the fastest speed seen and never shrinks, so the normalized value stays between
		// 0 and 1. With min 0, max 1 and speed 2, max becomes 2 and the value is 1.
		maxWalkSpeed = Mathf.Max(maxWalkSpeed, walkSpeed);
        walkSpeed = update.Update(Mathf.InverseLerp(minWalkSpeed, maxWalkSpeed, walkSpeed));
        animator.SetFloat("WalkSpeed", walkSpeed);
        // Difference of the eased speeds between frames; a negative value means the character is
        // slowing.
        acceleration = walkSpeed - lastWalkSpeed;
        lastWalkSpeed = walkSpeed;
        
		if (walkSpeed > 0f)
		{
            // The clamps apply only on the first walking frame, because isWalking is set just
            // below. Slowing below 0.2 calls UnClamp but restores the ClampY limit.
            if (!isWalking)
            {
                AC.KickStarter.sysazaFPS.ClampX(-70, 70);
                AC.KickStarter.sysazaFPS.ClampY(-70, 60);
            }
            else if (walkSpeed < 0.2f && acceleration < 0)
            {
                AC.KickStarter.sysazaFPS.UnClamp();
                AC.KickStarter.sysazaFPS.ClampY(-70, 60);
            }

			if (animator.GetInteger ("Walk") != 1)
				animator.SetInteger ("Walk", 1);
			isWalking = true;
		} else
		{
            if (isWalking)
            {
                AC.KickStarter.sysazaFPS.UnClamp();
                AC.KickStarter.sysazaFPS.ClampY(-70, 60);
            }
            if (animator.GetInteger ("Walk") != 0)
				animator.SetInteger ("Walk", 0);
			isWalking = false;
		}

		// Each trigger is cleared after firing, so setting one runs its action once. Walk and
		// StopWalk hold only until the speed check at the top of the next Update sets Walk again.
		if (triggerWalk)
		{
			triggerWalk = false;
			isWalking = true;
			Walk ();
		}
		if (triggerStop)
		{
			triggerStop = false;
			isWalking = false;
			StopWalk ();
		}
		if (triggerSit)
		{
			triggerSit = false;
			Sit ();
		}
		if (triggerGetUp)
		{
			triggerGetUp = false;
			GetUp ();
		}
		if (triggerRaiseArm)
		{
			triggerRaiseArm = false;
			RaiseArm ();
		}
		if (triggerLowerArm)
		{
			triggerLowerArm = false;
			LowerArm ();
		}
		if (triggerLookRight)
		{
			triggerLookRight = false;
			LookRight ();
		}
		if (triggerLookAhead)
		{
			triggerLookAhead = false;
			LookAhead ();
		}	
	}
}
