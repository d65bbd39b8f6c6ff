/*
 * Runs a scripted astrolabe sequence as a singleton. Each Phases value has a state (None, Began,
 * Complete) kept in _phases. TriggerPhase marks a phase Began and runs the cutscenes listed for
 * that state. The phase completes when a dialogue clip whose name matches the phase's talk clip
 * finishes, which runs its Complete cutscenes. Animation coroutines step Animator integers and
 * wait for named states. The lion roar sets off a timed water ripple and reveals the animals and
 * star map. A steerable cursor is tweened in and out with HOTween. Update moves the cursor from
 * free-aim input and, in phase p06, turns the camera toward the water.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AC;
using Holoville.HOTween;

/// <summary>
/// Links a phase to its talk clip; GetPhaseTalk uses the first entry whose phase matches.
/// </summary>
[System.Serializable]
public class PhaseTalk {
	public Phases phase;
	public string clipName;
}

/// <summary>
/// A cutscene run when the given phase enters the given state.
/// </summary>
[System.Serializable]
public class PhaseCutscene {
	public Phases phase;
	public PhaseState state;
	public Cutscene cutscene;
}

public class AstrolabeMusicBox : Singleton<AstrolabeMusicBox> {

	/// <summary>
	/// Filled in Awake with every Phases value set to None, so lookups before Awake fail.
	/// </summary>
	private Dictionary<Phases, PhaseState> _phases;
	public PhaseTalk[] phaseTalk;
	public PhaseCutscene[] phaseCutscenes;
	public Phases currentPhase;

	public Animator animator;
	public Renderer equator;
	public Transform water;
	public Color glowColor;
	public Color defaultColor;

	public Animator lionAnimator;
	public JalmeraOnRadiationBed jalmera;
	public Transform lionHips;
	public Collider lionCollider;
	public Transform inAirTransform;
	public RadiationGame radGame;
	public GameObject animalPivot;
	public StarMap starMap;
	public Cutscene cutsceneEnabled;
	public Cutscene cutsceneDisabled;

	public float waterAmplitude = 0.002f;
	public float waterFrequency = 1f;
	public float noiseCeiling = 3f;
	public Transform waterNoise1;
	public Transform waterNoise2;
	public Transform waterSmoothInner;
	public Transform waterSmoothOuter;
	public float noiseChange = 0.3f;
	/// <summary>
	/// Captured in Awake so the roar can restore the water amplitude after WaterNoise has set it to
	/// 0.
	/// </summary>
	private float defaultWaterAmplitude;
	public float noiseFloor;
	[Range(0f,1f)]
	public float phaseOffset = 0.5f;
	public float minRadiusY;

	public GameObject cursor;
	public GameObject cursorLight;
	private Vector3 cursorLightDefaultScale;
	public float cursorX;
	public float cursorY;
	public float freeAimPower = 1f;
	public float minX = -1f;
	public float maxX = 1f;
	public float minY = -1f;
	public float maxY = 1f;
	public float bugMinX = -1f;
	public float bugMaxX = 1f;
	public float tiltMin = 30f;
	public float tiltMax = 40f;
	public float minAngleX = 45f;
	public float maxAngleX = 300f;
	public float maxRadiusY = 0.07f;
	public float xSpeedFactor = 1f;
	public float ySpeedFactor = 1f;
	public float catchupSpeed = 1f;
	public float rotationCatchupSpeed = 5f;
	public float cursorStartAltitude = -0.07f;
	public float cursorAltitude = -0.02f;
	public float bobAmplitude = 0.02f;
	public float moveDelta = 0.1f;
	public float sineFrequency = 5f;
	public float spawnElevation = 0.05f;
	public Vector3 bugsCameraOffset = Vector3.zero;

	public int seeking;
	public Vector3 seekingTargetPosition;

	public float fallTime = 10f;
	public float launchTime = 1f;

	public bool cursorEnabled;
	public bool cursorFreeze;
	public bool spawn;
	/// <summary>
	/// Scales the cursor bob. It decays from 1 to 0 over 5 s and goes back to 1 when the free aim
	/// moves by more than moveDelta in one frame or when CursorIn runs.
	/// </summary>
	public float taper = 1f;
	private bool toyActivated;
	private bool waterNoise;
	/// <summary>
	/// Free-aim value from the previous frame, compared in Update to detect movement.
	/// </summary>
	private Vector3 lastFreeAim;

	private Vector3 launchPosition;
	private int lastPetalConfig;

	public SceneLighting sceneLighting;
	public GameObject jalmera2Year;
	public SkinnedMeshRenderer jalmeraRend;
	public ManagedSound lionSound;
	public ManagedSound lionPurr;
	public ManagedSound jalmeraTalk;
	public ManagedSound toyBalloon;
	public StarField starField;

	/// <summary>
	/// Lerp factor for easing the water amplitude. WaterNoise raises it by deltaTime each frame, so
	/// once it reaches 1 the amplitude equals its target. The roar resets it to 0 to start a new
	/// ease.
	/// </summary>
	private float ampTime;

	private void Awake() {
		SetupPhaseDictionary();

		defaultWaterAmplitude = waterAmplitude;
		// Stored before doStartCursor shrinks the light to zero, so CursorIn can tween it back to
		// this size.
		cursorLightDefaultScale = cursorLight.transform.localScale;
		cursor.GetComponent<Renderer>().enabled = false;
		animalPivot.SetActive(false);

		// These listeners are removed in OnDestroy.
		Events.instance.AddListener<DialogueTextEvent>(OnDialogueTextEvent);
		Events.instance.AddListener<DialogueTextCompleteEvent>(OnDialogueTextCompleteEvent);
	}

	private void Start() {
		if(sceneLighting == null) {
			sceneLighting = FindObjectOfType<SceneLighting>();
		}

		jalmeraRend = jalmera2Year.GetComponentInChildren<SkinnedMeshRenderer>();
	}

	private void OnEnable() {
		cursor.GetComponent<Renderer>().enabled = false;
	}

	private void OnDisable() {
		// Sets the shared material, so the color change applies to every renderer using that
		// material.
		equator.sharedMaterial.color = defaultColor;
	}

	private void OnDestroy() {
		Events.instance.RemoveListener<DialogueTextEvent>(OnDialogueTextEvent);
		Events.instance.RemoveListener<DialogueTextCompleteEvent>(OnDialogueTextCompleteEvent);
	}

	private void SetupPhaseDictionary() {
		_phases = new Dictionary<Phases, PhaseState>();
		System.Array array = System.Enum.GetValues(typeof(Phases));
		foreach(Phases phase in array) {
			_phases.Add(phase, PhaseState.None);
		}
	}

	public PhaseState GetPhaseState(Phases phase) {
		return _phases[phase];
	}

	/// <summary>
	/// Completed phases are refused. A phase already Began is started again, which re-runs its
	/// Began cutscenes.
	/// </summary>
	public void TriggerPhase(Phases phase) {
		PhaseState phaseState;
		if(_phases.TryGetValue(phase, out phaseState)) {
			if(phaseState == PhaseState.Complete) {
				Debug.Log("TriggerPhase Failed: phase complete");
				return;
			}

			currentPhase = phase;
			StartCoroutine(BeginPhase(phase));
		}
	}

	private void OnDialogueTextCompleteEvent(DialogueTextCompleteEvent e) {
		// Only the end of the current phase's talk clip finishes the phase; other dialogue is
		// ignored.
		if(GetPhaseTalk(currentPhase) == e.clipName) {
			Debug.Log("Finished Poem Event: " + e.clipName);
			StartCoroutine(FinishPhase(currentPhase));
		}
	}

	private void OnDialogueTextEvent(DialogueTextEvent e) {
		if(currentPhase == Phases.p05_ICanRoarJustLikeHim && e.line == 2) {
			jalmera.Roar();
		}
	}

	private IEnumerator BeginPhase(Phases phase) {
		_phases[phase] = PhaseState.Began;
		TriggerPhaseCutscenes(phase, PhaseState.Began);
		// The coroutine only idles until FinishPhase marks the phase Complete.
		while(_phases[phase] == PhaseState.Began) {
			yield return null;
		}
	}

	private IEnumerator FinishPhase(Phases phase) {
		// The guard keeps the Complete cutscenes from running twice for one phase.
		if(_phases[phase] != PhaseState.Complete) {
			_phases[phase] = PhaseState.Complete;
			Debug.Log("Finish Phase: " + phase);
			TriggerPhaseCutscenes(phase, PhaseState.Complete);
		}

		yield return null;
	}

	private void TriggerPhaseCutscenes(Phases phase, PhaseState phaseState) {
		// Runs every matching entry in array order and skips entries with no cutscene.
		for(int i = 0; i < phaseCutscenes.Length; i++) {
			if(phaseCutscenes[i].phase == phase && phaseCutscenes[i].state == phaseState && phaseCutscenes[i].cutscene != null) {
				phaseCutscenes[i].cutscene.Interact();
			}
		}
	}

	public void PlayJalmeraTalk(Phases phase) {
		Debug.Log("Play Child Talk: " + phase);
		jalmeraTalk.PlayByClipName(GetPhaseTalk(phase));
	}

	private string GetPhaseTalk(Phases phase) {
		for(int i = 0; i < phaseTalk.Length; i++) {
			if(phaseTalk[i].phase == phase) {
				return phaseTalk[i].clipName;
			}
		}
		return string.Empty;
	}

	public void HoldBall() {
		animator.enabled = true;
		// The "Testing" integer selects holding (1) or releasing (2) in the animator.
		animator.SetInteger("Testing", 1);
	}

	public void ReleaseBalloon() {
		animator.SetInteger("Testing", 2);
		toyBalloon.Play();
	}

	public void AnimatorOff() {
		animator.enabled = false;
	}

	public void DropInHand() {
		// Both tweens run together over 0.5 s, moving slightly back along local Z and shrinking to
		// a third.
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", -Vector3.forward * 0.02f));
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 0.33f));
	}

	private IEnumerator doGiveAway() {
		float t = 0f;
		yield return null;
		animator.enabled = true;
		animator.SetLayerWeight(1, 0f);
		animator.SetInteger("IntroState", 0);
	}

	public void Expand() {
		StartCoroutine(doExpand());
	}

	private IEnumerator doExpand() {
		// Moves IntroState through 2 to 5, and each step waits until the base layer enters the
		// named state. If that state is never reached, the coroutine keeps waiting.
		animator.SetInteger("IntroState", 2);
		toyBalloon.Play();
		while(animator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.AstrolabeExpand")) {
			yield return null;
		}

		animator.SetInteger("IntroState", 3);
		while(animator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.AstrolabeRingsReady")) {
			yield return null;
		}

		// Layer 1 is given full weight before the spin state is requested.
		animator.SetLayerWeight(1,1);
		animator.SetInteger("IntroState", 4);
		while(animator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.AstrolabeRingsSpin")) {
			yield return null;
		}

		animator.SetInteger("IntroState", 5);

	}

	public void LionJump() {
		// Started by name, like the other string-started coroutines here, which is what allows
		// StopCoroutine by name.
		StartCoroutine("doLionJump");
	}

	private IEnumerator doLionJump() {
		lionAnimator.gameObject.SetActive(true);
		yield return new WaitForSeconds(1f);
		lionAnimator.SetTrigger("Climb");
	}

	public void LionRoar() {
		StartCoroutine("doLionRoar");
	}

	private IEnumerator doLionRoar() {
		// Timeline once the Roar state is entered: after 0.25 s the star field grows, and after
		// another 0.5 s the water ripples for 3 s. The water target is then set to 0, and about
		// 0.5 s later the animals, radiation game and star map appear and phase p07 begins.
		Debug.LogWarning("Zoom the camera in");
		lionAnimator.SetTrigger("Roar");

		if(lionSound != null) lionSound.Play();
		if(lionPurr != null) lionPurr.PlayDelayed(5f, 1f);

		while(lionAnimator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Base Layer.Roar")) {
			yield return null;
		}

		yield return new WaitForSeconds(0.25f);
		starField.GrowStarBGField();
		yield return new WaitForSeconds(0.5f);
		waterAmplitude = defaultWaterAmplitude;
		waterNoise = true;
		// Stopping first means only one WaterNoise loop drives the water transforms.
		StopCoroutine("WaterNoise");
		StartCoroutine("WaterNoise");
		yield return new WaitForSeconds(3f);
		waterNoise = false;
		// With the target at 0 and ampTime reset, WaterNoise eases the amplitude down, and its
		// first loop ends once ampTime reaches 1.
		waterAmplitude = 0f;
		ampTime = 0f;
		yield return null;
		yield return new WaitForSeconds(0.5f);
		animalPivot.SetActive(true);
		radGame.gameObject.SetActive(true);
		radGame.ShowAnimals();
		starMap.gameObject.SetActive(true);
		starMap.GetComponent<SpawnOnCircle>().starRiseInSeconds = 6f;

		TriggerPhase(Phases.p07_HereComesTheAnimals);
	}

	private IEnumerator WaterNoise() {
		// The first loop runs while the noise flag is set or the amplitude is still positive. The
		// second loop eases all four transforms back to zero until the flag is set again.
		float noise = Random.Range(noiseFloor, noiseCeiling);
		float noiseTarget = 0f;
		float t = 0f;
		float currentWaterAmplitude = -0.001f;
		while(waterNoise || currentWaterAmplitude > 0f) {
			// The amplitude eases toward waterAmplitude by the growing ampTime.
			currentWaterAmplitude = Mathf.Lerp(currentWaterAmplitude, waterAmplitude, ampTime);
			waterNoise1.transform.localPosition = Vector3.right * SineNoise(Time.time * waterFrequency, currentWaterAmplitude, noise);
			waterNoise2.transform.localPosition = Vector3.right * SineNoise(Time.time * waterFrequency + phaseOffset, currentWaterAmplitude, noise);
			waterSmoothInner.localPosition = Vector3.right * (Mathf.Sin(Time.time * waterFrequency) * currentWaterAmplitude + currentWaterAmplitude);
			// Here phaseOffset is scaled by about pi, so 0.5 gives about 1.57 rad. The noise
			// layers above add it as plain radians.
			waterSmoothOuter.localPosition = Vector3.right * (Mathf.Sin(Time.time * waterFrequency + phaseOffset * 3.14f) * currentWaterAmplitude + currentWaterAmplitude);
			// Every noiseChange seconds a new random target between noiseFloor and noiseCeiling is
			// picked, and noise eases toward it. Before the first pick the target is 0.
			if(t > noiseChange) {
				t = 0f;
				noiseTarget = Random.Range(noiseFloor, noiseCeiling);
			}
			else {
				t += Time.deltaTime;
				noise = Mathf.Lerp(noise, noiseTarget, Time.deltaTime / noiseChange);
			}
			ampTime += Time.deltaTime;
			yield return null;
		}
		Debug.Log("Water Stilled");

		while(!waterNoise) {
			waterSmoothInner.localPosition = Vector3.Lerp(waterSmoothInner.localPosition, Vector3.zero, Time.deltaTime);
			waterSmoothOuter.localPosition = Vector3.Lerp(waterSmoothOuter.localPosition, Vector3.zero, Time.deltaTime);
			waterNoise1.localPosition = Vector3.Lerp(waterNoise1.localPosition, Vector3.zero, Time.deltaTime);
			waterNoise2.localPosition = Vector3.Lerp(waterNoise2.localPosition, Vector3.zero, Time.deltaTime);
			yield return null;
		}
	}

	private float SineNoise(float t, float amplitude, float noise) {
		// Keeps only the positive half of the sine, adds noise, scales by amplitude and adds
		// amplitude as an offset. For example, amplitude 0.002, sine 1 and noise 2 give
		// 0.002*3+0.002 = 0.008, and a negative sine gives 0.006.
		return amplitude * (Mathf.Max(0f, Mathf.Sin(t)) + noise) + amplitude;
	}

	public void StartCursor() {
		// Stopping first leaves a single instance running if the call repeats.
		StopCoroutine("doStartCursor");
		StartCoroutine("doStartCursor");
	}

	public void StopCursor() {
		StopCoroutine("doStopCursor");
		StartCoroutine("doStopCursor");
	}

	private IEnumerator doStopCursor() {
		Debug.Log("Start Cursor");
		// Snaps to the cursor's altitude, then sinks it over 2 s to cursorStartAltitude. CursorOut
		// runs when the tween ends.
		cursor.transform.localPosition = new Vector3(cursor.transform.localPosition.x, cursorAltitude, cursor.transform.localPosition.z);
		Vector3 toPos = cursor.transform.localPosition;
		toPos.y = cursorStartAltitude;

		HOTween.To(cursor.transform, 2f, new TweenParms()
		                              .Prop("localPosition", toPos)
		                              .Ease(EaseType.Linear)
		                              .OnComplete(CursorOut));

		yield return null;
	}

	private IEnumerator doStartCursor() {
		cursorX = -0.03f;
		cursorY = -0.03f;
		Debug.Log("Start Cursor");
		// Places the cursor below the surface with its light at zero scale and raises it over 2 s.
		// Steering in Update only starts when CursorIn sets cursorEnabled.
		cursor.transform.localPosition = new Vector3(cursorX, cursorStartAltitude, cursorY);
		cursorFreeze = false;
		cursor.GetComponent<Renderer>().enabled = true;
		cursorLight.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
		cursorLight.transform.localScale = Vector3.zero;

		HOTween.To(cursor.transform, 2f, new TweenParms()
		                              .Prop("localPosition", new Vector3(cursorX, cursorAltitude, cursorY))
		                              .Ease(EaseType.Linear)
		                              .OnComplete(CursorIn));

		yield return null;
	}

	private void CursorIn() {
		HOTween.To(cursorLight.transform, 1f, "localScale", cursorLightDefaultScale);
		if(cutsceneEnabled != null) {
			cutsceneEnabled.Interact();
		}
		Debug.Log("Cursor In");
		cursorEnabled = true;
		taper = 1f;
	}

	private void CursorOut() {
		// Flattens the light's Y scale to 0 over 0.5 s before OnCursorOut hides the cursor and
		// disables steering.
		HOTween.To(cursorLight.transform, 0.5f, new TweenParms()
		                                        .Prop("localScale", Vector3.Scale(cursorLight.transform.localScale, new Vector3(1f,0f,1f)))
		                                        .Ease(EaseType.EaseOutSine)
		                                        .OnComplete(OnCursorOut));
	}

	private void OnCursorOut() {
		if(cutsceneDisabled != null) {
			cutsceneDisabled.Interact();
		}
		cursor.GetComponent<Renderer>().enabled = false;
		cursorLight.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
		cursorEnabled = false;
	}

	private void HasShotOff() {

	}

	private void NowResting() {
		Debug.LogWarning("In NowResting()");
		CosmicTransition();
	}

	public void CosmicTransition() {
		StartCoroutine(doCosmicTransition());
	}

	private IEnumerator doCosmicTransition() {
		Debug.Log("CosmicTransition");
		radGame.ShowAnimals();
		yield return null;
	}

	public void Update()
	{
		float dropY = 0f;
		transform.localPosition += Vector3.zero;

		if (cursorEnabled)
		{
			// When frozen, cursorX and cursorY stay put, but the height and bob below still apply.
			if (cursorFreeze)
			{
			}
			else if (spawn)
			{
				dropY = -0.1f;
			}
			else
			{
				// Free-aim input is added as a velocity scaled by freeAimPower, the speed factor
				// and deltaTime, then clamped. cursorY drives the local Z axis.
				cursorX = Mathf.Clamp(cursorX + KickStarter.playerInput.freeAim.x * freeAimPower * xSpeedFactor * Time.deltaTime, minX, maxX);
				cursorY = Mathf.Clamp(cursorY + KickStarter.playerInput.freeAim.y * freeAimPower * ySpeedFactor * Time.deltaTime, minY, maxY);
				float distToLion = 10f;
				// The distance is either 10 or 0. InverseLerp(0.005, 0, 0) is 1, which gives dropY
				// -0.1 inside the lion's bounds. At 10 it is 0, which gives no drop.
				if (lionCollider.bounds.Contains(cursor.transform.position))
				{
					distToLion = 0;
				}

				dropY = Mathf.Lerp(0f, -0.1f, Mathf.InverseLerp(0.005f, 0f, distToLion));
			}
			if (Vector3.Distance(KickStarter.playerInput.freeAim, lastFreeAim) > moveDelta)
			{
				taper = 1f;
			}
			lastFreeAim = KickStarter.playerInput.freeAim;
			taper = Mathf.Clamp01(taper - Time.deltaTime / 5f);

			Vector3 position = new Vector3(cursorX, 0f, cursorY);
			// Keeps the cursor inside a disk of radius maxX. With maxX 1, (0.8, 0, 0.8) has length
			// 1.13 and becomes about (0.707, 0, 0.707).
			position = Vector3.ClampMagnitude(position, maxX);
			// The height is the water's Y in this object's local space, plus any drop, plus a sine
			// bob scaled by taper.
			position = position + Vector3.up * (transform.InverseTransformPoint(water.position).y + dropY + Mathf.Sin(Time.time * sineFrequency) * bobAmplitude * taper);
			// Eases toward the target. With catchupSpeed 1 at 60 fps it closes about 1.7% of the
			// gap each frame.
			cursor.transform.localPosition = Vector3.Lerp(cursor.transform.localPosition, position, Time.deltaTime * catchupSpeed);
		}

		if(currentPhase == Phases.p06_DontBeAfraid) {
			// During phase p06 the camera turns a little toward the water each frame, and the same
			// rotation is passed to both axis setters.
			Vector3 lookObj = water.transform.position - KickStarter.sysazaFPS.fpCam.transform.position;
			Quaternion rotation = Quaternion.Lerp(KickStarter.sysazaFPS.fpCam.transform.rotation, Quaternion.LookRotation(lookObj), Time.deltaTime * rotationCatchupSpeed);
			KickStarter.sysazaFPS.SetCameraRotationX(rotation);
			KickStarter.sysazaFPS.SetCameraRotationY(rotation);
		}
	}

	private void OnApplicationQuit() {
		jalmera2Year.SetActive(true);
	}
}
