/*
 * Drives a leaping animation through the Animator. SetLeaping switches the Action parameter and
 * stamps leapSetStartTime. While leaping, Update picks a new random energy target once leaping has
 * lasted over two seconds, at most every three seconds. It then smooths the LeapEnergy parameter
 * toward that target.
 */
using UnityEngine;

public class Leap : MonoBehaviour {
	Transform myTransform;
	Animator animator;

	public bool isLeaping;

	public float leapSetStartTime = -1f;
	public Vector3 leapStartPos;
	public Vector3 leapEndPos;
	public AnimationCurve leapForwardCurve;
	public AnimationCurve leapTurnCurve;

	public float leapTimePercent;
	private Vector3 lastPos;

	public float leapRepeatWaitTime = 0.2f;
	public float leapForwardDistance = 4f;
	public float leapHorizDistance = 2f;
	public float leapVertDistance = 1f;
	public float leapAnimLength = 1.2f;
	public float leapTimer = -1f;
	public float leapStartTime = -1f;

	AC.PlayerInput playerInput;

	public Transform pivot;
	public bool isPlayerControlled;
	public bool shouldControlY;
	public bool isContinuousAim;
	public float x, y, z;

	public Transform leapTarget;

	public float lastLeapChangeTime;

	public float targetLeapEnergy;
	public float currentLeapEnergy;
	float velLeapEnergy;

	void Awake() {
		myTransform = transform;
		animator = GetComponent<Animator>();

		playerInput = GameObject.FindGameObjectWithTag("GameEngine").GetComponent<AC.PlayerInput>();

		isLeaping = false;
		lastLeapChangeTime = 0f;
		targetLeapEnergy = 0f;
		currentLeapEnergy = targetLeapEnergy;
	}

	void Update() {
		if (isLeaping) {
			if (Time.time - leapSetStartTime > 2f &&
				Time.time - lastLeapChangeTime > 3f) {
				NewRandomLeap();
				lastLeapChangeTime = Time.time;
			}

			currentLeapEnergy = Mathf.SmoothDamp(currentLeapEnergy, targetLeapEnergy, ref velLeapEnergy, 0.5f);
			// Writes the parameter only while still converging on the target.
			if (Mathf.Abs(targetLeapEnergy - currentLeapEnergy) > Mathf.Epsilon) {
				animator.SetFloat("LeapEnergy", currentLeapEnergy);
			}
		}
	}

	public void SetLeaping(bool shouldLeap) {
		if (shouldLeap) {
			if (!isLeaping) {
				animator.SetInteger("Action", (int)RadiationAnimal.Primary.LEAP);
			}
			else {
				// Even on a repeated call the start time below is reset, delaying the next random
				// change.
				Debug.LogWarning("Wanted to set leaping when we've already set it");
			}
		}
		else {
			animator.SetInteger("Action", (int)RadiationAnimal.Primary.NONE);
		}
		isLeaping = shouldLeap;
		// Restarting this clock makes Update wait another two seconds before choosing new energy.
		leapSetStartTime = Time.time;
	}

	void NewRandomLeap() {
		// About 2% of draws land above 1; those fire IntroToLeap and leave the current energy
		// target unchanged.
		float energy = Random.Range(0f, 1.02f);

		if (energy > 1f) {
			animator.SetTrigger("IntroToLeap");
		}
		else {
			// Maps 0.25 to 0.75 onto 0 to 1; for example 0.6 gives 0.7. Values below 0.25 clamp to
			// 0 and above 0.75 to 1, so about half the draws give an extreme.
			energy = energy * 2f - 0.5f;
			energy = Mathf.Clamp01(energy);
			targetLeapEnergy = energy;
		}
	}
}
