/*
 * Runs a ride mini-game as a state machine that moves Idle, then Start (the CallForth intro), then
 * SelectAnimal, then Mount, Leaping and Return. Each frame Update moves a reticle from the cursor
 * axes and updates every animal. Pointing toward an animal charges its orderLerp, which controls
 * its visibility, its skeletal lines and its star spread. Pressing the button on the star map's
 * selected animal runs StartLeaping, which moves Jalmera onto that animal and starts its Leap. A
 * ride ends through StopLeaping once the animal's orderLerp drains below 0.75. Once four different
 * animals have been ridden, a hum crossfade starts, and the end cutscene follows at the next
 * ride's end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;

public class RadiationGame : MonoBehaviour {
	
	/// <summary>
	/// Reticle and animal handling stay off in Idle and Start.
	/// </summary>
	public enum State {
		Idle,
		Start,
		SelectAnimal,
		Mount,
		Leaping,
		Return
	};
	
	public State gameState = State.Idle;
	public RadiationMusic radMusic;
	public StarMap starMap;
	public RadiationJalmera radJalmera;
	public Animator lionStatueAnimator;
	
	public RadiationAnimal[] radAnimals;
	public RadiationAnimal ridingAnimal;
	public Transform[] animals;
	public Transform reticle;
	/// <summary>
	/// Index of the highest-numbered animal currently leaping, or -1 when none is.
	/// </summary>
	public int leapingID = -1;
	public float animalChargeRate = 0.25f;
	/// <summary>
	/// Rate per second at which the ridden animal's orderLerp drains while leaping.
	/// </summary>
	public float animalReducePowerForGame = 0.03f;
	
	public bool[] isLeapings;
	private Flip flip;
	/// <summary>
	/// Cursor accumulators, each clamped to -1..1.
	/// </summary>
	public float x, y;
	public Vector2 reticlePos = Vector2.zero;
	
	private Transform reticleChild;
	private Gallop[] gallops;
	private Leap[] leaps;
	private SkeletalLines skeletalLines;
	private SpiritParticles spiritParticles;
	public float freeAimPower = 10;
	
	public AC.ActionList endCutscene;
	
	public ManagedSound amyHum;
	private bool hummingTransitionStarted = false;
	public float humTransitionTime = 6;
	
	/// <summary>
	/// Holds 1 for each animal that has been mounted, so the sum counts different animals, not
	/// rides.
	/// </summary>
	private int[] animalLeapState = new int[4];
	
	public void Awake() {
		
		if(skeletalLines == null) { skeletalLines = Camera.main.GetComponent<SkeletalLines>(); }
		if(spiritParticles == null) { spiritParticles = Camera.main.GetComponent<SpiritParticles>(); }
		
		// Every animal is assumed to have at least as many particle joints as the first one,
		// because that count sizes the loop below.
		var particleJoints = animals[0].GetComponent<RadiationAnimal>().particleJoints;
		int particleJointsLen = particleJoints.Length;
		var animalsLen = animals.Length;
		var totalParticleTargetsLen = animalsLen * particleJointsLen;
		spiritParticles.targets = new Transform[totalParticleTargetsLen];
		
		radAnimals = new RadiationAnimal[animalsLen];
		gallops = new Gallop[animalsLen];
		leaps = new Leap[animalsLen];
		isLeapings = new bool[animalsLen];
		for(int i=0; i<animalsLen; i++) {
			var r = animals[i].GetComponent<RadiationAnimal>();
			r.isCreated = false;
			radAnimals[i] = r;
			radAnimals[i].id = i;
			
			for(var j=0; j<particleJointsLen; j++) {
				// Flattened index: with 3 joints, animal 2's joint 1 lands at 2*3+1 = 7.
				spiritParticles.targets[(i*particleJointsLen)+j] = r.particleJoints[j];
			}
			
			gallops[i] = r.GetComponent<Gallop>();
			leaps[i] = r.GetComponent<Leap>();
			
			if(leaps[i] != null) {
				isLeapings[i] = leaps[i].isLeaping;
			} else {
				isLeapings[i] = false;
			}
		}
		
		reticlePos = Vector2.zero;
		
		reticleChild = reticle.GetChild(0);
		// The reticle starts flattened to zero height and is grown by doGrowReticle during the
		// intro.
		reticleChild.localScale = new Vector3(1,0,1);
		
		leapingID = -1;
		
		hummingTransitionStarted = false;
		
		gameState = State.Idle;
	}
	
	public void CallForth() {
		StartCoroutine("doCallForth");
	}
	
	/// <summary>
	/// Intro sequence. It shows Jalmera, raises the stars, eases Jalmera and the animals up while
	/// spinning Jalmera down from 50x speed, triggers the statue's jump, and scales the stars in.
	/// Gameplay then opens in SelectAnimal.
	/// </summary>
	IEnumerator doCallForth() {		
		gameState = State.Start;

		radJalmera.gameObject.SetActive(true);
		var jalmeraSkin = radJalmera.GetComponentInChildren<SkinnedMeshRenderer>();
		jalmeraSkin.enabled = false;
		radJalmera.centerElevationScale = 0;
		
		radJalmera.UpdateJalmeraElevation();
		
		yield return null;

		radJalmera.Parent(0);
		
		starMap.GetComponent<SpawnOnCircle>().starRiseInSeconds = 6;
		starMap.GetComponent<SpawnOnCircle>().StarRise();
		
		yield return null;
		
		for(var animalIndex=0; animalIndex<animals.Length; animalIndex++) {
			starMap.ExplodeAnimal(animalIndex, Vector3.zero, 6f);
		}
		
		yield return null;

		var t = 0f;
		var origRotSpeed = radJalmera.centerRotSpeed;
		
		var tweenJalmera = new TweenVar(0,1f,1, EaseType.EaseOutBack);
		var tween2 = new TweenVar(radJalmera.centerRotSpeed * 50, origRotSpeed, 1f, EaseType.EaseOutSine);
		
		GrowReticle();
		
		radMusic.StartMusic();
		
		while(t < 1) {
			radJalmera.centerElevationScale = tweenJalmera.Update(t);
			
			for(int i=0;i<radAnimals.Length;i++) {
				radAnimals[i].elevationScale = tweenJalmera.Update(t);
			}
				
			radJalmera.centerRotSpeed = tween2.Update(t);
			
			// Advances by a quarter of deltaTime, so this loop lasts about 4 seconds.
			t += (Time.deltaTime/4f);
			
			yield return null;
			
			// The skin is shown only after the first frame of the rise, once the elevation has
			// been applied.
			jalmeraSkin.enabled = true;
		}
		
		yield return new WaitForSeconds(3);
		
		lionStatueAnimator.SetTrigger("Jump");
		
		yield return new WaitForSeconds(4);
		
		skeletalLines.enabled = true;
		
		t = 0;
		var tweenStars = new TweenVar(0, 1f, 2f, EaseType.EaseOutSine);
		while (t < 1) {
			
			for(int i=0;i<radAnimals.Length;i++) {
				radAnimals[i].particleSystemScale = tweenStars.Update(t);
			}
			
			t += Time.deltaTime;
			yield return null;
		}
		// The stars are forced to full scale after the loop, whatever the tween reached.
		for(int i=0;i<radAnimals.Length;i++) {
			radAnimals[i].particleSystemScale = 1;
		}
		
		radJalmera.centerElevationScale = 1;
		radJalmera.centerRotSpeed = origRotSpeed;
		
		// From here Update starts moving the reticle and charging animals.
		gameState = State.SelectAnimal;
		
		yield return new WaitForSeconds(4);
		
		lionStatueAnimator.gameObject.SetActive(false);
	}
	
	public void ShowAnimals()
	{
		for(int i=0;i<radAnimals.Length;i++) {
			var radAnimal = radAnimals[i];
			
			radAnimal.rend.enabled = true;
			radAnimal.rend.material.SetFloat("_Alpha", 0);
		}
	}
	
	public void TakeCamera() {
		x = 0f;
		y = 0f;
	}
	
	public void Update() {
		ManageReticle();
		ManageAnimals();
		
		// Once any animal has been ridden, Return falls straight back to SelectAnimal on the next
		// frame.
		if(GetLeapCount() > 0) {
			if(gameState == State.Return || gameState == State.SelectAnimal) {
				gameState = State.SelectAnimal;
			}
		}
	}
		
	void ManageReticle() {
		
		// The axis is integrated over time; at full deflection, freeAimPower 10 and dt 0.016 the
		// step is 0.16 per frame, so going from 0 to 1 takes about 7 frames.
		x = Mathf.Clamp(x + (OuyaIntegration.GetAxis("CursorHorizontal") * freeAimPower * Time.deltaTime), -1, 1);
		y = Mathf.Clamp(y + (OuyaIntegration.GetAxis("CursorVertical") * freeAimPower * Time.deltaTime), -1, 1);
		
		if(!(gameState == State.Idle || gameState == State.Start)) {
		
			leapingID = -1;
			for(int i=0; i<isLeapings.Length; i++) {
				if(isLeapings[i]) {
					leapingID = i;
				}
			}
			
			if(leapingID >= 0) {
				radJalmera.leanPos.x = x;
			}
			
			reticlePos = new Vector2(x,y);
			
		}
		
		// Keeps the reticle inside a circle; e.g. (1,1) becomes about (0.707,0.707), then scaling
		// by 0.45 gives a radius of at most 0.45.
		var clampedReticlePos = Vector2.ClampMagnitude(reticlePos, 1f);
		var reticleGameplayPos = new Vector3(clampedReticlePos.x * 0.45f, clampedReticlePos.y * 0.45f, -0.01f);
		
		if(!(gameState == State.Idle || gameState == State.Start)) {		
			if(!reticle.gameObject.activeSelf) {
				reticle.gameObject.SetActive(true);
			}
					
			reticle.localPosition = reticleGameplayPos;
		} else if(reticle.gameObject.activeSelf) {
			reticle.gameObject.SetActive(false);
		}
		
		// StarMap gets the position even in Idle and Start, where reticlePos keeps its last value.
		starMap.reticlePos = reticleGameplayPos;
		
	}
	

	
	void ManageAnimals() {
		if(!(gameState == State.Idle || gameState == State.Start)) {

			for(int i=0; i<radAnimals.Length; i++) {
				var radAnimal = radAnimals[i];
				
				float orderLerp = radAnimal.orderLerp;
				
				bool orderOn = false;
				
				// Dead zone: an axis must pass ±0.2 before it charges anything.
				float err = 0.2f;
				
				// Direction map: animal 0 up, 1 left, 2 down, 3 right. The animal currently
				// leaping never charges.
				if(i != leapingID) {
					if(i==0) {
						if(reticlePos.y > err) {
							orderLerp += Mathf.Abs(reticlePos.y) * Time.deltaTime * animalChargeRate;
							orderOn = true;
						}
					
					} else if(i==1) {
						if(reticlePos.x < -err) {
							orderLerp += Mathf.Abs(reticlePos.x) * Time.deltaTime * animalChargeRate;
							orderOn = true;
						}
					
					} else if(i==2) {
						if(reticlePos.y < -err) {
							orderLerp += Mathf.Abs(reticlePos.y) * Time.deltaTime * animalChargeRate;
							orderOn = true;
						}
					
					} else if(i==3) {
						if(reticlePos.x > err) {
							orderLerp += Mathf.Abs(reticlePos.x) * Time.deltaTime * animalChargeRate;
							orderOn = true;
						}
					}
				}
			
				// Animals not being ridden, including the one being charged, also drain 0.2/s; at
				// full deflection the net charge is 0.25 - 0.2 = 0.05/s, about 20 s from 0 to 1.
				if(radAnimal != ridingAnimal) orderLerp -= Time.deltaTime * 0.2f;
				else if(gameState == State.Leaping) orderLerp -= Time.deltaTime * animalReducePowerForGame;
				else if(gameState == State.Return) {
					// Lerp with factor 1 returns 0, so this drops the value to zero at once.
					orderLerp = Mathf.Lerp(orderLerp, 0, 1);
				}
				
				orderLerp = Mathf.Clamp01(orderLerp);
				
				if (starMap != null && starMap.gameObject.activeSelf) {
					if(orderOn) {
						starMap.lerps[i] = 1;
					} else {
						starMap.lerps[i] = 0;
					}
				}
				
				
				// Target alpha is -0.4 at orderLerp 0 and 1.0 at 1, crossing zero near 0.29; the
				// shader value moves 10% of the way toward it each frame.
				float alpha = Mathf.Lerp(radAnimal.rend.material.GetFloat("_Alpha"), orderLerp*1.4f - 0.4f, 0.1f);
				radAnimal.rend.material.SetFloat("_Alpha", alpha);
				
				if(skeletalLines != null && skeletalLines.alphas.Length != 0) {
					// Lines stay faintly visible at 0.2 even when uncharged.
					skeletalLines.alphas[i] = Mathf.Lerp(0.2f, 1f, orderLerp);
				}
				
				radAnimal.orderLerp = orderLerp;
				
				if(leaps[i] != null) {
					isLeapings[i] = leaps[i].isLeaping;
					
					if(isLeapings[i]) {
						if(gameState == State.Leaping) {
							// Starting from 1 and draining at 0.03/s, the ride lasts about 8.3 s.
							// StopLeaping runs up to its first yield straight away, so the state
							// becomes Return and this branch fires only once.
							if(orderLerp < 0.75f) {
								// After the fourth different animal, the cutscene starts 3 s after
								// this ride ends.
								if(HasLeapedEnough())
									AaaaaaaandScene();								
								StartCoroutine(StopLeaping(i));
							}
							
							radAnimal.whispSystem.enabled = true;
							starMap.RodeAnimal(i);
						} else {
							radAnimal.whispSystem.enabled = false;
						}
					} else {
						radAnimal.whispSystem.enabled = false;
					}
					
					if(gallops[i] != null) {
						// Galloping is blended out while leaping and back to full otherwise.
						if(isLeapings[i] && gallops[i].weight > 0) {
							gallops[i].weight = 0;
						} else if(!isLeapings[i]) {
							gallops[i].weight = 1;
						}
					}
				}
				
				if (ButtonPressed()) {
					if(CanFlip()) {
						flip.DoFlip();
					}
					
					if(starMap.selectedID == i) {
						// Jalmera id 0 means it sits at the center slot, so a new mount can only
						// begin from there.
						if ((gameState == State.SelectAnimal || gameState == State.Return) && radJalmera.id == 0) {
							if (Time.time - leaps[i].leapSetStartTime > leaps[i].leapRepeatWaitTime) {
								StartCoroutine(StartLeaping(i));
							}
						}
					}
				}
			}
		}
	}
	
	bool ButtonPressed() {
		return (OuyaIntegration.GetButtonDown("InteractionA"));
	}
	
	bool CanFlip() {
		return (gameState == State.Leaping && flip != null && !flip.isFlipping);
	}
	
	void GrowReticle() {
		StartCoroutine(doGrowReticle());
	}
	
	IEnumerator doGrowReticle() {
		var t = 0f;
		while(t < 1) {
			var lerp = Mathf.SmoothStep(0, 1, t);
			
			reticleChild.localScale = new Vector3(1, lerp, 1);
			
			t += Time.deltaTime / 2;
			
			yield return null;
		}
		reticleChild.localScale = Vector3.one;	
	}
	
	IEnumerator StartLeaping(int animalID) {
		// Tweens orderLerp to 1 over a time proportional to the gap; e.g. from 0.6 it takes 0.8 s.
		HOTween.To(radAnimals[animalID], (1-radAnimals[animalID].orderLerp)*2, "orderLerp", 1f, false, EaseType.EaseInOutSine, 0f);
		
		// Jalmera's slot 0 is the center, so animal slots are offset by one.
		var id = starMap.selectedID+1;
		
		gameState = State.Mount;
		
		ridingAnimal = radAnimals[animalID]; 
		flip = ridingAnimal.GetComponent<Flip>();
		
		radJalmera.StartSwitching(id);
		yield return new WaitForEndOfFrame();
		
		// Waits for Jalmera to finish moving onto the animal before the leap starts.
		while(radJalmera.isSwitchingParents) {
			yield return null;
		}
		
		leaps[animalID].isPlayerControlled = false;
		leaps[animalID].SetLeaping(true);
		isLeapings[animalID] = true;
		
		radJalmera.Parent(id);
		
		gameState = State.Leaping;
		
		animalLeapState[animalID] = 1;
		
		// Starts the hum crossfade on the fourth different animal; the flag keeps it from running
		// twice.
		if(HasLeapedEnough() && !hummingTransitionStarted) {
			StartHummingTransition();
		}
	}
	
	bool HasLeapedEnough() {
		return ( GetLeapCount() >= 4 );
	}
	
	int GetLeapCount() {
		var j = 0;
		for(int i=0; i<animals.Length; i++) {
			j += animalLeapState[i];
		}
		return j;
	}
	
	void StartHummingTransition() {
		if(!hummingTransitionStarted) {
			hummingTransitionStarted = true;
		
			amyHum.PlayAndFade(humTransitionTime);
			radMusic.CrossfadeMusic(humTransitionTime);
		}
	}
	
	IEnumerator StopLeaping( int animalID ) {
		gameState = State.Return;
		
		ridingAnimal = null;
		flip = null;
		
		leaps[animalID].SetLeaping(false);
		isLeapings[animalID] = false;
		
		radJalmera.Parent(0);
		
		// Waits half a second after the dismount before sending Jalmera back to the center slot.
		yield return new WaitForSeconds(0.5f);
		MoveJalmeraBackToCenter();
		
	}
	
	void MoveJalmeraBackToCenter() {
		radJalmera.StartSwitching(0);
	}
	
	void AaaaaaaandScene() {
		StartCoroutine(CoEnd());
	}
	
	/// <summary>
	/// Runs the end ActionList 3 s after being started.
	/// </summary>
	IEnumerator CoEnd() {
		yield return new WaitForSeconds(3f);
		endCutscene.Interact();
	}
	
}
