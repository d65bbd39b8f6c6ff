/*
 * Spins this transform around Y at velocity degrees per second. Pushing adds velocity, and near
 * top speed it fills a hop-on meter that runs a cutscene once when full. TurnOn and TurnOffControl
 * swap between pushing and riding values for decay and the speed cap.
 */
using UnityEngine;

public class MerryGoRoundControl : MonoBehaviour {

	private Transform myTransform;
	
	private AC.PlayerInput playerInput;

	public float pushForce = 40f;
	public bool canPush = false;
	
	public float velocityDecayPushing = .42f;
	public float velocityDecayRiding = .02f;
	
	public float velocityDecay = .42f;
	public float velocityMaxTarget;
	public float velocityMaxPushing = 45f;
	public float velocityMaxRiding = 18f;
	
	public float velocity = 0f;
	private float velocityMax;
	
	public float hopOnChargeAmount = 0f;
	public float hopOnChargeTime = 3f;
	
	public bool isCharging = false;
	public bool isCharged = false;
	
	public AC.ActionList cutsceneOnCharged;
	
	private bool wasTouching;
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
		playerInput = AC.KickStarter.playerInput;
	}
	
	// Update is called once per frame
	void Update () {

		
		if (canPush && playerInput != null) {

			// A fresh press or new touch adds five times the push and charge; holding adds one
			// times; no input drains the charge at .3 per second, floored at 0.
			if (OuyaIntegration.GetButtonDown("InteractionA") || (!wasTouching && OuyaIntegration.GetInstance().isTouching)) {
				velocity += pushForce * 5f * Time.deltaTime;
				
				if (isCharging && hopOnChargeAmount < hopOnChargeTime) {
					hopOnChargeAmount += 5f * Time.deltaTime;
				}
			} else if (OuyaIntegration.GetButton("InteractionA") || OuyaIntegration.GetInstance().isTouching) {
				velocity += pushForce * Time.deltaTime;
				
				if (isCharging && hopOnChargeAmount < hopOnChargeTime) {
					hopOnChargeAmount += 1f * Time.deltaTime;
				}
				
			} else {
				hopOnChargeAmount -= .3f * Time.deltaTime;
				
				if (hopOnChargeAmount < 0) {
					hopOnChargeAmount = 0f;
				}
			}
			// Remembers the touch state so a touch counts as a fresh press only on its first
			// frame.
			if (OuyaIntegration.GetInstance().isTouching && !wasTouching) {
				wasTouching = true;
			} else if (!OuyaIntegration.GetInstance().isTouching) {
				wasTouching = false;
			}
		}
		
		// The cap eases toward its target, so switching to riding lowers it gradually from 45 to
		// 18.
		velocityMax = Mathf.Lerp(velocityMax, velocityMaxTarget, 7f * Time.deltaTime);

		
		// Once charged, velocity stops decaying.
		if (!isCharged)
			velocity = Mathf.Lerp(velocity, 0, velocityDecay * Time.deltaTime);			

		if (velocity > velocityMax) {
			velocity = velocityMax;
		}
		
		if (velocity > 0f) {
			myTransform.Rotate(Vector3.up, velocity * Time.deltaTime);
		}
		
		// Charging only counts above 90% of the current cap, for example 40.5 when the cap is 45.
		if (velocity > velocityMax * .9f) {
			isCharging = true;
			
			if (hopOnChargeAmount >= hopOnChargeTime) {
				if (!isCharged) {
					cutsceneOnCharged.Interact();
					isCharged = true;
				}
				
				isCharging = false;
			}
		} else {
			isCharging = false;	
		}
	}
	
	public void TurnOn() {
		velocityDecay = velocityDecayPushing;
		velocityMaxTarget = velocityMaxPushing;
		canPush = true;
	}
	public void TurnOffControl() {
		velocityDecay = velocityDecayRiding;
		velocityMaxTarget = velocityMaxRiding;
		// Clears the meter so a later TurnOn starts charging from zero.
		hopOnChargeAmount = 0f;
		isCharging = false;
		isCharged = false;
		canPush = false;

	}
}
