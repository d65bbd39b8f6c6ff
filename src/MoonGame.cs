/*
 * Runs a one-time balloon-drifting mini-game. PlayGame starts a coroutine that spawns asteroid
 * prefabs in stepping lanes, with randomized force, spin and growth that get harder over time.
 * Update steers the character's rigidbody from smoothed cursor input and watches how many balloon
 * renderers are still enabled. Each change in that count plays a pop, shakes the camera and fades
 * the heavy static toward a louder level. CheckGameOver ends the run once no balloon renderer is
 * enabled: StopGame drops the character under gravity, fades both static sounds, kills the
 * asteroids and resets the moon half a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Moon game.
/// </summary>
public class MoonGame : MonoBehaviour {

	public Animator jalmeraMoonAnimator;
	public GameObject tumorPrefab;
	/// <summary>
	/// Holds every spawned asteroid; StopGame kills the non-null entries and empties the list.
	/// </summary>
	public List<TumorAsteroid> tumors = new List<TumorAsteroid>();
	public Vector3 offset = Vector3.up;
	public Vector3 driftOffset = -Vector3.forward;
	public List<GameObject> balloons = new List<GameObject>();

	public AC.Cutscene cutsceneGameOver;
	public AC.Cutscene cutsceneMoveRight;
	public AC.Cutscene cutsceneMoveLeft;

	public float tumorForce = 60f;
	public float tumorRotateForce = 1f;
	public float tumorGrowRate = 0.1f;
	public float tumorShrinkRate = -0.2f;
	/// <summary>
	/// These are seconds between spawns, and each leveling step lowers both by levelingDecayDelta,
	/// never below 0.2.
	/// </summary>
	public float minGapBetweenTumors = 4.0f;
	public float maxGapBetweenTumors = 8.0f;
	public Transform tumorSpawnPoint;
	public Transform tumorTarget;
	public Transform sceneLighting;

	public float maxJalmeraMoveX = 1.0f;
	public float minJalmeraMoveX = -1.0f;

	public Vector3 jalmeraStartMove = Vector3.zero;

	/// <summary>
	/// SpawnTumors steps the lane by laneGap each spawn and wraps at either bound, so with the
	/// defaults the lanes run -5, -4 … 6, then -6.
	/// </summary>
	public int laneGap = 1;
	public int minTumorLane = -6;
	public int maxTumorLane = 6;

	public float minForceModifier = 0.8f;
	public float maxForceModifier = 1.3f;
	public float minRotateModifier = 0.8f;
	public float maxRotateModifier = 1.3f;
	public float minGrowModifier = 0.8f;
	public float maxGrowModifier = 1.3f;

	/// <summary>
	/// Leveling counts the summed spawn waits, not real time; a negative levelingGrowDelta is
	/// clamped to zero.
	/// </summary>
	public float levelingIntervalInSeconds = 30.0f;
	public float levelingDecayDelta = -0.2f;
	public float levelingGrowDelta = 0.5f;
		
	/// <summary>
	/// The sensitivity x.
	/// </summary>
	public float sensitivityX = 1.0f;
	
	/// <summary>
	/// The push force.
	/// </summary>
	public float pushForce = 1.0f;

	private List<Vector2> smoothedFreeAim = new List<Vector2>();
	/// <summary>
	/// SmoothMouseInput trims only when the count exceeds this value, so the average covers window
	/// + 1 samples (16 by default).
	/// </summary>
	public int freeAimSmoothingWindow = 15;

	private AC.PlayerInput playerInput;
	
	/// <summary>
	/// IsActive
	/// </summary>
	public bool isActive = false;
	
	/// <summary>
	/// The is playing.
	/// </summary>
	public bool isPlaying = false;

	/// <summary>
	/// The has played.
	/// </summary>
	public bool hasPlayed = false;

	private Quaternion fromRotation;

	private FirstPersonCamera firstPersonCamera;
	public ManagedSound tvHeavyStatic;
	public ManagedSound tvStatic;

	private int balloonsLeft = 0;
	/// <summary>
	/// Update clears this before starting a new fade, and the fade loop runs only while it is true.
	/// </summary>
	private bool changingStatic = false;
	private int staticFadeId = 0;
	public ManagedSound balloonPop;

	private MoonGrow moonGrow;
	public SoundControlShaderNoise tumorShaderNoise;

	public ReverbZoneController reverbZone;

	public float playTime = 0.0f;

	/// <summary>
	/// Latch each side's cutscene so it fires once until the aim returns near center.
	/// </summary>
	private bool cutRight = false;
	private bool cutLeft = false;
	
	/// <summary>
	/// Awake
	/// </summary>
	void Awake(){
		playerInput = GameObject.FindGameObjectWithTag("GameEngine").GetComponent <AC.PlayerInput>();
	}

	// Use this for initialization
	void Start () {
		moonGrow = GetComponent<MoonGrow>();
	}

	/// <summary>
	/// Play the game.
	/// </summary>
	public void PlayGame(){
		if(!isPlaying && !hasPlayed){
			isPlaying = true;
			hasPlayed = true;
			fromRotation = jalmeraMoonAnimator.transform.rotation;
			StartCoroutine("SpawnTumors");
			// Update measures the character's sideways displacement against this starting local
			// position.
			jalmeraStartMove = jalmeraMoonAnimator.transform.localPosition;
			// Starting from the full count means Update only reacts if a balloon is hidden or lost
			// later.
			balloonsLeft = balloons.Count;
		}
	}

	/// <summary>
	/// Stop the game.
	/// </summary>
	public void StopGame(){
		// With gravity on, the character falls, and StopJalmeraFalling hides it two seconds later.
		jalmeraMoonAnimator.GetComponent<Rigidbody>().useGravity = true;
		tvHeavyStatic.FadeAndStop(0.5f);
		tvStatic.FadeAndStop(0.5f);
		Invoke("StopJalmeraFalling", 2.0f);

		isPlaying = false;

		// Stopping by string name works because SpawnTumors was started by the same name.
		StopCoroutine("SpawnTumors");

		// clean up the tumors
		foreach(TumorAsteroid tumor in tumors){
			if(tumor != null){
				tumor.KillMe ();
			}
		}
		tumors.Clear();

		if(tumorShaderNoise != null){
			tumorShaderNoise.dynamicObjects.Clear();
		}

		reverbZone.ToggleReverb(false);

		// The moon is reset only after a short delay.
		Invoke ("Reset", 0.5f);
	}

	void Reset(){
		moonGrow.Reset();

	}

	/// <summary>
	/// An offsetLerp of 0 gives offset and 1 gives driftOffset, in the character's local frame; 0.5
	/// with the defaults gives (0, 0.5, -0.5).
	/// </summary>
	public Vector3 GetJalmeraPosition(float offsetLerp){
		return jalmeraMoonAnimator.transform.position + jalmeraMoonAnimator.transform.TransformDirection(
					Vector3.Lerp (offset, driftOffset, offsetLerp));
	}

	void StopJalmeraFalling(){
		jalmeraMoonAnimator.gameObject.SetActive(false);
	}
	 
	public bool CheckGameOver(){
		// A paused game (timeScale 0) never ends here.
		if(isPlaying && Time.timeScale > 0.0f){
			bool isStillAlive = false;
			foreach(GameObject balloon in balloons){
				// A balloon counts as alive while its renderer is enabled.
				if(balloon.GetComponent<Renderer>().enabled){
					isStillAlive = true;
					break;	
				}
			}
			
			if(!isStillAlive){
				if(balloonPop != null){
					balloonPop.PlayOnce();
				}

				// make Jalmera fall
				jalmeraMoonAnimator.GetComponent<Rigidbody>().useGravity = true;
				StopGame();
				if(cutsceneGameOver != null){
					cutsceneGameOver.Interact();
				}
				return true;
				
			} else {
				return false;
			}
		} else {
			// return true, so that no explosions occur anymore
			return true;
		}
	}
	
	/// <summary>
	/// Spawns the tumors.
	/// </summary>
	IEnumerator SpawnTumors(){
		if(firstPersonCamera == null){
			firstPersonCamera = GameObject.FindGameObjectWithTag("FirstPersonCamera").GetComponent<FirstPersonCamera>();
		}

		float wait = Random.Range(minGapBetweenTumors, maxGapBetweenTumors);
		// The lane counter starts at -6 whatever minTumorLane is, so the first spawn uses -6 +
		// laneGap.
		int tumorLane = -6;
		playTime = 0.0f;
		while(isPlaying){
			// With a 4–8 s gap and a 30 s interval, this fires after about four to seven spawns;
			// the gaps then become 3.8–7.8.
			if(playTime > levelingIntervalInSeconds){
				minGrowModifier += Mathf.Max(0.0f, levelingGrowDelta);
				maxGrowModifier += Mathf.Max(0.0f, levelingGrowDelta);
				minGapBetweenTumors = Mathf.Max (0.2f, minGapBetweenTumors + levelingDecayDelta);
				maxGapBetweenTumors = Mathf.Max (0.2f, maxGapBetweenTumors + levelingDecayDelta);
				playTime = 0.0f;
			}

			float forceModifier = Random.Range(minForceModifier, maxForceModifier);
			float rotateModifier = Random.Range(minRotateModifier, maxRotateModifier);
			float growModifier = Random.Range(minGrowModifier, maxGrowModifier);
			GameObject go = (GameObject)GameObject.Instantiate(tumorPrefab);
			
			TumorAsteroid tumor = go.GetComponent<TumorAsteroid>();
			tumor.moonGame = this;
			tumor.force = tumorForce * forceModifier;
			tumor.rotateForce = tumorRotateForce * rotateModifier;
			tumor.growRate = tumorGrowRate * growModifier;
			// Only the shrink rate is passed without a random modifier.
			tumor.shrinkRate = tumorShrinkRate;
			tumor.firstPersonCamera = firstPersonCamera;
			tumor.jalmeraMoonAnimator = jalmeraMoonAnimator;
			tumor.sceneLighting = sceneLighting;

			tumorLane += laneGap;
			if(tumorLane > maxTumorLane){
				tumorLane = minTumorLane;
			}
			// Wrapping downward lets a negative laneGap walk the lanes in reverse.
			if(tumorLane < minTumorLane){
				tumorLane = maxTumorLane;
			}

			tumor.tumorLaneOffset = Vector3.forward * tumorLane;

			// Halving the offset puts neighbouring lanes 0.5 units apart with laneGap 1.
			go.transform. position = tumorSpawnPoint.position + tumor.tumorLaneOffset/2.0f;
			go.transform.localScale = Vector3.one;
			tumors.Add(tumor);

			if(tumorShaderNoise != null){
				tumorShaderNoise.dynamicObjects.Add(go);
			}

			yield return new WaitForSeconds(wait);

			playTime += wait;
			// The gap is picked after the wait, so leveling changes take effect from the next
			// spawn.
			wait = Random.Range(minGapBetweenTumors, maxGapBetweenTumors);
		}
	}

	void Update(){
		if(isPlaying && Time.timeScale > 0.0f){
			Vector2 smoothedAim = SmoothMouseInput();

			float push = pushForce;

			// Drag returns to 0.4 each frame unless the character is past a limit.
			jalmeraMoonAnimator.GetComponent<Rigidbody>().drag = 0.4f;
			// Past a limit, push is zeroed and drag raised to 2 unless the aim is at least 0.2
			// toward the side that steers back.
			if(jalmeraMoonAnimator.transform.localPosition.x - jalmeraStartMove.x > maxJalmeraMoveX){
				if(smoothedAim.x < 0.2f){
					push = 0.0f;
					jalmeraMoonAnimator.GetComponent<Rigidbody>().drag = 2.0f;
				}
			} else if(jalmeraMoonAnimator.transform.localPosition.x - jalmeraStartMove.x < minJalmeraMoveX){
				if(smoothedAim.x > -0.2f){
					push = 0.0f;
					jalmeraMoonAnimator.GetComponent<Rigidbody>().drag = 2.0f;
				}
			}

			if(push != 0.0f){
				jalmeraMoonAnimator.SetFloat("Direction", smoothedAim.x * 4.0f);
				// Positive aim pushes along -right, and scaling by deltaTime makes the per-frame
				// impulses act like a steady force.
				jalmeraMoonAnimator.GetComponent<Rigidbody>().AddForce(
						jalmeraMoonAnimator.transform.right * push * -smoothedAim.x
										* sensitivityX * Time.deltaTime, ForceMode.Impulse);

				if(smoothedAim.x > 0.2f){
					if(!cutRight){
						cutRight = true;
						Debug.Log("Cutscene turn right");
						cutsceneMoveRight.Interact();
					}
				} else if(smoothedAim.x < -0.2f){
					if(!cutLeft){
						cutLeft = true;
						Debug.Log("Cutscene turn left");
						cutsceneMoveLeft.Interact ();
					}
				} else if(Mathf.Abs (smoothedAim.x) < 0.2f){
					cutLeft = false;
					cutRight = false;
				}
			}

			int totalNumberOfBalloons = balloons.Count;
			int newBalloons = totalNumberOfBalloons;
			foreach(GameObject balloon in balloons){
				if(!balloon.GetComponent<Renderer>().enabled){
					newBalloons--;
				}
			}
			// Balloon losses are only acted on when the heavy static sound is assigned.
			if(tvHeavyStatic != null){
				if(newBalloons != balloonsLeft){
					if(balloonPop != null){
						balloonPop.PlayOnce();
					}
					balloonsLeft = newBalloons;
					changingStatic = false;
					staticFadeId++;
					// The target is the fraction of balloons lost: with 4 balloons and 1 gone it
					// is 0.25, which the fade squares to 0.0625.
					StartCoroutine(IncreaseStaticVolume(1.0f - (float)balloonsLeft/(float)totalNumberOfBalloons));
					AC.KickStarter.mainCamera.Shake(0.5f, 1.0f, true);
				}
			}
		}
	}

	private Vector2 SmoothMouseInput(){
		if(smoothedFreeAim.Count > freeAimSmoothingWindow){
			smoothedFreeAim.RemoveAt(0);
		}
		// The newest sample is added before averaging, so the count is at least 1 and the division
		// is never by zero.
		smoothedFreeAim.Add(new Vector2(OuyaIntegration.GetAxis("CursorHorizontal"),
			OuyaIntegration.GetAxis("CursorVertical")));

		float total_x = 0.0f;
		float total_y = 0.0f;
		foreach(Vector2 val in smoothedFreeAim){
			total_x += val.x;
			total_y += val.y;
		}
		total_x /= smoothedFreeAim.Count;
		total_y /= smoothedFreeAim.Count;

		return new Vector2(total_x, total_y);
	}

	IEnumerator IncreaseStaticVolume(float target){
		if(tvHeavyStatic != null){
			// Squaring keeps the early losses quiet and ramps up steeply near the end, reaching 1
			// when every balloon is gone.
			target = Mathf.Pow (target, 2.0f);
			changingStatic = true;
			int fadeId = staticFadeId;
			float start = tvHeavyStatic.externalVolumeFactor;
			float t = 0.0f;
			// Fades over two seconds while the light static's fade factor mirrors it, so the two
			// volumes always sum to 1.
			while(t < 2.0f && changingStatic && fadeId == staticFadeId){
				t += Time.deltaTime;
				tvHeavyStatic.externalVolumeFactor = Mathf.Lerp(start, target, t/2.0f);
				tvStatic.fadeVolumeFactor = 1.0f - tvHeavyStatic.externalVolumeFactor;
				yield return 0;
			}
			
			yield return null;
		}
	}
}
