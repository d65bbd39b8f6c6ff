/*
 * Shows a hint through the scene's Hints object and finishes at once by returning 0. The prompt is
 * a pad button when a joystick is connected and a mouse click otherwise. messageToSend then
 * chooses which Hints call shows the label, with its icon and hintOffset.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionHintMessage : Action
{
	public enum MessageToSend { Tap, RepeatTap, Hold, Release, Look, Message }
	public enum ButtonToInteract { O, A, X }
	public enum ClickToInteract { Left, Right }

	public MessageToSend messageToSend;
	public ButtonToInteract button;
	public ClickToInteract click;
	public string label = "";
	public Vector2 hintOffset = Vector2.zero;

	/// <summary>
	/// Marks the action as displayed and gives it its title when it is constructed.
	/// </summary>
	public ActionHintMessage () { isDisplayed = true; title = "SYSAZA: Hint Message"; }

	public override float Run ()
	{
		Hints hints = Object.FindObjectOfType<Hints> ();
		if (hints == null)
		{
			Debug.LogWarning ("Hint Message action found no Hints");
			// With no Hints in the scene, it only logs a warning.
			return 0f;
		}
		if (OuyaIntegration.GetInstance ().isJoystickConnected) hints.ShowInteractButton (button);
		else hints.ShowInteractClick (click);
		switch (messageToSend)
		{
			case MessageToSend.Tap: hints.TapButton (label, HintIcon.TAP_MESSAGE, hintOffset); break;
			case MessageToSend.RepeatTap: hints.RepeatTapButton (label, HintIcon.TAP_ALOT_MESSAGE, hintOffset); break;
			case MessageToSend.Hold: hints.HoldButton (label, HintIcon.HOLD_MESSAGE, hintOffset); break;
			case MessageToSend.Release: hints.ReleaseButton (label, HintIcon.RELEASE_MESSAGE, hintOffset); break;
			case MessageToSend.Look: hints.Look (label, string.Empty, hintOffset); break;
			// Message gets only the label; the icon and hintOffset are not passed.
			default: hints.Message (label); break;
		}
		return 0f;
	}
}
