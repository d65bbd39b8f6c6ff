/*
 * Waits for the "InteractionA" button to be pressed or released, or for look input, and can fail
 * after a fixed or random timeout. The first Run records the start time and whether the button is
 * already held. Each later call checks the deadline first, then compares the current button state
 * with the state stored on the previous poll. The outcome is kept in result, which End passes
 * through ProcessResult to choose between the success socket and the fail socket.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;

[System.Serializable]
public class ActionSYSAZAWaitForButton : Action
{
	public WaitTimeType waitTimeType;
	public float waitTime;
	public float waitTimeMin;
	public float waitTimeMax = 1f;
	public bool cancelHints;

	private float startTime;
	private float actualWaitTime;
	public ButtonState buttonState;
	private PlayerInput playerInput;

	private string actionName = "InteractionA";

	/// <summary>
	/// Whether the button was held on the previous poll. Down succeeds on a change from not held to
	/// held, and Up succeeds on a change from held to not held.
	/// </summary>
	private bool isAlreadyPressed;
	private bool result;

	// Post-processing
	public int skipActionTrue = -1;
	public ResultAction resultActionTrue;
	public Action skipActionTrueActual;
	public Cutscene linkedCutsceneTrue;
	public ActionListAsset linkedAssetTrue;
	
	public ResultAction resultActionFail = ResultAction.Stop;
	public int skipActionFail = -1;
	public Action skipActionFailActual;
	public Cutscene linkedCutsceneFail;
	public ActionListAsset linkedAssetFail;

	private Hints hints;
	
	public ActionSYSAZAWaitForButton() {
		isDisplayed = true;
		title = "SYSAZA: Wait for Button";
		numSockets = 2;
	}

	public override float Run() {
		if (!isRunning) {
			playerInput = KickStarter.playerInput;

			// A button already held when the action starts does not count as a Down, but releasing
			// it does count as an Up.
			isAlreadyPressed = playerInput.InputGetButton (actionName);

			// The action ends at once without setting result, so End routes on whatever value
			// result already holds.
			if (buttonState == ButtonState.ActionButtonDown || buttonState == ButtonState.ActionButtonUp) {
				Debug.LogError ("We're not using the Action Buttons anymore. Change this action. Exiting action...");
				return 0f;
			}

			// Zero means no time limit, and that includes a random draw of exactly 0. For example,
			// min 0.5 and max 2 give a limit somewhere between 0.5 s and 2 s.
			actualWaitTime = (waitTimeType == WaitTimeType.Fixed) ? waitTime : Random.Range (waitTimeMin, waitTimeMax);
			startTime = Time.time;

			isRunning = true;
			// If the button went down on this same frame, the press is checked in this call;
			// otherwise a tiny delay makes Run come back on the next frame.
			if (!playerInput.InputGetButtonDown (actionName)) {
				return (Time.deltaTime * 0.01f);
			}
		}
		
		if (isRunning) {
			result = false;

			if (actualWaitTime == 0f) {	// If there is no limit for the waiting time
			} else {	// Check that we're still in time
				// For example, a start at 10 s with a 2-second limit fails on the first poll where
				// Time.time is at least 12.
				if (startTime + actualWaitTime <= Time.time) { // If we're out of time
					Debug.Log ("Out of time :: FAIL :: " + playerInput.mouseState.ToString ());
					result = false;
					isRunning = false;
					return 0f;
				}
			}

			// Here, let's check for button presses
			if (playerInput) {
				bool isPressed = (playerInput.InputGetButtonDown (actionName) || playerInput.InputGetButton (actionName));
				string currentButtonStateString = string.Empty;
				if (playerInput.InputGetButtonDown (actionName))
					currentButtonStateString = "Down this frame";
				else if (playerInput.InputGetButton (actionName))
					currentButtonStateString = "Held this frame";
				else if (playerInput.InputGetButtonUp (actionName))
					currentButtonStateString = "Up this frame";
				else
					currentButtonStateString = "Not Pressed";
						
				switch (buttonState) {
				case ButtonState.Look:
					// Look succeeds only while free aim is unlocked and the aim input is larger
					// than 0.02.
					if (!playerInput.freeAimLock && playerInput.freeAim.magnitude > 0.02f) {
						result = true;
						isRunning = false;
						// stop all hints
						if (cancelHints) {
							// Resets the first Hints object found in the scene.
							hints = FindObjectOfType (typeof(Hints)) as Hints;
							hints.ResetCoroutines ();
						}
						return 0f;
					}
					break;
				case ButtonState.Down:
					if (isPressed && !isAlreadyPressed) {
						result = true;
						isRunning = false;
						// stop all hints
						if (cancelHints) {
							hints = FindObjectOfType (typeof(Hints)) as Hints;
							hints.ResetCoroutines ();
						}
						return 0f;
					}
					break;
				case ButtonState.Up:
					if (!isPressed && isAlreadyPressed) {
						Debug.Log ("Button Released :: SUCCESS :: " + currentButtonStateString);
						result = true;
						isRunning = false;
						// stop all hints
						if (cancelHints) {
							hints = FindObjectOfType (typeof(Hints)) as Hints;
							hints.ResetCoroutines ();
						}
						return 0f;
					}
					break;
				}
				// Stored for the next poll's comparison.
				isAlreadyPressed = (playerInput.InputGetButtonDown (actionName) || playerInput.InputGetButton (actionName));
			}
		}

		return (Time.deltaTime * 0.01f);
	}

	/// <summary>
	/// Routes to the true socket when result is set and to the fail socket otherwise, using each
	/// branch's own skip, cutscene and asset settings.
	/// </summary>
	public override ActionEnd End (List<Action> actions) {
		return ProcessResult(CheckCondition(), actions);
	}

	protected ActionEnd ProcessResult (bool result, List<Action> actions) {
		if (result) {
			return GenerateActionEnd (resultActionTrue, linkedAssetTrue, linkedCutsceneTrue, skipActionTrue, skipActionTrueActual, actions);
		} else {
			return GenerateActionEnd (resultActionFail, linkedAssetFail, linkedCutsceneFail, skipActionFail, skipActionFailActual, actions);
		}
	}
	
	public virtual bool CheckCondition () {
		return (result);
	}
	
	public enum WaitTimeType {
		Fixed,
		Random
	};
	public enum ButtonState {
		Up,
		Down,
		ActionButtonUp,
		ActionButtonDown,
		Look
	};

}
