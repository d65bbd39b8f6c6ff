/*
 * TurnOnFlag drops the flag in from 0.5 units above, and TurnOnResults grows each result texture
 * from zero scale. TurnOffResults raises the flag, then hides the flag and results and puts the
 * flag back.
 */
using UnityEngine;
using Holoville.HOTween;

public class RaceTrackStar : MonoBehaviour {
	public GUITexture flag;
	public GUITexture[] results;
	
	public void TurnOffTextures () {
		flag.enabled = false;
		foreach (GUITexture t in results) t.enabled = false;
	}
	
	public void TurnOnFlag () {
		HOTween.From(flag.transform, 0.5f, new TweenParms().Prop("localPosition", flag.transform.localPosition + Vector3.up * 0.5f).Ease(EaseType.EaseOutBack));
		flag.enabled = true;
	}
	
	public void TurnOnResults () {
		foreach (GUITexture t in results) {
			HOTween.From(t.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack));
			t.enabled = true;
		}
	}
	
	public void TurnOffResults () {
		Vector3 home = flag.transform.localPosition;
		HOTween.To(flag.transform, 0.5f, new TweenParms().Prop("localPosition", home + Vector3.up * 0.5f).Ease(EaseType.EaseInBack).OnComplete(() => { TurnOffTextures(); flag.transform.localPosition = home; }));
	}
}
