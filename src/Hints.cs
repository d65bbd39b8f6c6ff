/*
 * Shows timed input hints on screen: a hint label, a command label and one icon renderer whose
 * texture is swapped to draw a pressed or released button or a stick direction, plus top and
 * bottom letterbox bars. Each public hint method first calls ResetCoroutines, then stores the
 * label, command and offset in fields and starts a coroutine by its string name, which sets the
 * show flags and steps through textures on timers. Update copies those flags onto the renderers
 * each frame and cancels the running hint when the active hotspot changes or uses a walk-to-marker
 * action. On devices other than touch, buttonUp, buttonDown and the move textures stay unassigned
 * until ShowInteractButton or ShowInteractClick sets them. The letterbox either tweens the bar
 * meshes or, when forceAspectRatio is set, sets wantedAspectRatio on KickStarter.sysazaFPS.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using AC;
using SYSAZA.Menu;

public class Hints : MonoBehaviour {
	public MeshRenderer button;
	public TextMesh hintLabel;
	public TextMesh commandLabel;
	public MeshRenderer letterBoxTop;
	public MeshRenderer letterBoxBottom;

	/// <summary>
	/// The pair ShowButton actually draws; it is repointed by SetButtonTexturesToTouch,
	/// SetGamePadButtons and ShowInteractClick.
	/// </summary>
	Texture buttonUp;
	Texture buttonDown;
	public Texture buttonOUp;
	public Texture buttonODown;
	public Texture buttonLMBUp, buttonLMBDown;
	public Texture buttonAUp;
	public Texture buttonADown;
	public Texture buttonRMBUp;
	public Texture buttonRMBDown;
	public Texture stickUp;
	public Texture stickDown;
	public Texture stickLeft;
	public Texture stickRight;
	public Texture stickCenter;
	public Texture mouseUp;
	public Texture mouseDown;
	public Texture mouseLeft;
	public Texture mouseRight;
	public Texture mouseCenter;
	public Texture forgeButtonOUp;
	public Texture forgeButtonODown;
	public Texture forgeButtonAUp;
	public Texture forgeButtonADown;
	// mobile
	public Texture touchUp;
	public Texture touchDown;
	public Texture touchRight;
	public Texture touchLeft;
	public Texture touchButtonUp;
	public Texture touchButtonDown;

	/// <summary>
	/// Textures ShowStick draws, repointed to the touch, stick or mouse set.
	/// </summary>
	Texture moveUp, moveDown, moveLeft, moveRight, moveCenter;


	/// <summary>
	/// Handed from the public entry points to the coroutines through fields, since each coroutine
	/// is started by name with no argument.
	/// </summary>
	string label, command;
	private Vector2 hintOffset = Vector2.zero;

	/// <summary>
	/// Static, so one flag for every instance; set while a sequence runs and cleared at its end or
	/// by ResetCoroutines.
	/// </summary>
	public static bool isHinting = false;
	PlayerCursor playerCursor;
	PlayerInput playerInput;
	PlayerInteraction playerInteraction;
	public bool letterBox;
	bool shouldShowHint, shouldShowCommand, shouldShowButton;
	/// <summary>
	/// The hotspot seen on the previous frame, compared against the current one in Update.
	/// </summary>
	Hotspot lastHotspot;
 
	private float letterBoxRatio = 16/9f;// 1.7777778f;
	/// <summary>
	/// Starts at (0,0), so the first Update always sees a size change and calls LetterBoxReset.
	/// </summary>
	Vector2 lastSize = new Vector2();
	Hotspot _lastActiveHotspot;

	enum ButtonState {
		Clear,
		Down,
		Up
	}
	enum StickState {
		Clear,
		Center,
		Left,
		Right,
		Up,
		Down
	}

	void Awake () {
		// Hide LetterBox If forceAspectRatio
		if(KickStarter.settingsManager.forceAspectRatio) {
			letterBoxTop.GetComponent<Renderer>().enabled = false;
			letterBoxBottom.GetComponent<Renderer>().enabled = false;
		} else {
			letterBoxTop.GetComponent<Renderer>().enabled = true;
			letterBoxBottom.GetComponent<Renderer>().enabled = true;	
		}
		// All three components sit on the object tagged "GameEngine"; Update reads
		// playerInteraction every frame.
		playerCursor = GameObject.FindGameObjectWithTag("GameEngine").GetComponent<PlayerCursor>();
		playerInput = GameObject.FindGameObjectWithTag("GameEngine").GetComponent<PlayerInput>();
		playerInteraction = GameObject.FindGameObjectWithTag("GameEngine").GetComponent<PlayerInteraction>();
		ResetCoroutines();
		StartCoroutine(SetButtonTextures());
	}

	/// <summary>
	/// StopCoroutine with a string only stops coroutines started with the same string, so renaming
	/// any doX method means updating both this list and its StartCoroutine call. It also hides the
	/// hint, the command and the button and empties both labels.
	/// </summary>
	public void ResetCoroutines()
	{
		StopCoroutine("doTapButton");
		StopCoroutine("doRepeatTapButton");
		StopCoroutine("doHoldButton");
		StopCoroutine("doReleaseButton");
		StopCoroutine("doLook");
		StopCoroutine("doSteer");
		StopCoroutine("doMessage");
		shouldShowHint = false;
		shouldShowCommand = false;
		shouldShowButton = false;
		hintLabel.text = String.Empty;
		commandLabel.text = String.Empty;
		isHinting = false;
	}


	IEnumerator SetButtonTextures() {
		// IsMobile and IsForge read the GameSettings singleton, so this waits a frame at a time
		// until it exists.
		while(Singleton<GameSettings>.Instance == null) {
			yield return null;
		}
		// Touch takes precedence over ForgeTV; on any other device nothing is assigned here.
		if(IsMobile()) {
			SetButtonTexturesToTouch();
		} else if(IsForge()) {
			SetButtonTexturesToForge();
		}
	}

	bool IsMobile() {
		Debug.Log("is mobile " + Singleton<GameSettings>.Instance.IsMobile());
		return Singleton<GameSettings>.Instance.IsMobile();
	}

	void SetButtonTexturesToTouch() {
		buttonUp = touchButtonUp;
		buttonDown = touchButtonDown;
		moveUp =touchUp;
		moveDown=touchDown;
		moveLeft=touchLeft;
		moveRight=touchRight;
		// The centre stick state is drawn with the pressed touch button.
		moveCenter=touchButtonDown;



		// Goes to the same textures as the other touch
		buttonOUp = touchButtonUp;
		buttonODown = touchButtonDown;
		buttonAUp = touchButtonUp;
		buttonADown = touchButtonDown;
	}

	bool IsForge() {
		HardwareDevice device = Singleton<GameSettings>.Instance.GetHardwareDevice();
		return device == HardwareDevice.ForgeTV;
	}

	/// <summary>
	/// Only the O and A source textures change; buttonUp and buttonDown take them when
	/// SetGamePadButtons runs.
	/// </summary>
	void SetButtonTexturesToForge() {
		buttonOUp = forgeButtonOUp;
		buttonODown = forgeButtonODown;
		buttonAUp = forgeButtonAUp;
		buttonADown = forgeButtonADown;
	}
	/// <summary>
	/// The plain variants tween over 1.5 s; the Instant variants below snap to the end state.
	/// </summary>
	public void LetterBoxOn() {
		letterBox = true;
		LetterBox(false);
	}

	public void LetterBoxOff() {
		letterBox = false;
		LetterBox(false);
	}

	public void LetterBoxOnInstant() {
		letterBox = true;
		LetterBox(true);
	}

	public void LetterBoxOffInstant() {
		letterBox = false;
		LetterBox(true);
	}

	public void Update() {
		// A resolution change re-places the bars, or resets the aspect ratio, for the current
		// letterBox state.
		if(lastSize.x != Screen.width || lastSize.y != Screen.height) {
			LetterBoxReset();
		}

		_lastActiveHotspot = playerInteraction.GetActiveHotspot();
		// Besides a hotspot change, a WalkToMarker or FakeWalkToMarker use action resets every
		// frame, so a hint started while such a hotspot is active is cleared on the next frame.
		if(_lastActiveHotspot != lastHotspot || (_lastActiveHotspot != null && (_lastActiveHotspot.useButton.playerAction == PlayerAction.WalkToMarker || _lastActiveHotspot.useButton.playerAction == PlayerAction.FakeWalkToMarker))) {
			ResetCoroutines();
		}

		// Visibility:
		if(shouldShowHint) hintLabel.GetComponent<Renderer>().enabled = true;
		else hintLabel.GetComponent<Renderer>().enabled = false;

		if(shouldShowCommand) commandLabel.GetComponent<Renderer>().enabled = true;
		else commandLabel.GetComponent<Renderer>().enabled = false;

		if(shouldShowButton) button.enabled = true;
		else button.enabled = false;

		// Set New Size
		lastSize = new Vector2(Screen.width, Screen.height);

		// Places the hint at the hint offset from the most recent hint call.
		PositionHints();

		// Set LastHotspot thingy to prevent ResetCoroutines();
		if(_lastActiveHotspot != lastHotspot) {
			lastHotspot = _lastActiveHotspot;
		}

		// Override: Reset Last Hotspot If null
		if(_lastActiveHotspot == null) {
			lastHotspot = null;
		}

	}

	void PositionHints() {
		// The offset is used as world x and y with a fixed z of 2.
		transform.position = new Vector3(hintOffset.x, hintOffset.y, 2);
	}

	/// <summary>
	/// Unlike LetterBox, this snaps with no tween and keeps the bars' current height. With
	/// forceAspectRatio, letterBox on gives 16/9 ≈ 1.778, without the 20% widening LetterBox adds;
	/// off gives the screen ratio, e.g. 1280x1024 gives 1.25.
	/// </summary>
	void LetterBoxReset() {
		if(KickStarter.settingsManager.forceAspectRatio) {
			float ratio = letterBoxRatio;
			if(!letterBox) ratio = (float)Screen.width / (float)Screen.height;
            if (KickStarter.sysazaFPS != null)
            {
                KickStarter.sysazaFPS.wantedAspectRatio = ratio;
            }
            else
            {
                Debug.LogWarning("Hints trying to access TDCFPS, but it's null");
            }
		} else {
			Vector3 size = letterBoxTop.transform.localScale;
			size.x = Screen.width + 20;
			letterBoxTop.transform.localScale = letterBoxBottom.transform.localScale = size;
			// Detaching both bars makes the positions below world positions, so they no longer
			// move with this object when PositionHints runs.
			letterBoxBottom.transform.parent = letterBoxTop.transform.parent = null;
			if(letterBox) {
				// Integer division: at 1080 pixels high the top bar sits at 541 and the bottom bar
				// at -540; when off, each is pushed out by its own height.
				letterBoxTop.transform.position = new Vector3(0, Screen.height/2+1, 1);
				letterBoxBottom.transform.position = new Vector3(0, (-Screen.height/2), 1);
			} else {
				letterBoxTop.transform.position = new Vector3(0, Screen.height/2 + size.y, 1);
				letterBoxBottom.transform.position = new Vector3(0, -Screen.height/2 - size.y, 1);
			}
		}
	}

	void LetterBox (bool isInstant) {
		if(KickStarter.settingsManager.forceAspectRatio) {
			float ratio = letterBoxRatio;
			// With the 16/9 field value the condition holds, so ratio becomes 1.778 × 1.2 ≈ 2.133
			// before the off case replaces it with the screen ratio.
			if(ratio >= 16/9f) ratio += ratio*0.2f;
			if(!letterBox) ratio = (float)Screen.width / (float)Screen.height;
			if(!isInstant) {
				// HOTween animates the field named "wantedAspectRatio" on sysazaFPS over 1.5 s.
				HOTween.To(KickStarter.sysazaFPS, 1.5f, new TweenParms().Prop("wantedAspectRatio", ratio).Ease( EaseType.EaseOutSine ));
			} else {
				KickStarter.sysazaFPS.wantedAspectRatio = ratio;
			}
		} else {
			Vector3 size = letterBoxTop.transform.localScale;
			size.x = Screen.width + 20;
			// At 1920x1080 the height is (1080 − 960) / 2 + 4 = 64, which leaves a 2:1 strip
			// between the bars plus a 4-unit overlap.
			size.y = ((Screen.height - Screen.width/2f)/2f) + 4;
			letterBoxTop.transform.localScale = letterBoxBottom.transform.localScale = size;
			// At 1920x1080 and 64 high, on gives bottom −508 and top 509; off gives −604 and 604.
			// Bars ease out when entering and ease in when leaving.
			Vector3 targetBottomVec = new Vector3(0, (-Screen.height/2) + size.y/2f, 1);
			Vector3 targetTopVec = new Vector3(0, Screen.height/2 - size.y/2f + 1, 1);
			EaseType easeType = EaseType.EaseOutSine;
			if(!letterBox) {
				targetBottomVec = new Vector3(0, (-Screen.height/2) - size.y, 1);
				targetTopVec = new Vector3(0, Screen.height/2 + size.y, 1);
				easeType = EaseType.EaseInSine;
			}
			if(!isInstant) {
				HOTween.To(letterBoxTop.transform, 1.5f, new TweenParms().Prop("position", targetTopVec).Ease( easeType ));
				HOTween.To(letterBoxBottom.transform, 1.5f, new TweenParms().Prop("position", targetBottomVec).Ease( easeType ));
			} else {
				letterBoxTop.transform.position = targetTopVec;
				letterBoxBottom.transform.position = targetBottomVec;
			}
		}
	}

	void SetButtonTexture (Texture tex) {
		// Renderer.material gives this renderer its own material instance, so the texture swap
		// affects only this button.
		button.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
	}

	/// <summary>
	/// Clear hides the icon; Up or Down shows it with the matching texture.
	/// </summary>
	void ShowButton (ButtonState i) {
		shouldShowButton = false;
		if (i == ButtonState.Up) {
			SetButtonTexture(buttonUp);
			shouldShowButton = true;
		}
		else if (i == ButtonState.Down) {
			SetButtonTexture(buttonDown);
			shouldShowButton = true;
		}
	}

	void ShowStick (StickState i) {
		Debug.Log ("ShowStick: " + i );
		// Same pattern as ShowButton; at most one branch matches, and Clear matches none.
		shouldShowButton = false;
		if (i == StickState.Center) {
			SetButtonTexture(moveCenter);
			shouldShowButton = true;
		}
		if (i == StickState.Left) {
			SetButtonTexture(moveLeft);
			shouldShowButton = true;
		}
		if (i == StickState.Right) {
			SetButtonTexture(moveRight);
			shouldShowButton = true;
		}
		if (i == StickState.Up) {
			SetButtonTexture(moveUp);
			shouldShowButton = true;
		}
		if (i == StickState.Down) {
			SetButtonTexture(moveDown);
			shouldShowButton = true;
		}
	}
	public void ShowInteractButton (ActionHintMessage.ButtonToInteract button) {
		// On touch devices the textures set at startup are kept.
		if(IsMobile()) {
			return;
		}
		SetGamePadButtons(button);
	}

	void SetGamePadButtons(ActionHintMessage.ButtonToInteract button) {
		// A value other than O or A leaves the button pair unchanged but still switches the move
		// textures to the stick set.
		if (button == ActionHintMessage.ButtonToInteract.O) {
			buttonUp = buttonOUp;
			buttonDown = buttonODown;
		}
		else if (button == ActionHintMessage.ButtonToInteract.A) {
			buttonUp = buttonAUp;
			buttonDown = buttonADown;
		}
		Debug.Log("set move to stick");
		moveUp = stickUp;
		moveDown = stickDown;
		moveLeft = stickLeft;
		moveRight = stickRight;
		moveCenter = stickCenter;
	}

	public void ShowInteractClick (ActionHintMessage.ClickToInteract click) {
		if(IsMobile()) {
			return;
		}
		Debug.Log("showInteractClick");
		// The mouse variant of SetGamePadButtons: left or right mouse button art, plus the mouse
		// movement set.
		if (click == ActionHintMessage.ClickToInteract.Left) {
			buttonUp = buttonLMBUp;
			buttonDown = buttonLMBDown;
		} else if (click == ActionHintMessage.ClickToInteract.Right) {
			buttonUp = buttonRMBUp;
			buttonDown = buttonRMBDown;
		}
		moveUp = mouseUp;
		moveDown = mouseDown;
		moveLeft = mouseLeft;
		moveRight = mouseRight;
		moveCenter = mouseCenter;
	}

	/// <summary>
	/// Shows the hint label alone, with no button or command, for 3 s.
	/// </summary>
	public void Message(string label) {
		ResetCoroutines();
		this.label = label;
		Debug.Log("Show Message Hint");
		StartCoroutine("doMessage");
	}

	public void TapButton(string label, string command, Vector2 offset) {
		ResetCoroutines();
		this.label = label;
		this.command = command;
		hintOffset = offset;
		StartCoroutine("doTapButton");
	}

	public void RepeatTapButton(string label, string command, Vector2 offset) {
		ResetCoroutines();
		this.label = label;
		this.command = command;
		hintOffset = offset;
		StartCoroutine("doRepeatTapButton");
	}

	/// <summary>
	/// Four taps of 0.2 s up and 0.5 s down, then 3 s up: 5.8 s in total. At the end the text is
	/// emptied, but the show flags stay set until the next ResetCoroutines.
	/// </summary>
	IEnumerator doRepeatTapButton ()  {
		shouldShowHint = true;
		shouldShowCommand = true;
		hintLabel.text = label;
		commandLabel.text = command;
		isHinting = true;
		PositionHints();

		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(0.2f);
		ShowButton(ButtonState.Down);
		yield return new WaitForSeconds(0.5f);
		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(0.2f);
		ShowButton(ButtonState.Down);
		yield return new WaitForSeconds(0.5f);
		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(0.2f);
		ShowButton(ButtonState.Down);
		yield return new WaitForSeconds(0.5f);
		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(0.2f);
		ShowButton(ButtonState.Down);
		yield return new WaitForSeconds(0.5f);
		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(3);

		ShowButton(ButtonState.Clear);
		hintLabel.text = String.Empty;
		commandLabel.text = String.Empty;
		isHinting = false;
	}
	/// <summary>
	/// Two rounds of 0.25 s up, 0.5 s down and 1 s up: 3.5 s in total.
	/// </summary>
	IEnumerator doTapButton ()  {
		shouldShowHint = true;
		shouldShowCommand = true;
		hintLabel.text = label;
		commandLabel.text = command;
		isHinting = true;
		PositionHints();

		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(0.25f);
		ShowButton(ButtonState.Down);
		yield return new WaitForSeconds(0.5f);
		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(1);
		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(0.25f);
		ShowButton(ButtonState.Down);
		yield return new WaitForSeconds(0.5f);
		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(1);

		ShowButton(ButtonState.Clear);
		hintLabel.text = String.Empty;
		commandLabel.text = String.Empty;
		isHinting = false;
	}

	IEnumerator doMessage ()  {
		shouldShowHint = true;
		// Enabled here directly so the label shows at once, without waiting for Update.
		hintLabel.GetComponent<Renderer>().enabled = true;
		hintLabel.text = label;
		yield return new WaitForSeconds(3);
		hintLabel.text = String.Empty;
		isHinting = false;
	}

	public void HoldButton(string label, string command, Vector2 offset) {
		ResetCoroutines();
		this.label = label;
		this.command = command;
		hintOffset = offset;
		Debug.Log("Show Hold Hint");
		StartCoroutine("doHoldButton");
	}

	/// <summary>
	/// Up for 0.5 s, then held down for 3 s. The command label stays hidden because ResetCoroutines
	/// cleared its flag.
	/// </summary>
	IEnumerator doHoldButton ()  {
		shouldShowHint = true;
		hintLabel.text = label;
		isHinting = true;
		PositionHints();
		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(0.5f);
		ShowButton(ButtonState.Down);
		yield return new WaitForSeconds(3);


		ShowButton(ButtonState.Clear);
		hintLabel.text = String.Empty;
		isHinting = false;
	}

	public void ReleaseButton(string label, string command, Vector2 offset) {
		ResetCoroutines();
		this.label = label;
		this.command = command;
		hintOffset = offset;
		Debug.Log("Show Release Hint");
		StartCoroutine("doReleaseButton");
	}

	/// <summary>
	/// Down for 2 s, then up for 3 s: the reverse of the hold hint.
	/// </summary>
	IEnumerator doReleaseButton ()  {
		shouldShowHint = true;
		hintLabel.text = label;
		isHinting = true;
		PositionHints();
		ShowButton(ButtonState.Down);
		yield return new WaitForSeconds(2);
		ShowButton(ButtonState.Up);
		yield return new WaitForSeconds(3);

		ShowButton(ButtonState.Clear);
		hintLabel.text = String.Empty;
		commandLabel.text = String.Empty;
		isHinting = false;
	}

	public void Look(string label, string command, Vector2 offset) {
		ResetCoroutines();
		this.label = label;
		this.command = command;
		hintOffset = offset;
		isHinting = true;
		Debug.Log("Show Look Hint");
		StartCoroutine("doLook");
	}

	/// <summary>
	/// Centre for 2 s, then left, right, up and down at 0.5 s each: 4 s in total.
	/// </summary>
	IEnumerator doLook () {
		PrepareStickHint();
		ShowStick(StickState.Center);
		yield return new WaitForSeconds(2);
		ShowStick(StickState.Left);
		yield return new WaitForSeconds(0.5f);
		ShowStick(StickState.Right);
		yield return new WaitForSeconds(0.5f);
		ShowStick(StickState.Up);
		yield return new WaitForSeconds(0.5f);
		ShowStick(StickState.Down);
		yield return new WaitForSeconds(0.5f);

		ClearStickHint();
	}

	/// <summary>
	/// Shared by the stick hints; shows the label but never the command.
	/// </summary>
	void PrepareStickHint () {
		shouldShowHint = true;
		hintLabel.text = label;
		isHinting = true;
		PositionHints();
	}

	/// <summary>
	/// Uses a fixed label and a zero offset, so the hint sits at the origin.
	/// </summary>
	public void Steer() {
		ResetCoroutines();
		label = "Steer Go Kart";
		hintOffset = Vector2.zero;
		isHinting = true;
		StartCoroutine("doSteer");
	}

	/// <summary>
	/// Centre for 1 s, then left and right alternating twice at 0.5 s each: 3 s in total.
	/// </summary>
	IEnumerator doSteer () {
		PrepareStickHint();
		ShowStick(StickState.Center);
		yield return new WaitForSeconds(1);
		ShowStick(StickState.Left);
		yield return new WaitForSeconds(0.5f);
		ShowStick(StickState.Right);
		yield return new WaitForSeconds(0.5f);
		ShowStick(StickState.Left);
		yield return new WaitForSeconds(0.5f);
		ShowStick(StickState.Right);
		yield return new WaitForSeconds(0.5f);

		ClearStickHint();

	}

	void ClearStickHint () {
		ShowStick(StickState.Clear);
		hintLabel.text = String.Empty;
		commandLabel.text = String.Empty;
		isHinting = false;
	}


}
