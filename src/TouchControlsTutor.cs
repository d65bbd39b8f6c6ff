/*
 * Shows one touch-control overlay at a time to teach moving, ducking, jumping or attacking. Every
 * Teach call stops the stick coroutine, kills the pulse tween, hides all overlays, then shows one.
 * Stick lessons loop until another Teach call or HideControls stops them, because the coroutine
 * ends by calling TeachMove or TeachDuck again.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class TouchControlsTutor : MonoBehaviour, IControlsTutor {

	public GameObject stickCenter, stickRight, stickDown, jumpButton, attackButton;

	private Image _buttonSprite;

	private ControlPrompt _prompt;
	private float _stickAnimationDelay = 0.5f;

	void Awake() {
		HideButtons();
	}

	private	void HideButtons () {
		stickCenter.SetActive(false);
		stickRight.SetActive(false);
		stickDown.SetActive(false);
		jumpButton.SetActive(false);
		attackButton.SetActive(false);
	}

	public void TeachMove() {
		_prompt = ControlPrompt.Move;
		UpdateActiveButton(stickCenter);
		// The coroutine is started by name so that StopCoroutine with the same name in
		// ClearAnimations can stop it.
		StartCoroutine("AnimateStick", stickRight);
	}

	public void TeachDuck() {
		_prompt = ControlPrompt.Duck;
		UpdateActiveButton(stickCenter);
		StartCoroutine("AnimateStick", stickDown);
	}

	public void TeachJump() {
		UpdateActiveButton(jumpButton);
		PulseButton(jumpButton);
	}

	public void TeachAttack() {
		UpdateActiveButton(attackButton);
		PulseButton(attackButton);
	}

	private void UpdateActiveButton(GameObject ob) {
		ClearAnimations();
		HideOverlays();
		ob.SetActive(true);
	}

	private void HideOverlays() {
		stickCenter.SetActive(false);
		stickRight.SetActive(false);
		stickDown.SetActive(false);
		jumpButton.SetActive(false);
		attackButton.SetActive(false);
	}

	private void ClearAnimations() {
		StopCoroutine("AnimateStick");
		if(_buttonSprite) {
			HOTween.Kill(_buttonSprite);	
		}
	}

	private void PulseButton(GameObject button) {
		_buttonSprite = button.GetComponent<Image>();
		_buttonSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		// The tween runs from alpha 0.2 up to the full colour set above, yoyo-looping forever (-1)
		// until ClearAnimations kills it.
		HOTween.From(_buttonSprite, 1.0f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.2f)).Loops(-1, LoopType.Yoyo));
	}

	private IEnumerator AnimateStick(GameObject stickPos) {
		yield return new WaitForSeconds(_stickAnimationDelay);
		stickPos.SetActive(true);
		stickCenter.SetActive(false);
		yield return new WaitForSeconds(_stickAnimationDelay);
		// The cycle repeats: the centre stick shows for 0.5 s, then the pushed stick for 0.5 s.
		if(_prompt == ControlPrompt.Move) {
			TeachMove();
		}
		else {
			TeachDuck();
		}
	}

	public void HideControls(ControlPrompt prompt) {
		ClearAnimations();
		HideOverlays();
	}
}
