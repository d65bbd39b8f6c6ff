/*
 * Drives one float parameter on an Animator, and optionally on a second one, from the player's
 * mouse or touch input, and runs cutscenes at set points. Update reads the input each frame and
 * either sets the rate in goalValue or lets it decay. FixedUpdate then adds that rate to the
 * parameter, clamps it to 0..1 and checks the peak and reset thresholds. Input only has an effect
 * while playOnAwake is true, which TurnOn and TurnOff switch, and Start must have found the
 * PlayerInput first.
 */
using UnityEngine;
using AC;

public class AnimatorParameterEngine : MonoBehaviour
{

	public enum ButtonState
	{
		Up,
		Down,
		Hold,
		ActionButtonUp,
		ActionButtonDown,
		ActionButtonHold
	}

	public bool playOnAwake;
	public Animator animator;
	public Animator secondAnimator;
	public ButtonState buttonState = ButtonState.Down;
	public Cutscene cutsceneAtPeakValue;

	public Cutscene cutsceneUsed;
	public float resetValue;
	/// <summary>
	/// Latch set when the parameter reaches peakValue and cleared only when it falls to resetValue
	/// or below, so the peak cutscene fires once per rise.
	/// </summary>
	private bool peakValueTriggered;
	public string parameter;
	public float goalValue;
	public float goal;
	public float peakValue = 1f;
	public bool shouldResetAfterPeakValue = true;
	public float buttonFactor = 0.1f;
	public float decayToZeroInSeconds = 1f;
	private float t = 1f;
	private PlayerInput playerInput;
	public bool hasUsed;
	/// <summary>
	/// Accumulates 0.2 per Increment call until hasUsed is set; TurnOn does not clear it, so after
	/// a later TurnOn the next Increment can fire cutsceneUsed at once.
	/// </summary>
	private float timeUsing;
	private bool touching;

	public AnimatorParameterEngine ()
	{
	}

	public void TurnOn ()
	{
		playOnAwake = true;
		hasUsed = false;
		Debug.Log ("TurnOn() AnimatorParameterEngine " + gameObject.name);

	}

	public void TurnOff ()
	{
		animator.SetFloat (parameter, 0f);
		playOnAwake = false;
	}

	private void Start ()
	{
		playerInput = GameObject.FindWithTag ("GameEngine").GetComponent<PlayerInput> ();
		hasUsed = false;
	}

	private void Increment ()
	{
		// The rate is set to buttonFactor rather than added to, so repeated presses do not stack.
		goalValue = buttonFactor;
		if (!hasUsed) {
			// With 0.2 added per call, timeUsing passes 1 after about six calls, and the next call
			// sets hasUsed and runs cutsceneUsed.
			if (timeUsing > 1f) {
				hasUsed = true;
				if (cutsceneUsed) {
					cutsceneUsed.Interact ();
				}
			}
			timeUsing += 0.2f;
		}
	}

	private void Decrement ()
	{
		// goalValue is not floored at zero, so it keeps falling and turns negative. With
		// decayToZeroInSeconds 1 and buttonFactor 0.1, it reaches 0 after about 0.1 s of decay and
		// then pulls the parameter down.
		goalValue -= Time.deltaTime / decayToZeroInSeconds;
	}

	private void FixedUpdate ()
	{
		if (playOnAwake) {
			// In FixedUpdate, Time.deltaTime gives the fixed step. With goalValue 0.1 and a 0.02 s
			// step, the parameter rises 0.002 per step.
			goal = animator.GetFloat (parameter) + goalValue * Time.deltaTime;
			goal = Mathf.Clamp01 (goal);

			animator.SetFloat (parameter, goal);

			if (secondAnimator) {
				secondAnimator.SetFloat (parameter, goal);
			}

			// set the bool if the peak value hasn't been hit
			if (goal >= peakValue && !peakValueTriggered) {
				peakValueTriggered = true;
				if (cutsceneAtPeakValue != null) {
					Debug.Log ("Cutscene [" + cutsceneAtPeakValue.name + "] at peakvalue interact");
					cutsceneAtPeakValue.Interact ();
					// goalValue is only zeroed when a peak cutscene is assigned.
					if (shouldResetAfterPeakValue)
						goalValue = 0f;
				}
			}

			// reset the boolean if the animator features close it's reset value
			if (goal <= resetValue && peakValueTriggered) {
				peakValueTriggered = false;
			}
		}
	}

	private void Update ()
	{
		if (playOnAwake) {
			// Down and ActionButtonDown rise on SingleClick, Up and ActionButtonUp on LetGo, and
			// Hold and ActionButtonHold on HeldDown.
			bool shouldIncrement = (buttonState == ButtonState.Down && playerInput.mouseState == MouseState.SingleClick)
				|| (buttonState == ButtonState.Up && playerInput.mouseState == MouseState.LetGo)
				|| (buttonState == ButtonState.Hold && playerInput.mouseState == MouseState.HeldDown)
				|| (buttonState == ButtonState.ActionButtonDown && playerInput.mouseState == MouseState.SingleClick)
				|| (buttonState == ButtonState.ActionButtonUp && playerInput.mouseState == MouseState.LetGo)
				|| (buttonState == ButtonState.ActionButtonHold && playerInput.mouseState == MouseState.HeldDown);
			// States matched by neither expression, such as LetGo in Down mode, leave goalValue
			// unchanged for that frame.
			bool shouldDecrement = (buttonState == ButtonState.Down && (playerInput.mouseState == MouseState.HeldDown || playerInput.mouseState == MouseState.Normal))
				|| (buttonState == ButtonState.Up && playerInput.mouseState == MouseState.Normal)
				|| (buttonState == ButtonState.ActionButtonDown && (playerInput.mouseState == MouseState.HeldDown || playerInput.mouseState == MouseState.Normal))
				|| (buttonState == ButtonState.ActionButtonUp && playerInput.mouseState == MouseState.Normal)
				|| (buttonState == ButtonState.ActionButtonHold && playerInput.mouseState == MouseState.Normal)
				|| (buttonState == ButtonState.Hold && playerInput.mouseState == MouseState.Normal);
			// In touch UI mode, the touch state replaces both mouse results.
			if (OuyaIntegration.GetInstance ().isTouchUI) {
				shouldIncrement = OuyaIntegration.GetInstance ().isTouching;
				shouldDecrement = !OuyaIntegration.GetInstance ().isTouching;
			}
			if (buttonState == ButtonState.ActionButtonDown || buttonState == ButtonState.ActionButtonHold || buttonState == ButtonState.ActionButtonUp) {
				Debug.LogError ("AnimatorParameterEngine: no more action buttons");
			}
			// If both flags are true, increment takes priority.
			if (shouldIncrement) {
				Increment ();
			} else if (shouldDecrement) {
				Decrement ();
			}
		}
	}
}
