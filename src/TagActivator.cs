/*
 * Watches one condition, chosen by mode, and reports changes as string messages through
 * OnMyTagMessage, which forwards them as OnTagMessage to components on the same object. Tag and
 * Visibility modes poll TagMonitor in Update and send a message only when the state changes.
 * Triggers and Tap modes only switch on their flags in Update, so contacts and taps before the
 * first Update send nothing.
 */
using UnityEngine;

public enum TagActivatorMode {
	Tag,
	Visibility,
	Triggers,
	Tap
};

/// <summary>
/// Activate and deactivate Tags by displayed by TagMonitor by tag conditions, triggers, visibility, tap, etc.
/// </summary>
public class TagActivator : MonoBehaviour {
	public TagActivatorMode mode = TagActivatorMode.Tag;
	
	public string validMessage = "OnTagActivated";
	public string invalidMessage = "OnTagDeactivated";

	public string visibleMessage = "OnScreen";
	public string invisibleMessage = "OffScreen";

	public string triggerEnterMessage = "OnTriggerEnter";
	public string triggerExitMessage = "OnTriggerExit";

	public string tappedToggleMessage = "Toggle";

	public string[] includeTags;
	public string[] excludeTags;

	protected bool wasInView = false;
	protected bool wasActivated = false;

	protected bool triggersActive = false;
	protected bool tapActive = false;

	// Virtual function to send a message to TagMonitor.  
	// You might overload this function to send specific messages to your application
	// such as to turn on game behaviours or change the application state.
	protected virtual void OnMyTagMessage(string message) {
		// With DontRequireReceiver, Unity logs no error when no component on this object has an
		// OnTagMessage method.
		SendMessage("OnTagMessage", message, SendMessageOptions.DontRequireReceiver);
	}

	protected void OnTriggerEnter(Collider c) {
		if (triggersActive) {
			// Only colliders tagged Human count, on both enter and exit.
			if (c.CompareTag("Human")) {
				OnMyTagMessage(triggerEnterMessage);
			}
		}
	}

	protected void OnTriggerExit(Collider c) {
		if (triggersActive) {
			if (c.CompareTag("Human")) {
				OnMyTagMessage(triggerExitMessage);
			}
		}
	}

	/// <summary>
	/// The hit is not read; the message is sent whenever tap mode has been switched on.
	/// </summary>
	public void Tapped(RaycastHit hit) {
		if (tapActive) {
			OnMyTagMessage(tappedToggleMessage);
		}
	}

	protected void Update() {
		if (mode == TagActivatorMode.Tag) {
			if (TagMonitor.IsValid(includeTags, excludeTags)) {
				// The valid message is sent once, when the state goes from invalid to valid;
				// frames that stay valid send nothing.
				if (!wasActivated) {
					OnMyTagMessage(validMessage);
				}
				wasActivated = true;
			}
			else {
				// Because wasActivated starts false, an object that is invalid from the start
				// never sends the invalid message.
				if (wasActivated) {
					OnMyTagMessage(invalidMessage);
					wasActivated = false;
				}
			}
		}
		else if (mode == TagActivatorMode.Visibility) {
			if (TagMonitor.ObjectInView(gameObject)) {
				if (!wasInView) {
					OnMyTagMessage(visibleMessage);
				}
				wasInView = true;
			}
			else {
				if (wasInView) {
					OnMyTagMessage(invisibleMessage);
					wasInView = false;
				}
			}
		}
		else if (mode == TagActivatorMode.Tap) {
			// Nothing in this class sets tapActive back to false, so taps stay active even if mode
			// changes later.
			tapActive = true;
		}
		else {
			// Nothing on an update or a tick.
			triggersActive = true;
		}
	}
}
