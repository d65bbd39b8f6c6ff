/*
 * Stops and deactivates groups of ManagedSound objects when particular narrative events are
 * raised. Each disabler entry pairs one event with its sounds, and every matching entry is
 * applied.
 */
using UnityEngine;

public class ManagedSoundDisabler : MonoBehaviour 
{
	public NarrativeSoundDisabler[] disablers;

	private void Awake() {
		AddNarrativeListener();
	}

	private void AddNarrativeListener() {
		Events.instance.AddListener<NarrativeEvent>(OnNarrativeEvent);
	}

	/// <summary>
	/// Several entries can name the same event, and each one's sounds are disabled.
	/// </summary>
	private void OnNarrativeEvent (NarrativeEvent e) {
		for(int i = 0; i < disablers.Length; i ++) {
			if(e.name == disablers[i].narrativeEvent) {
				DisableManagedSounds(disablers[i].sounds);
			}
		}
	}

	private void DisableManagedSounds(ManagedSound[] sounds) {
		for(int i = 0; i < sounds.Length; i ++) {
			sounds[i].Stop();
			sounds[i].gameObject.SetActive(false);
		}
	}

	private void OnDestroy() {
		RemoveNarrativeListener();
	}

	private void RemoveNarrativeListener() {
		Events.instance.RemoveListener<NarrativeEvent>(OnNarrativeEvent);
	}
}
