/*
 * Fades full-screen title text and a black background with HOTween colour tweens, chained through
 * OnComplete callbacks. TurnOn shows the opening card, whose instructions pulse until Interact
 * fades the card and background away and hides it. TurnOff fades to black, then fades in the
 * ending texts with a pulsing exit prompt. ShowBlack fades to black, swaps the title text and
 * reuses the Interact sequence. The master title has its own separate fade in and out.
 */
using Holoville.HOTween;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TitleCard : MonoBehaviour {

	public bool hideBlack = false;
	public Image backgroundImage;
	public TextMeshProUGUI textTitle;
	public TextMeshProUGUI textHeading;
	public TextMeshProUGUI textDemo;
	public TextMeshProUGUI textInstructions;
	public TextMeshProUGUI textEnd;
	public TextMeshProUGUI textExit;
	public TextMeshProUGUI textMasterTitle;

	private bool started = false;

	public bool isDemo = true;

	public string afterBlackText = string.Empty;

	/// <summary>
	/// All texts except the master title start fully transparent, so the later tweens fade them in
	/// from nothing.
	/// </summary>
	public void Awake() {
		textTitle.color = Color.clear;
		textHeading.color = Color.clear;
		textInstructions.color = Color.clear;
		textDemo.color = Color.clear;
		textEnd.color = Color.clear;
		textExit.color = Color.clear;
	}

	public void TurnOff() {
		// Enabled(true) activates the objects first, because tweens on inactive objects would not
		// be visible.
		Enabled(true);
		backgroundImage.color = Color.clear;
		backgroundImage.gameObject.SetActive(true);
		HOTween.To(backgroundImage, 3f, new TweenParms().Prop("color", Color.black).Ease(EaseType.EaseInOutSine).OnComplete(HandleEnd));
	}

	public void HandleEnd() {
		Color heading = Color.white;
		heading.a = 0.5f;

		Color exit = Color.white;
		exit.a = 0.8f;

		// Tagging tweens with titleTween lets Interact kill every pending or looping tween in one
		// call.
		HOTween.To(textTitle, 3f, new TweenParms().Prop("color", Color.white).Id("titleTween").Ease(EaseType.EaseInOutSine));
		HOTween.To(textEnd, 3f, new TweenParms().Prop("color", heading).Id("titleTween").Ease(EaseType.EaseInOutSine));
		HOTween.To(textExit, 3f, new TweenParms().Prop("color", exit).Id("titleTween").Ease(EaseType.EaseInOutSine).OnComplete(GlowEnd));
	}

	public void TurnOn() {
		Enabled(true);
		// Started is reset so that Glow can start the instructions pulse after the fade-in.
		started = false;
		backgroundImage.color = Color.black;
		Color heading = Color.white;
		heading.a = 0.5f;

		Color demo = Color.white;
		demo.a = 0.8f;
		
		HOTween.To(textTitle, 1f, new TweenParms().Prop("color", Color.white).Id("titleTween").Ease(EaseType.EaseInOutSine).Delay(1f));
		HOTween.To(textHeading, 1f, new TweenParms().Prop("color", heading).Id("titleTween").Ease(EaseType.EaseInOutSine).Delay(1f));
		HOTween.To(textDemo, 1f, new TweenParms().Prop("color", Color.white).Id("titleTween").Ease(EaseType.EaseInOutSine).Delay(1f));
		HOTween.To(textInstructions, 1f, new TweenParms().Prop("color", demo).Id("titleTween").Ease(EaseType.EaseInOutSine).Delay(1f).OnComplete(Glow));
	}

	public void Glow() {
		// If Interact runs during the one-second delay or fade, the pulse is not started.
		if (!started) {
			// Loops -1 repeats forever, and YoyoInverse swings between the current 0.8 alpha and
			// full white.
			HOTween.To(textInstructions, 3f, new TweenParms().Prop("color", Color.white).Id("titleTween").Ease(EaseType.EaseInOutSine).Loops(-1, LoopType.YoyoInverse));
		}
	}

	public void GlowEnd() {
		HOTween.To(textExit, 3f, new TweenParms().Prop("color", Color.white).Id("titleTween").Ease(EaseType.EaseInOutSine).Loops(-1, LoopType.YoyoInverse));
	}

	public void Interact() {
		started = true;
		// Kill stops the instructions pulse and any fade still pending, so they cannot fight the
		// fades below.
		HOTween.Kill("titleTween");
		HOTween.To(textDemo, 1f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInOutSine));
		// The title fade's completion starts the chain: background clears, then the texts fade,
		// then everything is hidden.
		HOTween.To(textTitle, 1f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseInOutSine).OnComplete(HandleFadeIn));
		HOTween.To(textInstructions, 1f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInOutSine));
	}

    // black fade in..
	public void ShowBlack() {
		backgroundImage.color = Color.clear;
		backgroundImage.gameObject.SetActive(true);
		// Only the title tween's completion continues the sequence.
		HOTween.To(textTitle, 3f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInOutSine).OnComplete(AfterShowBlack));
		HOTween.To(textInstructions, 3f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInOutSine));
		HOTween.To(backgroundImage, 3f, new TweenParms().Prop("color", Color.black).Ease(EaseType.EaseInOutSine));
	}

    public void MasterFadeIn() {
		textMasterTitle.gameObject.SetActive(true);
        textMasterTitle.color = Color.clear;
		HOTween.To(textMasterTitle, 3f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseInOutSine));
    }

    public void MasterFadeOut() {
		HOTween.To(textMasterTitle, 3f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInOutSine));
    }

	public void AfterShowBlack() {
		// The new title text is set while it is invisible, and Interact then fades it back in.
		textTitle.text = afterBlackText;
		Interact();
	}

	public void HandleFadeIn() {
		// The background fades from black to clear before the texts fade out.
		HOTween.To(backgroundImage, 3f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInOutSine).OnComplete(HandleFadeOut));
	}

	public void HandleFadeOut() {
		HOTween.To(textTitle, 3f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInOutSine).Delay(1f));
		// The heading fade ends last, after its one-second delay and three seconds, so it hides
		// the objects.
		HOTween.To(textHeading, 3f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.EaseInOutSine).Delay(1f).OnComplete(HandleDisable));
	}

	public void HandleDisable() {
		Enabled(false);
	}

	public void Enabled(bool e) {
		// With hideBlack set, the background stays hidden even when the card is shown.
		if (hideBlack) {
			backgroundImage.gameObject.SetActive(false);
		} else {
			backgroundImage.gameObject.SetActive(e);
		}

		textTitle.gameObject.SetActive(e);
		textInstructions.gameObject.SetActive(e);

		// The heading, demo, end and exit texts appear only when isDemo is set, but are always
		// hidden when disabling.
		if (isDemo || !e) {
			textHeading.gameObject.SetActive(e);
			textDemo.gameObject.SetActive(e);
			textExit.gameObject.SetActive(e);
			textEnd.gameObject.SetActive(e);
		} else {
			textHeading.gameObject.SetActive(false);
			textDemo.gameObject.SetActive(false);
			textExit.gameObject.SetActive(false);
			textEnd.gameObject.SetActive(false);
		}
		
	}
}
