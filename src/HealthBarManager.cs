/*
 * Hides both health bars at start and shows the boss or Tim bar when the matching narrative event
 * arrives; the listener is removed when the object is destroyed.
 */
using UnityEngine;

public class HealthBarManager : MonoBehaviour {
	public UIHealthBar timHealthBar;
	public UIHealthBar bossHealthBar;

	void Start () {
		timHealthBar.gameObject.SetActive(false);
		bossHealthBar.gameObject.SetActive(false);
		Events.instance.AddListener<NarrativeEvent>(OnNarrativeEvent);
	}
	private void OnNarrativeEvent (NarrativeEvent e) {
		if(e.name == NarrativeEvents.BossBattle) {
			bossHealthBar.gameObject.SetActive(true);
		} else if (e.name == NarrativeEvents.SwitchToTim) {
			timHealthBar.gameObject.SetActive(true);
		}
	}
	void OnDestroy()
	{
		// Pairs with the AddListener in Start.
		Events.instance.RemoveListener<NarrativeEvent>(OnNarrativeEvent);
	}
}
