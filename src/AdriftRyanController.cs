/*
 * Stages the Ryan figure through a sequence of story stages. Each public Move method swaps the
 * animator controller or trigger, pins the object to an offset transform through PositionAtTarget,
 * and tells the Amy and Jalmera controllers where to be. In ukulele mode, Update reads the
 * "InteractionA" button: each strum resets a timeout and picks random Strum and Cords values.
 * Strumming past strumMaxTime, or pausing longer than strumTimeOut, ends the story. The end is
 * reported to AdriftSceneManager once, and only when the jesusLovesMe sound is not playing.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;
using System;
using SYSAZA.Menu;

public class AdriftRyanController : MonoBehaviour {

    public Animator animator = null;
	public Animator ukeAnimator = null;
    public AdriftAmyController amyController;
    public AdriftJalmeraController jalmeraController;

	public Vector3 playerPositionOffset = new Vector3(0,0,0);
	public Vector3 playerEulerOffset = new Vector3(0,0,0);

	public Transform offsetRyanArcade;
	public Transform offsetRyanTsunami;
	public Transform offsetRyanSurface;
	public Transform offsetRyanJesus;
	public Transform offsetRyanUke;
	public Transform offsetRyanBench;
	public Transform offsetJalmeraDock;

	public ManagedSound jesusLovesMe;

    public RuntimeAnimatorController ukeController = null;
    public RuntimeAnimatorController swimController = null;
    public RuntimeAnimatorController benchController = null;

	public bool ukeMode = false;

	public Transform geoArcadeCabinet;
	public float strumTimeOut = 10f;
	public float strumMaxTime = 30f;

	/// <summary>
	/// currentStrumTime counts time since the first strum after Uke, and timeOut counts down from
	/// strumTimeOut after each button press.
	/// </summary>
	public float currentStrumTime = 0;
	public float timeOut = 0;
	private bool strummed = false;

	private bool storyEnded = false;

    /// <summary>
    /// Starts hidden with the swim controller and a 90 degree yaw on the animated child. Uke and
    /// MoveToBenchOffset later swap controllers and reset that angle.
    /// </summary>
    void Start() {
        animator.gameObject.SetActive(false);
        animator.runtimeAnimatorController = swimController;
        animator.transform.localEulerAngles = new Vector3(0, 90, 0);
		ukeMode = false;
		ukeAnimator.SetInteger("play", 0);
    }

    public void MoveToArcadeOffset() {

        this.GetComponent<PositionAtTarget>().target = offsetRyanArcade;
        this.GetComponent<PositionAtTarget>().TurnOnPosition();

		this.animator.gameObject.SetActive(true);
		animator.SetTrigger("Reaching");
    }

	public void MoveArcadeOutOfWay(){
		// Pushes the cabinet and Ryan's arcade offset 2 units further from the camera over 1
		// second, each along its own horizontal direction from the camera. Zeroing y keeps their
		// heights, so a cabinet 3 units away ends 5 units away.
		Vector3 boxFacing = geoArcadeCabinet.position - Camera.main.transform.position;
		boxFacing.y = 0;

		Vector3 ryanFacing = offsetRyanArcade.position - Camera.main.transform.position;
		ryanFacing.y = 0;

		Vector3 endBoxPosition = geoArcadeCabinet.position + boxFacing.normalized * 2;
		Vector3 endRyanPosition = offsetRyanArcade.position + ryanFacing.normalized * 2;

		HOTween.To(geoArcadeCabinet, 1, new TweenParms().Prop("position", endBoxPosition).Ease(EaseType.EaseInOutSine));
		HOTween.To(offsetRyanArcade, 1, new TweenParms().Prop("position", endRyanPosition).Ease(EaseType.EaseInOutSine));
	}

    public void MoveToTsunamiOffset() {

		this.GetComponent<PositionAtTarget>().target = offsetRyanTsunami;
		this.GetComponent<PositionAtTarget>().TurnOnPosition();

		this.animator.gameObject.SetActive(true);
        animator.SetTrigger("Treading");
    }

	public void Sink()
	{
		animator.SetTrigger("Sinking");
		Debug.Log("Sinking");
		this.GetComponent<PositionAtTarget>().TurnOffPosition();
	}

    public void MoveToSwimOffset() {
        this.animator.gameObject.SetActive(true);
        animator.SetTrigger("Treading");

        transform.position = offsetRyanSurface.position;
        transform.rotation = offsetRyanSurface.rotation;

        jalmeraController.MoveToSwimOffset();
        amyController.MoveToSwimOffset();
    }

	public void MoveSwimOffsetIn()
	{
		// HOTween.From starts the object 1 unit above its current position and eases it back down
		// over 2 seconds.
		HOTween.From(transform, 2f, new TweenParms().Prop("position", transform.position + Vector3.up).Ease(EaseType.EaseInOutSine));
	}

    public void Uke() {

        this.animator.gameObject.SetActive(true);
        animator.runtimeAnimatorController = ukeController;
        animator.transform.localEulerAngles = new Vector3(0, 0, 0);

        this.GetComponent<PositionAtTarget>().target = offsetRyanUke;
        this.GetComponent<PositionAtTarget>().TurnOnPosition();

		ukeMode = true;

		ukeAnimator.SetInteger("play", 1);

		currentStrumTime = 0;
        // Integer Random.Range excludes the upper bound, so Strum is 1, 2 or 3. The Cords call in
        // Update uses the integer overload too and yields 1 to 5.
        animator.SetInteger("Strum", UnityEngine.Random.Range(1, 4));
    }

    public void LookUp() {
		
        // Stopping by name first restarts the fade from 0 rather than running two coroutines on
        // layer 3 at once.
        StopCoroutine("DoLookup");
		StartCoroutine("DoLookup");
	}

	public IEnumerator DoLookup() {
		float t = 0;
		// Raises animator layer 3's weight from 0 over about 2 seconds. The loop exits once t
		// reaches 1, so the last weight written is the final value below 1.
		while (t < 1) {
			animator.SetLayerWeight(3, t);
			t += Time.deltaTime / 2f;
			yield return null;
		}
	}

    public void PutDownUke()
    {
		ukeAnimator.SetInteger("play", 0);
        this.animator.gameObject.SetActive(false);
        this.GetComponent<PositionAtTarget>().target = null;
		this.GetComponent<PositionAtTarget>().TurnOffPosition();
    }

    public void MoveToBenchOffset() {

		this.animator.gameObject.SetActive(true);
		transform.parent = null;

        this.transform.GetComponent<PositionAtTarget>().target = offsetRyanBench;
        this.transform.GetComponent<PositionAtTarget>().TurnOnPosition();
        animator.runtimeAnimatorController = benchController;
        animator.transform.localRotation = Quaternion.identity;
        // Playing by hash jumps straight into the "Bench" state of the newly assigned controller
        // instead of waiting for a trigger.
        animator.Play(Animator.StringToHash("Bench"));

		amyController.MoveToBenchOffset(offsetRyanBench);
		jalmeraController.MoveToBenchOffset();
    }

	public void TurnOff()
	{
		this.animator.gameObject.SetActive(false);
		amyController.TurnOff();
		jalmeraController.TurnOff();
	}

    void Update() {
		// storyOver is recomputed every frame. Once timeOut is negative or the strum time has
		// passed the maximum, it stays true each frame, so the end fires on the first frame the
		// sound is not playing.
		bool storyOver = false;

		if (ukeMode) {
			
			if (OuyaIntegration.GetButtonDown("InteractionA")) {

				strummed = true;
				timeOut = strumTimeOut;
				animator.SetInteger("Strum", UnityEngine.Random.Range(1, 4));
				animator.SetFloat("Cords", UnityEngine.Random.Range(1, 6));
			}
			
			if (strummed) {
				// Feet swings between 0 and 1 with a period of about 6.28 seconds.
				animator.SetFloat("Feet", (Mathf.Sin(Time.time) + 1) * .5f);
			}
			if (strummed && !storyEnded) {
				
				currentStrumTime += Time.deltaTime;
				if (currentStrumTime >= strumMaxTime) {
					storyOver = true;
				}
			
				timeOut -= Time.deltaTime;
				if (timeOut < 0) {
					storyOver = true;
				}
			}
		}
		
		// A null jesusLovesMe source blocks the end entirely. storyEnded limits the report to one
		// call.
		if (storyOver && !storyEnded && jesusLovesMe.source != null && !jesusLovesMe.source.isPlaying) {

			ukeMode = false;

			storyEnded = true;
			AdriftSceneManager.Instance.JesusStoryEnd();
		}
    }

	/// <summary>
	/// Ryan is moved to the Jesus offset by position only, and Jalmera is handed the dock
	/// transform.
	/// </summary>
	public void MoveToSurfaceOffset(){
		transform.position = offsetRyanJesus.position;
		this.animator.gameObject.SetActive(true);

		animator.SetTrigger("Treading");
		jalmeraController.MoveToSurfaceOffset(offsetJalmeraDock);
		amyController.MoveToSurfaceOffset();

		Debug.Log("MOVE TO SURFACE OFFSET");
	}
}
