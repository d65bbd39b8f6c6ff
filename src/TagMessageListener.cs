/*
 * Subscribes to TagMonitor.OnTagMessage for its whole lifetime. When a message matches onMessage,
 * or customMessage when onMessage is "Custom", it performs the one action chosen by action: add or
 * remove a tag, send or broadcast a message, forward a tag message, or enable or disable an
 * object.
 */
using UnityEngine;

/// <summary>
/// Listens for tag messages from TagActivator and TagMonitor.
/// </summary>
public class TagMessageListener : MonoBehaviour {

	public AddRemove action;
	public string tag;
	public GameObject broadcastTarget;
	public string broadcastMessage;

	public string onMessage = "OnTagActivated";
	public string customMessage = string.Empty;

	public void Awake() {
		TagMonitor.OnTagMessage += OnTagMessage;
	}
	public void OnDestroy() {
		// Unsubscribing here stops the event from calling a destroyed listener.
		TagMonitor.OnTagMessage -= OnTagMessage;
	}

	public void OnTagMessage(string message) {
		string m = onMessage;
		if (onMessage == "Custom") {
			m = customMessage;
		}

		if (message == m) {
			// With a null or empty tag, tag actions do nothing, because the later branches test
			// other actions.
			if ((action == AddRemove.AddTag || action == AddRemove.RemoveTag) && tag != null && tag != string.Empty) {
				if (action == AddRemove.AddTag) {
					Debug.Log (gameObject.name + " adding: " + tag + " tag");
					TagMonitor.AddTag(tag);
				}
				else {
					Debug.Log (gameObject.name + " removing: " + tag + " tag");
					TagMonitor.RemoveTag(tag);
				}
			}
			else if (action == AddRemove.SendMessage) {
				// With no target, the message goes only to components on this object; the
				// BroadcastMessage branch below also reaches its children.
				if (broadcastTarget != null) {
					broadcastTarget.SendMessage(broadcastMessage, SendMessageOptions.DontRequireReceiver);
				}
				else {
					SendMessage(broadcastMessage, SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (action == AddRemove.BroadcastMessage) {
				if (broadcastTarget != null) {
					broadcastTarget.BroadcastMessage(broadcastMessage, SendMessageOptions.DontRequireReceiver);
				}
				else {
					BroadcastMessage(broadcastMessage, SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (action == AddRemove.SendTagMessage) {
				// SendTagMessage does nothing when no target is set.
				if (broadcastTarget != null) {
					broadcastTarget.SendMessage("OnTagMessage", broadcastMessage, SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (action == AddRemove.EnableGameObject || action == AddRemove.DisableGameObject) {
				GameObject tgt = broadcastTarget;
				if (tgt == null) {
					tgt = gameObject;
				}
				tgt.SetActive(action == AddRemove.EnableGameObject ? true : false);
			}
		}
	}
}
