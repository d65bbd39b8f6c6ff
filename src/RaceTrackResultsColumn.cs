/*
 * Slides a results column in and out and switches its GUITextures and GUITexts. TurnOnResults
 * tweens from slide units lower up to its place. TurnOffResults tweens down, then hides all and
 * puts the column back at its place for the next slide-in.
 */
using UnityEngine;
using Holoville.HOTween;

public class RaceTrackResultsColumn : MonoBehaviour {
	public GUITexture[] textures;
	public GUIText[] texts;
	public float slide = 0.5f;
	
	public void TurnOffTextures () {
		foreach (GUITexture t in textures) t.enabled = false;
		TurnOffText();
	}
	
	public void TurnOnResults () {
		HOTween.From(transform, 0.5f, new TweenParms().Prop("localPosition", transform.localPosition + Vector3.up * -slide).Ease(EaseType.EaseOutBack));
		foreach (GUITexture t in textures) t.enabled = true;
		foreach (GUIText t in texts) t.enabled = true;
	}
	
	public void TurnOffText () {
		foreach (GUIText t in texts) t.enabled = false;
	}
	
	public void TurnOffResults () {
		Vector3 home = transform.localPosition;
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", home + Vector3.up * -slide).Ease(EaseType.EaseInBack).OnComplete(() => { TurnOffTextures(); transform.localPosition = home; }));
	}
}
