/*
 * Deactivates this object the first time the narrative event named by eventName is raised, then
 * stops listening. An empty eventName means it never subscribes and stays active.
 */
using UnityEngine;

public class DisappearingGround : MonoBehaviour {
    public string eventName;

    private NarrativeEvents _event;

    private void Awake() {
        if (eventName != string.Empty) {
            _event = eventName.ToEnum<NarrativeEvents>();
            Events.instance.AddListener<NarrativeEvent>(OnNarrativeEvent);
        }
    }

    private void OnNarrativeEvent(NarrativeEvent e) {
        if (e.name == _event) {
            Events.instance.RemoveListener<NarrativeEvent>(OnNarrativeEvent);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unsubscribes when destroyed so the global Events instance keeps no handler for a destroyed
    /// object.
    /// </summary>
    private void OnDestroy() {
        Events.instance.RemoveListener<NarrativeEvent>(OnNarrativeEvent);
    }
}
