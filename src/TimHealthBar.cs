/*
 * Refreshes the inherited heart bar from the knight's current and starting hit points whenever a
 * player damage event arrives.
 */
using UnityEngine;

public class TimHealthBar : UIHealthBar {

	private Knight _tim;

	protected override void OnAwake() {
		Events.instance.AddListener<PlayerDamageEvent>(OnDamageEvent);
	}

	private void OnDamageEvent(PlayerDamageEvent e) {
		// The knight is looked up on the first damage event and then cached.
		if(!_tim) {
			_tim = Singleton<LevelManager>.Instance.tim.GetComponent<Knight>();
		}
		UpdateHealthBar(_tim.hitPoints, _tim.startHitPoints);
	}

	private void OnDestroy() {
		Events.instance.RemoveListener<PlayerDamageEvent>(OnDamageEvent);
	}
}
