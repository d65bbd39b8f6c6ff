/*
 * ShowPaper reparents the letter under paperHolder, or the bottle, at paperOffset and shows it,
 * remembering the bloom intensity if none is stored yet. HidePaper hides the letter, records
 * whether reading finished, and tweens the bloom back to the stored value over
 * bloomRestoreSeconds.
 */
using UnityEngine;
using Holoville.HOTween;

// A floating bottle whose letter (paper) is held up before the view while it is read and put away after.
public class Bottle : MonoBehaviour
{
	public bool hasStarted;
	public bool isFinished;
	public int currentMessage;
	public ControlSunShafts sunShafts;
	public GameObject paper;
	public Transform paperHolder;
	public Vector3 paperOffset = new Vector3(0f, 0.5f, 0f);
	public float bloomRestoreSeconds = 1f;
	/// <summary>
	/// A value of −1 means no bloom intensity is stored.
	/// </summary>
	float bloomIntensity = -1f;

	public void ShowPaper()
	{
		// Stores the value only once, so repeated ShowPaper calls keep the first reading.
		if (sunShafts != null && sunShafts.fastBloom != null && bloomIntensity < 0f)
			bloomIntensity = sunShafts.fastBloom.intensity;
		if (paper == null)
			return;
		paper.transform.SetParent(paperHolder != null ? paperHolder : transform, false);
		paper.transform.localPosition = paperOffset;
		paper.SetActive(true);
	}

	public void HidePaper(bool finished)
	{
		if (paper != null)
			paper.SetActive(false);
		isFinished = finished;
		if (bloomIntensity >= 0f && sunShafts != null && sunShafts.fastBloom != null)
		{
			HOTween.To(sunShafts.fastBloom, bloomRestoreSeconds, new TweenParms().Prop("intensity", bloomIntensity).Ease(EaseType.EaseInOutSine));
			// Clears the stored value so the next ShowPaper reads the bloom again.
			bloomIntensity = -1f;
		}
	}
}
