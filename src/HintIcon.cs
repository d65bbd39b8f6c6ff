/*
 * Shows an input hint through the scene's Hints component while this object's AC hotspot is the
 * player's active one, and hides it once the player uses the configured input. Update tracks hover
 * each frame, optionally waiting delayInSeconds before calling ShowHint. ShowHint picks a gamepad
 * button or mouse click prompt by whether a joystick is connected, then the message kind. The
 * static currentHotspot records which icon last showed a hint, so HideHint clears Hints only for
 * that icon. After an interaction the hint stays hidden until TurnOn clears hasInteracted.
 */
using UnityEngine;
using AC;

public class HintIcon : MonoBehaviour {
	
	public ActionHintMessage.MessageToSend messageToSend;
	public ActionHintMessage.ButtonToInteract button;
	public ActionHintMessage.ClickToInteract click;
	public bool hideOnAction = true;
	
	public string label;
	
	public float delayInSeconds = 0.0f;
	public Vector2 hintOffset = new Vector2 (0.0f, 0.0f);
	
	private AC.PlayerInteraction playerInteraction;
	
	private AC.Hotspot hotspot;
	
	private Hints hints;
		
	public bool isActive = false;
	
	public bool hasInteracted = false;
	
	public bool hasHinted = false;
	
	public float delay = 0.0f;
	
	/// <summary>
	/// Shared by every HintIcon: the hotspot whose hint was shown most recently.
	/// </summary>
	public static AC.Hotspot currentHotspot;
	
	public static string TAP_MESSAGE = "TAP";
	public static string TAP_ALOT_MESSAGE = "TAP ALOT";
	public static string HOLD_MESSAGE = "HOLD";
	public static string RELEASE_MESSAGE = "RELEASE";
	
	private AC.PlayerInput playerInput;
	
	// Use this for initialization
	void Awake () {
		playerInteraction = AC.KickStarter.playerInteraction;
		playerInput = AC.KickStarter.playerInput;
		hotspot = GetComponent<AC.Hotspot> ();
		hints = FindObjectOfType<Hints> ();
	}
	
	private void CheckInteracted()
	{
		// Left click and gamepad X both map to a single click, right click and A to a right click,
		// so setting either field on the icon enables that check.
		if (click == ActionHintMessage.ClickToInteract.Left || button == ActionHintMessage.ButtonToInteract.X) {
			if (playerInput.mouseState == AC.MouseState.SingleClick) {
				hasInteracted = true;
			}
		}
		
		if (click == ActionHintMessage.ClickToInteract.Right || button == ActionHintMessage.ButtonToInteract.A) {
			if (playerInput.mouseState == AC.MouseState.RightClick) {
				hasInteracted = true;
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if (playerInteraction.GetActiveHotspot () == hotspot) {
			if (delayInSeconds > 0.0f) {
				// The first hovered frame only arms the timer; e.g. with delayInSeconds 2 the hint
				// appears once about two seconds of frame time have built up.
				if (!isActive) {
					delay = 0.0f;
					isActive = true;
				} else {
					delay += Time.deltaTime;
					if (delay >= delayInSeconds) {
						// Reached on every frame past the delay, but the hasHinted check inside
						// ShowHint lets the hint show only once.
						ShowHint ();
						hasHinted = true;
					} else {
						if (hasInteracted) {
							HideHint ();
							hasHinted = false;
						}
					}
				}
			} else {
				if (!hasInteracted) {
					ShowHint ();
					hasHinted = true;
				}
			}
		} else {
			// Leaving the hotspot resets the timer state, so the delay starts over on the next
			// hover.
			HideHint ();
			isActive = false;
			hasHinted = false;
		}
		
		// isActive is set on a delayed hover or by ShowHint, so input is only checked while a hint
		// is pending or showing.
		if (isActive) {
			CheckInteracted ();
			if (hasInteracted) {
				HideHint ();
				isActive = false;
				hasHinted = false;
			}
		}
	}
	
	public void TurnOn()
	{
		hasInteracted = false;
		hasHinted = false;
	}
	
	private void ShowHint()
	{
		// Hotspots that are off or locked get no hint.
		if (!hasInteracted && !hasHinted && GetComponent<AC.Hotspot> ().IsOn () && !GetComponent<AC.Hotspot> ().isLocked) {
			currentHotspot = GetComponent<AC.Hotspot> ();
			// Looked up again in case Awake found no Hints object.
			if (hints == null) {
				hints = FindObjectOfType<Hints> ();
			}
			
			Debug.Log(" IS THERE A GAMEPAD: "+OuyaIntegration.GetInstance().isJoystickConnected);
			if(OuyaIntegration.GetInstance().isJoystickConnected) {
				hints.ShowInteractButton (button);
			} else {
				hints.ShowInteractClick(click);
			}
			
			if (messageToSend == ActionHintMessage.MessageToSend.Tap) {
				hints.TapButton (label, TAP_MESSAGE, hintOffset);
			} else if (messageToSend == ActionHintMessage.MessageToSend.RepeatTap) {
				hints.RepeatTapButton (label, TAP_ALOT_MESSAGE, hintOffset);
			} else if (messageToSend == ActionHintMessage.MessageToSend.Hold) {
				hints.HoldButton (label, HOLD_MESSAGE, hintOffset);	
			} else if (messageToSend == ActionHintMessage.MessageToSend.Release) {
				hints.ReleaseButton (label, RELEASE_MESSAGE, hintOffset);
			} else if (messageToSend == ActionHintMessage.MessageToSend.Look) {
				hints.Look (label, string.Empty, hintOffset);	
			} else if (messageToSend == ActionHintMessage.MessageToSend.Message) {
				// Uses Unity's SendMessage to call a method named Message on the Hints object,
				// passing the label.
				hints.SendMessage ("Message", label);
			}
			isActive = true;
		}
	}
	
	private void HideHint()
	{
		// Only the icon that last showed a hint resets the Hints coroutines, so leaving one
		// hotspot does not cancel another's hint.
		if (isActive && currentHotspot == GetComponent<AC.Hotspot> ()) {
			hints.ResetCoroutines ();
		}
	}
}
