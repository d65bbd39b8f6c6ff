/*
 * Starts the chosen cutscene through its Interact call, or only logs a warning when none is set.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionRunCutscene : Action {
	public Cutscene cutsceneToRun;

	public ActionRunCutscene() {
		isDisplayed = true;
		title = "Cutscene: Run Cutscene";
	}

	override public float Run( ) {
		if (cutsceneToRun != null) {
			cutsceneToRun.Interact();
		} else {
			Debug.LogWarning("Tried to run a null cutscene");
		}
		return 0;
	}
}
