/*
 * Race HUD. Awake records the home positions of the labels and the timer offset, then hides
 * everything. TurnOn restores those homes and slides each element in with HOTween.From, then
 * starts the timer. TurnOff slides the elements back out, disables each one when its tween
 * completes, and turns off the results, side effects and star. DoTurnOnRaceResults reveals the
 * finish screen in timed steps. Lap2 and Lap3 swap the lap indicator, and WrongWay shows the
 * wrong-way sign.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RaceTrackGUI : MonoBehaviour {
	public RaceTrackTimer raceTrackTimer;
	
	public GUITexture lap1;
	public GUITexture lap2;
	public GUITexture lap3;
	public GUITexture labelLap;
	public GUITexture label1st;
	public GUITexture labelTime;
	
	public GUITexture wrongWay;
	
	public RaceTrackResultsColumn[] resultColumns;
	public RaceTrackSideEffectsColumn[] sideEffectsColumns;
	public RaceTrackStar star;
	
	/// <summary>
	/// Home positions let TurnOn undo the 0.5-unit slide that TurnOff leaves behind; without them,
	/// each race would push the elements further out.
	/// </summary>
	private Vector3 label1stPos, labelLapPos, lap1Pos, lap2Pos, lap3Pos, labelTimePos;
	private Vector2 timerOffset;
	
	public void Awake () {
		label1stPos = label1st.transform.localPosition;
		labelLapPos = labelLap.transform.localPosition;
		lap1Pos = lap1.transform.localPosition;
		lap2Pos = lap2.transform.localPosition;
		lap3Pos = lap3.transform.localPosition;
		labelTimePos = labelTime.transform.localPosition;
		timerOffset = raceTrackTimer.GetComponent<GUIText>().pixelOffset;
		
		raceTrackTimer.TurnOffTimer();
		
		lap1.enabled = lap2.enabled = lap3.enabled = false;;
		labelLap.enabled = label1st.enabled = labelTime.enabled = false;;
        wrongWay.enabled = false;
	
		foreach(RaceTrackResultsColumn column in resultColumns){
			column.TurnOffTextures();
		}
		
		foreach(RaceTrackSideEffectsColumn column in sideEffectsColumns){
			column.HideTextures();
		}
		
		star.TurnOffTextures();
	}
	
	public void WrongWay () {
		// From animates the component's y field from 150 back to its current value over 0.5 s.
		HOTween.From(wrongWay.GetComponent<RaceTrackGUITexture>(), 0.5f, new TweenParms().Prop("y",150f).Ease(EaseType.EaseOutBack));
		wrongWay.enabled = true;
	}
	
	void ResetLap () {
		lap1.enabled = lap2.enabled = lap3.enabled = false;
	}
	
	public void Lap2 () {
		ResetLap();
		
		lap2.enabled = true;
	}
	
	public void Lap3 () {
		ResetLap();
		
		lap3.enabled = true;
	}
	
	public void TurnOnRaceResults () {
		// Stopping first means a repeated call restarts the sequence instead of running two copies
		// at once.
		StopCoroutine("DoTurnOnRaceResults");
		StartCoroutine("DoTurnOnRaceResults");
	}
	
	/// <summary>
	/// With three result columns, the star results appear at 0.5 + 3 × 1.2 = 4.1 s, the column text
	/// turns off at 5.1 s and the side effects show at 7.1 s.
	/// </summary>
	IEnumerator DoTurnOnRaceResults () {
		star.TurnOnFlag();
		yield return new WaitForSeconds(0.5f);
		foreach(RaceTrackResultsColumn column in resultColumns){
			column.TurnOnResults();
			yield return new WaitForSeconds(1.2f);
		}
		star.TurnOnResults();
		yield return new WaitForSeconds(1.0f);
		
		foreach(RaceTrackResultsColumn column in resultColumns){
			column.TurnOffText();
		}
		
		
		yield return new WaitForSeconds(2.0f);
		
		foreach(RaceTrackSideEffectsColumn column in sideEffectsColumns){
			column.TurnOnSideEffects();
		}
		
	}
	
	public void TurnOffRaceResults () {
		TurnOff();
	}
	
	public void HideWrongWay () {
		wrongWay.enabled = false;
	}
	
	public void TurnOn () {
		label1st.transform.localPosition = label1stPos;
		labelLap.transform.localPosition = labelLapPos;
		lap1.transform.localPosition = lap1Pos;
		lap2.transform.localPosition = lap2Pos;
		lap3.transform.localPosition = lap3Pos;
		labelTime.transform.localPosition = labelTimePos;
		raceTrackTimer.GetComponent<GUIText>().pixelOffset = timerOffset;
		
		// From starts the label 0.5 units to the left and eases it back to the restored home
		// position.
		HOTween.From(label1st.transform, 0.5f, new TweenParms()
			.Prop("localPosition", label1st.transform.localPosition + Vector3.right * -0.5f)
			.Ease(EaseType.EaseOutBack)
        );
		label1st.enabled = true;
		
		HOTween.From(labelLap.transform, 0.5f, new TweenParms()
			.Prop("localPosition", labelLap.transform.localPosition + Vector3.right * -0.5f)
			.Ease(EaseType.EaseOutBack)
        );
		labelLap.enabled = true;
		
		HOTween.From(lap1.transform, 0.5f, new TweenParms()
			.Prop("localPosition", lap1.transform.localPosition + Vector3.right * 0.5f)
			.Ease(EaseType.EaseOutBack)
        );
		lap1.enabled = true;
		
		HOTween.From(labelTime.transform, 0.5f, new TweenParms()
			.Prop("localPosition", labelTime.transform.localPosition + Vector3.right * 0.5f)
			.Ease(EaseType.EaseOutBack)
        );
		labelTime.enabled = true;
		
		
		// The timer text eases from a pixel offset of (0, 30) back to the offset captured in
		// Awake.
		HOTween.From(raceTrackTimer.GetComponent<GUIText>(), 0.5f, new TweenParms()
			.Prop("pixelOffset", new Vector2(0, 30))
			.Ease(EaseType.EaseOutBack)
        );
		raceTrackTimer.GetComponent<GUIText>().enabled = true;

		raceTrackTimer.TurnOnTimer();
	}
	
	public void HandleOff (TweenEvent evt) {
		// parms[0] is the GUITexture passed to OnComplete alongside HandleOff; it is hidden once
		// its slide-out finishes.
		GUITexture t = (GUITexture)((object[])evt.parms)[0];
		t.enabled = false;
	}

	public void TurnOff () {
		// Stopping the coroutine keeps a running results sequence from showing columns again after
		// this hides them.
		StopCoroutine("DoTurnOnRaceResults");

		// Each element slides 0.5 units off in the same direction it entered from, then HandleOff
		// disables it; lap2 and lap3 get the same treatment whether or not they are visible.
		HOTween.To(label1st.transform, 0.5f, new TweenParms()
			.Prop("localPosition", label1st.transform.localPosition + Vector3.right * -0.5f)
			.Ease(EaseType.EaseOutBack)
			.OnComplete(HandleOff, label1st)
        );
		
		HOTween.To(labelLap.transform, 0.5f, new TweenParms()
			.Prop("localPosition", labelLap.transform.localPosition + Vector3.right * -0.5f)
			.Ease(EaseType.EaseOutBack)
			.OnComplete(HandleOff, labelLap)
        );
		
		HOTween.To(lap1.transform, 0.5f, new TweenParms()
			.Prop("localPosition", lap1.transform.localPosition + Vector3.right * 0.5f)
			.Ease(EaseType.EaseOutBack)
			.OnComplete(HandleOff, lap1)
        );
		
		HOTween.To(lap2.transform, 0.5f, new TweenParms()
			.Prop("localPosition", lap2.transform.localPosition + Vector3.right * 0.5f)
			.Ease(EaseType.EaseOutBack)
			.OnComplete(HandleOff, lap2)
        );
		
		HOTween.To(lap3.transform, 0.5f, new TweenParms()
			.Prop("localPosition", lap3.transform.localPosition + Vector3.right * 0.5f)
			.Ease(EaseType.EaseOutBack)
			.OnComplete(HandleOff, lap3)
        );
		
		HOTween.To(labelTime.transform, 0.5f, new TweenParms()
			.Prop("localPosition", labelTime.transform.localPosition + Vector3.right * 0.5f)
			.Ease(EaseType.EaseOutBack)
			.OnComplete(HandleOff, labelTime)
        );
		
		// The timer text has no completion handler; TurnOffTimer runs right away while its slide
		// is still in progress.
		HOTween.To(raceTrackTimer.GetComponent<GUIText>(), 0.5f, new TweenParms()
			.Prop("pixelOffset", new Vector2(0, 30))
			.Ease(EaseType.EaseInBack)
        );
		raceTrackTimer.TurnOffTimer();

		foreach(RaceTrackResultsColumn column in resultColumns){
			column.TurnOffResults();
		}
		
		foreach(RaceTrackSideEffectsColumn column in sideEffectsColumns){
			column.TurnOffSideEffects();
		}
		
		star.TurnOffResults();
	}
}
