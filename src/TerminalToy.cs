/*
 * Drives a play-table toy through numbered time stages. Play pulls the choice lever, spins the
 * arrow, plays an animal sound or a character cutscene, then advances the stage through SetTime.
 * SetTime is the one place the stage changes: it writes the stage to an Adventure Creator global
 * variable, snaps the time lever, and handles lever sounds, animal escape and the flood. Update
 * eases the sun lever and timeLerp from the time lever's current rotation, and drifts the arrow
 * toward arrowAngle unless a spin owns it. ChooseAnimal, ChoosePerson and SetMode set the arrow
 * angles, stage limits and timeCount that Play and SetTime read.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

using AC;

using ThatDragonCancer;

using IxdaRen.DynamicWaterSystem;
using Hotspot = AC.Hotspot;

public class TerminalToy : MonoBehaviour {


	public bool isDemo = false;
	public bool shouldDisableTimeLever = false;

	public TerminalToySounds toySounds;

	public ToyMode toyMode;

	public enum ToyMode {
		ANIMAL,
		CHARACTER
	}

	public AnimalType animalType;
	
	public enum AnimalType {
		PIG,
		COW,
		DUCK,
		HORSE,
		LANDSCAPE,
	}

	public CharacterType characterType;

	public enum CharacterType {
		RYAN,
		NURSE,
		DOCTOR,
		AMY,
		LANDSCAPE
	}

	/// <summary>
	/// Set when the arrow is sent to zero at or past animalEscapeStage; while true, Play leaves the
	/// animal hotspots off, and SetTime clears it once the stage drops below animalEscapeStage.
	/// </summary>
	private bool hasAnimalsEscaped = false;

	public int timeOfDayID = 0;
	/// <summary>
	/// Number of stages across the time lever's -20 to 20 degree sweep; ChooseAnimal and SetMode
	/// overwrite it, so the Inspector value holds only until a choice is made.
	/// </summary>
	public int timeCount = 12;	
	public int animalEscapeStage = 9;
	public int modeSwitchStage = 11;

	private Rigidbody myRB;

	public Transform choiceLever;
	public Hotspot choiceLeverHotspot;
	public float choiceStartAngle = 0;
	public float choiceEndAngle = 50;

	public AnimationCurve choiceLeverCurve;

	public float choiceLeverPullTime = 0.7f;

	public Transform timeLever;

	public TimeLeverControl timeLeverControl;

	public Hotspot timeLeverHotspot;

	public float timeCurrentAngle = 0;
	private float timePrevAngle = -1;

	public float timeLeverLerp = 0;

	public float timeLerp = 0;
	public float timeLerpDampen = 0.98f;

	public Transform sunLever;
	private float sunTargetAngle = 0;

	public float sunDampen = 0.98f;

	public Transform arrow;
	public float arrowAngle = 78.75f;

	public float arrowSpinTime = 1.5f;
	/// <summary>
	/// False during the spin tween so that Update's per-frame Lerp toward arrowAngle does not fight
	/// HOTween for the arrow's rotation.
	/// </summary>
	private bool canArrowPoint = true;

	public string toyTimeVarName = "terminalToyTime";
	/// <summary>
	/// Global variable ids are resolved by label in Start and stay -1 if no label matches.
	/// </summary>
	int toyTimeVarID = -1;

	public string charVarName = "characterChoice";
	int charChoiceID = -1;

	public string atToyVarName = "terminalIsAtToy";
	int atToyVarID = -1;

	public Hotspot[] animalHotspots;
	public Hotspot[] characterHotspots;

	public GameObject[] animalAssets;
	public GameObject[] characterAssets;

	public Cutscene sorryGuysCutscene;
	public Cutscene sorryGuysVOOnlyCutscene;

	private RuntimeVariables runtimeVars;

	public Cutscene charSelectCutscene;

	public FloodWater floodWater;

	public int floodStage = 5;

	public BuoyancyForce buoyForce;

	public WaterfallFadeIn waterfallFade;

	public ManagedSound jalmeraLaugh;

	public JalmeraRandomAnimations jalmeraAnim;

	public TerminalScene3 terminalScript;

	// Use this for initialization
	void Start () {
		myRB = GetComponent<Rigidbody>();

		buoyForce = GetComponent<BuoyancyForce>();

		runtimeVars = KickStarter.runtimeVariables;
		// Labels are matched exactly; if two variables share a label, the later one in the list
		// wins.
		foreach (GVar gvar in runtimeVars.globalVars) {
			if (gvar.label.Equals(toyTimeVarName)) {
				toyTimeVarID = gvar.id;
			}
			if (gvar.label.Equals(charVarName)) { 
				charChoiceID = gvar.id;
			}
			if (gvar.label.Equals(atToyVarName)) { 
				atToyVarID = gvar.id;
			}
		}
		if(toyTimeVarID < 0 || charChoiceID < 0 || atToyVarID < 0) {
			Debug.LogWarning("Could not find AC variable in Variables list");
		}

		// Unless toyMode is CHARACTER, stage 0 plays no control sound, so this only places the
		// lever and writes the variable.
		SetTime(0);
		

		sunLever.localEulerAngles = new Vector3(358.976f, 0, 315.0f);

		// The arrow is set directly to this random angle, so Update's Lerp holds it there until a
		// choice changes arrowAngle.
		arrowAngle = Random.Range(3f,357f);
		arrow.localEulerAngles = Vector3.forward * arrowAngle;

		canArrowPoint = true;

		if(shouldDisableTimeLever) {
			StartCoroutine(WaitThenDisableTimeLever());
		}
		// Loads PIG's stage limits without a sound, so Play has valid limits before any animal
		// hotspot is used.
		ChooseAnimal(0, false);
		timeLeverHotspot.SendMessage("TurnOff");
	}

	IEnumerator WaitThenDisableTimeLever() {
		yield return(new WaitForSeconds(2));

		timeLeverHotspot.SendMessage("TurnOff");
	}

	public bool isRewinding = false;

	public float pausedTimeLerp;

	// Update is called once per frame
	void Update () {

		// Quaternion.Angle is unsigned and measured from a z rotation of 340, so InverseLerp maps
		// 0 to 40 degrees onto 0 to 1 and clamps beyond 40; for example, 20 degrees gives 0.5 and
		// a sun target of 0.
		timeCurrentAngle = Quaternion.Angle(Quaternion.Euler(new Vector3(0, 0, 340.0f)), timeLever.localRotation);

		if(timeCurrentAngle != timePrevAngle) {
			timeLeverLerp = Mathf.InverseLerp(0, 40, timeCurrentAngle);
			sunTargetAngle = Mathf.Lerp(-45, 45, timeLeverLerp);
		}

		timePrevAngle = timeCurrentAngle;

		// With the default dampen of 0.98 the step is 0.02, so timeLerp creeps toward the lever
		// value a little each frame, at a rate that depends on frame rate.
		timeLerp = Mathf.SmoothStep(timeLerp, timeLeverLerp, 1.0f - timeLerpDampen);

		sunLever.localRotation = Quaternion.Lerp(sunLever.localRotation, Quaternion.Euler(new Vector3(358.976f, 0, sunTargetAngle)), 1.0f - sunDampen);

		if(canArrowPoint) {
			arrow.localRotation = Quaternion.Lerp(arrow.localRotation, Quaternion.Euler(new Vector3(0, 0, arrowAngle)), 0.04f);
		}
		
	}
	
	public void Play() {
		StartCoroutine(DoPlay());
	}
	
	IEnumerator DoPlay() {
		isRewinding = false;

		Debug.Log("DoPlay: turnOff choiceLever");
		choiceLeverHotspot.SendMessage("TurnOff");
		timeLeverHotspot.SendMessage("TurnOff");
		if(toyMode == ToyMode.ANIMAL) {
			foreach (Hotspot animalHotspot in animalHotspots) {
				animalHotspot.SendMessage("TurnOff");
			}
		} else if(toyMode == ToyMode.CHARACTER) {
			foreach (Hotspot characterHotspot in characterHotspots) {
				characterHotspot.SendMessage("TurnOff");
			}
		}


		
		// Two yoyo loops pull the lever out to choiceEndAngle and back to where it started.
		TweenParms tweenParams = new TweenParms().Id("ChoiceLever").Prop("localRotation", new Vector3(0, 0, choiceEndAngle)).Ease(choiceLeverCurve).Loops(2, LoopType.Yoyo);
		HOTween.To(choiceLever, choiceLeverPullTime, tweenParams);

		toySounds.PlayToyControlSound(0);

		yield return new WaitForSeconds(choiceLeverPullTime);

		canArrowPoint = false;

		if(toyMode == ToyMode.ANIMAL) {
			// At or past the escape stage the arrow lands on zero instead of the chosen animal,
			// and the animal hotspots are left off after the spin.
			if(timeOfDayID >= animalEscapeStage) {
				arrowAngle = 0;
				hasAnimalsEscaped = true;
			}
		}

		// Adding 1440 gives four full turns before settling on arrowAngle; Beyond360 keeps HOTween
		// from taking the shortest path, which would skip the spin.
		tweenParams = new TweenParms().Id("Arrow").Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, 1440.0f + arrowAngle)).Beyond360(true)).Ease(EaseType.EaseOutCubic);
		HOTween.To(arrow, arrowSpinTime, tweenParams);

		yield return new WaitForSeconds(arrowSpinTime);
		
		canArrowPoint = true;

		if(toyMode == ToyMode.ANIMAL) {

			toySounds.PlayAnimalSound(animalType, timeOfDayID);



			if(hasAnimalsEscaped == false) {
				foreach (Hotspot animalHotspot in animalHotspots) {
					animalHotspot.SendMessage("TurnOn");
				}
			}
		} else if (toyMode == ToyMode.CHARACTER) {

			foreach (Hotspot characterHotspot in characterHotspots) {
				characterHotspot.SendMessage("TurnOn");
			}
			charSelectCutscene.Interact();
		}

		// Uses the same formula as SetTime for the next stage, so the lever glides to where
		// SetTime later snaps it; for example, timeCount 8 at stage 2 gives 3/7, about -2.9
		// degrees.
		float newTimeAngle = Mathf.Lerp(-20, 20, (float)(timeOfDayID+1) / (timeCount - 1));

		float timeLeverTime = 7.0f;
		if(toyMode == ToyMode.ANIMAL) {
			// In ANIMAL mode the glide lasts as long as the clip now on toySpeaker plus 0.3 s;
			// otherwise it takes 7 s.
			timeLeverTime = toySounds.toySpeaker.clip.length + 0.3f;
		} else if(toyMode == ToyMode.CHARACTER) {
		}

		tweenParams = new TweenParms().Id("TimeLever").Prop("localRotation", new Vector3(358.976f, 0, newTimeAngle)).Ease(EaseType.Linear);
		HOTween.To(timeLever, timeLeverTime, tweenParams);

		if(toyMode == ToyMode.ANIMAL) {
			while(toySounds.toySpeaker.isPlaying) {
				yield return null;
			}

			// Reaching modeSwitchStage ends the routine once the cutscene starts, so the stage is
			// not advanced and the choice lever is not turned back on here.
			if(timeOfDayID >= modeSwitchStage) {
				yield return new WaitForSeconds(1f);
				sorryGuysCutscene.Interact();
				yield break;
			} else {

				// The animation reference is optional, and LANDSCAPE never triggers the laugh.
				if(jalmeraAnim != null) {
					if(animalType == AnimalType.DUCK || animalType == AnimalType.HORSE || animalType == AnimalType.COW || animalType == AnimalType.PIG) {

						jalmeraAnim.JalmeraLaugh();

					}
				}
			}
		}

		SetTime(timeOfDayID+1);
		// In CHARACTER mode the choice lever stays off after Play until EnableLevers or TurnOn
		// reopens it.
		if(toyMode == ToyMode.ANIMAL) {
			Debug.Log("DOPlay Turn Choice Lever Back On toyMode Animal");

			choiceLeverHotspot.SendMessage("TurnOn");
		}

	}
	
	public void TimeButton() {
		isRewinding = true;
		// Captured only while still zero, so repeated presses keep the first value.
		if(pausedTimeLerp == 0) {
			pausedTimeLerp = timeLerp;
			Debug.Log("setting pausedTimeLerp: " + pausedTimeLerp.ToString());
		}

		if(timeOfDayID>0) {
			SetTime(timeOfDayID-1);

			toySounds.PlayTimeControlRewindSound();

		} else if(timeOfDayID == 0) {

			// Started and stopped by name because StopCoroutine with a string only stops
			// coroutines started the same way; each press at stage 0 restarts the 1.9 s wait, so
			// the cutscene plays once, after the last press.
			StopCoroutine("WaitForTimeSoundThenSorryGuys");

			SetTime(0);
			toySounds.PlayTimeControlRewindSound();

			StartCoroutine("WaitForTimeSoundThenSorryGuys");
		}
	}

	IEnumerator WaitForTimeSoundThenSorryGuys() {
		yield return new WaitForSeconds(1.9f);

		sorryGuysVOOnlyCutscene.Interact();


	}
	
	public void SetTime (int timeID) {
		timeOfDayID = timeID;

		RuntimeVariables.SetIntegerValue(toyTimeVarID, timeID);

		Vector3 localAngles = timeLever.localEulerAngles;
		localAngles.z = Mathf.Lerp(-20, 20, (float)timeOfDayID / (timeCount-1));

		timeLever.localEulerAngles = localAngles;

		// Stage 0 is silent in ANIMAL mode, so Start and rewinds to zero there make no lever
		// sound.
		if(timeID>0 || (timeID == 0 && toyMode == ToyMode.CHARACTER)) {
			toySounds.PlayToyControlSound(1);
		}

		// Rewinding below the escape stage brings the animals back: their hotspots turn on and the
		// flag clears.
		if(toyMode == ToyMode.ANIMAL && timeID < animalEscapeStage && hasAnimalsEscaped == true) {
			foreach (Hotspot animalHotspot in animalHotspots) {
				animalHotspot.SendMessage("TurnOn");
			}
			hasAnimalsEscaped = false;
		}

		// Fires on every SetTime that lands exactly on floodStage in CHARACTER mode, including a
		// rewind back onto it.
		if(toyMode == ToyMode.CHARACTER && timeID == floodStage) {
			terminalScript.Flood();
		}


		
	}

	public void ChooseAnimal(int animalID) {
		ChooseAnimal(animalID, true);
	}

	public void ChooseAnimal(int animalID, bool shouldPlaySound) {
		// An id outside the handled values falls through every branch and keeps the previous
		// arrowAngle and stage limits; LANDSCAPE likewise changes only arrowAngle.
		animalType = (AnimalType)(animalID);

		// For example, PIG escapes and switches mode at stage 7 of 8 (4 in demo), while HORSE does
		// so at stage 8 of 9.
		if(animalType == AnimalType.PIG) {
			arrowAngle = 78.75f;
			animalEscapeStage = 7;
			modeSwitchStage = 7;
			if(isDemo) {
				animalEscapeStage = 4;
				modeSwitchStage = 4;
			}
			timeCount = 8;
		} else if (animalType == AnimalType.COW) {
			arrowAngle = 146.25f;
			animalEscapeStage = 7;
			modeSwitchStage = 7;
			if(isDemo) {
				animalEscapeStage = 4;
				modeSwitchStage = 4;
			}
			timeCount = 8;
		} else if (animalType == AnimalType.DUCK) {
			arrowAngle = 213.75f;
			animalEscapeStage = 7;
			modeSwitchStage = 7;
			if(isDemo) {
				animalEscapeStage = 4;
				modeSwitchStage = 4;
			}
			timeCount = 8;
		} else if (animalType == AnimalType.HORSE) {
			arrowAngle = 281.25f;
			animalEscapeStage = 8;
			modeSwitchStage = 8;
			if(isDemo) {
				animalEscapeStage = 4;
				modeSwitchStage = 4;
			}
			timeCount = 9;
		} else if(animalType==AnimalType.LANDSCAPE) {
			arrowAngle = 0;
		}
		if(shouldPlaySound) { toySounds.PlayToyControlSound(2); }
	}

	public void ChoosePerson(int personID) {
		ChoosePerson(personID, true);
	}

	public void ChoosePerson(int personID, bool shouldPlaySound) {

		// Only the arrow angle and the stored string change; timeCount for character mode comes
		// from SetMode.
		characterType = (CharacterType)personID;

		if(characterType == CharacterType.RYAN) {
			arrowAngle = 78.75f;
			RuntimeVariables.SetStringValue(charChoiceID, "Alex");
		} else if (characterType == CharacterType.NURSE) {
			arrowAngle = 281.25f;
			RuntimeVariables.SetStringValue(charChoiceID, "Nurse");
		} else if (characterType == CharacterType.DOCTOR) {
			arrowAngle = 213.75f;
			RuntimeVariables.SetStringValue(charChoiceID, "Doctor");
		} else if (characterType == CharacterType.AMY) {
			arrowAngle = 146.25f;
			RuntimeVariables.SetStringValue(charChoiceID, "Jordan");
		} else if (characterType == CharacterType.LANDSCAPE) {
			arrowAngle = 0f;
			RuntimeVariables.SetStringValue(charChoiceID, "Landscape");
		}

		if(shouldPlaySound) { toySounds.PlayToyControlSound(2); }
		
	}

	public void SetMode(int modeID) {
		SetMode((ToyMode)modeID);
	}

	/// <summary>
	/// For ANIMAL, timeCount is not reset and keeps whatever ChooseAnimal or an earlier SetMode
	/// left; hotspots and assets are switched before toyMode is updated.
	/// </summary>
	public void SetMode(ToyMode newMode) {

		string controlAnimalMsg = string.Empty;
		string controlCharMsg = string.Empty;

		bool animalOn = false;
		bool charOn = false;

		if(newMode == ToyMode.ANIMAL) {
			controlAnimalMsg = "TurnOn";
			animalOn = true;

			controlCharMsg = "TurnOff";
			charOn = false;

		} else if(newMode == ToyMode.CHARACTER) {
			controlAnimalMsg = "TurnOff";
			animalOn = false;

			controlCharMsg = "TurnOn";
			charOn = true;

			timeCount = 7;
		}

		foreach (Hotspot animalHotspot in animalHotspots) {
			animalHotspot.SendMessage(controlAnimalMsg);
		}
		foreach (Hotspot charHotspot in characterHotspots) {
			charHotspot.SendMessage(controlCharMsg);
		}

		foreach (GameObject animalAsset in animalAssets) {
			animalAsset.SetActive(animalOn);
		}
		foreach (GameObject charAsset in characterAssets) {
			charAsset.SetActive(charOn);
		}

		toyMode = newMode;
	}

	public void LowerToy () {
		AnimationState lowerToyState = GetComponent<Animation>()["LowerToy"];
		
		lowerToyState.time = 0;
		lowerToyState.speed = 1;
		
		GetComponent<Animation>().Play("LowerToy");
	}
	
	public void RaiseToy () {
		AnimationState lowerToyState = GetComponent<Animation>()["LowerToy"];
		
		// Starting at the clip's end with speed -1 plays the lowering clip in reverse, so raising
		// and lowering share one clip.
		lowerToyState.time = lowerToyState.length;
	
		lowerToyState.speed = -1;
		
		GetComponent<Animation>().Play("LowerToy");

		// Runs once the reversed clip has finished, and shows the time lever only in CHARACTER
		// mode.
		Invoke("RevealControl", lowerToyState.length);
	}

	void RevealControl() {
		if(toyMode == ToyMode.CHARACTER) {
			timeLeverHotspot.SendMessage("TurnOn");
			timeLeverControl.RevealControl();
		}
	}

	public void BuoyOn() {

		// Gravity and a non-kinematic body let BuoyancyForce move the toy; BuoyOff makes the body
		// kinematic again so physics no longer moves it.
		myRB.useGravity = true;
		myRB.isKinematic = false;
		buoyForce.enabled = true;
	}
	
	public void BuoyOff() {
		buoyForce.enabled = false;
		myRB.useGravity = false;
		myRB.isKinematic = true;
	}

	public void TurnOn() {
		StartCoroutine(TurnOnOff(true));
	}

	public void TurnOff() {
		StartCoroutine(TurnOnOff(false));
	}

	IEnumerator TurnOnOff(bool on) {

		// Hotspots change 0.3 s after the call rather than at once.
		yield return new WaitForSeconds(0.3f);

		string msg = string.Empty;
		if(on) {
			msg = "TurnOn";
		} else {
			msg = "TurnOff";
		}




		if(toyMode == ToyMode.ANIMAL) {
			foreach (Hotspot animalHotspot in animalHotspots) {
				animalHotspot.SendMessage(msg);
			}
		} else if(toyMode == ToyMode.CHARACTER) {
			foreach (Hotspot characterHotspot in characterHotspots) {
				characterHotspot.SendMessage(msg);
			}
		}

		Debug.Log("TurnOnOff: " + on + " choiceLeverHotspot: " + msg);
		choiceLeverHotspot.SendMessage(msg);
		

		// With shouldDisableTimeLever set, the time lever is still turned off here but never
		// turned on.
		if(shouldDisableTimeLever && on) {
		} else {
			timeLeverHotspot.SendMessage(msg);
		}
	}

	public bool IsAtToy() {
		// Reads the Adventure Creator boolean through the id resolved in Start.
		if(RuntimeVariables.GetBooleanValue(atToyVarID) == true) {
			return true;
		} else {
			return false;
		}
	}

	public void ResetTimeLerp() {

		// Update then eases timeLerp back toward the lever value starting from zero.
		timeLerp = 0;

	}

	public void EnableLevers() {

		Debug.Log("EnableLevers");
		// Reopens only the choice lever; the time lever and the choice hotspots keep their current
		// state.
		choiceLeverHotspot.SendMessage("TurnOn");
		
	}

}
