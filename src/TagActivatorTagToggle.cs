/*
 * Keeps toggleTag in TagMonitor in step with the inherited activator's messages. A tap message
 * flips the tag. Activated, visible and trigger-enter messages add it, and their opposites remove
 * it. Awake resets every message field to its default, so values set in the inspector are
 * overwritten.
 */
using UnityEngine;

/// <summary>
/// Adds and removes other tags.
/// </summary>
public class TagActivatorTagToggle : TagActivator {
	
	public string toggleTag;

	void Awake() {
		validMessage = "OnTagActivated";
		invalidMessage = "OnTagDeactivated";
		visibleMessage = "OnScreen";
		invisibleMessage = "OffScreen";

		triggerEnterMessage = "OnTriggerEnter";
		triggerExitMessage = "OnTriggerExit";
		
		tappedToggleMessage = "Toggle";
	}

	// Override OnMyTagMessage because we are creating our own messages that we want to process.
	// Please keep in mind we still want the original functionality of the TagActivator.
	protected override void OnMyTagMessage(string message) {
		// The base call still forwards the message to OnTagMessage receivers before the tag
		// changes.
		base.OnMyTagMessage(message);

		if (message == tappedToggleMessage) {
			if (TagMonitor.IsTagActive(toggleTag)) {
				TagMonitor.RemoveTag(toggleTag);
			}
			else {
				TagMonitor.AddTag(toggleTag);
			}
		}

		if (message == validMessage || 
		    message == visibleMessage || 
		    message == triggerEnterMessage) {
			
			TagMonitor.AddTag(toggleTag);
		}
		else if (message == invalidMessage || 
		         message == invisibleMessage || 
		         message == triggerExitMessage) {
			
			TagMonitor.RemoveTag(toggleTag);
		}
	}
}
