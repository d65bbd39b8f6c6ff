/*
 * While isTiming, counts scaled time and writes it as minutes:seconds to this object's GUIText.
 */
using UnityEngine;

public class RaceTrackTimer : MonoBehaviour {
	public bool isTiming;
	public float elapsed;
	
	public void TurnOnTimer () {
		elapsed = 0;
		isTiming = true;
		ShowTime();
	}
	
	public void TurnOffTimer () {
		isTiming = false;
		GUIText text = GetComponent<GUIText>();
		if (text != null) text.enabled = false;
	}
	
	void Update () {
		if (!isTiming) return;
		elapsed += Time.deltaTime;
		ShowTime();
	}
	
	void ShowTime () {
		GUIText text = GetComponent<GUIText>();
		// For example, 75.5 seconds shows as "1:15.50".
		if (text != null) text.text = string.Format("{0}:{1:00.00}", (int)(elapsed / 60f), elapsed % 60f);
	}
}
