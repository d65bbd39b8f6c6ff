/*
 * Shows the gamepad overlay for one control and pulses it. Awake hides every overlay set and keeps
 * the set whose device matches the detected hardware. Each Teach call ends the previous pulse,
 * hides that set's overlays, shows one object and loops its Image color between 0.2 alpha and its
 * own.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.UI;
using SYSAZA.Menu;

public class GamePadTutor : MonoBehaviour, IControlsTutor {
	public GamePadGraphics[] gamePadOverlays;

	private GamePadGraphics _graphics;
	private Image _overlaySprite;
	private GameObject[] _overlayObjects;

	void Awake() {
		HideAllOverlays();
		SetOverlaysBasedOnHardware();
	}

	void HideAllOverlays () {
		for(int i = 0; i < gamePadOverlays.Length; i++) {
			GamePadGraphics g = gamePadOverlays[i];
			HideOverlays( g );
		}
	}
	void HideOverlays (GamePadGraphics g) {
		g.joystickRight.SetActive(false);
		g.joystickDown.SetActive( false );
		g.jumpButton.SetActive(false);
		g.attackButton.SetActive(false);
	}
	void SetOverlaysBasedOnHardware() {
		HardwareDevice hd = Singleton<GameSettings>.Instance.GetHardwareDevice();
		for(int i = 0; i < gamePadOverlays.Length; i++) {
			GamePadGraphics g = gamePadOverlays[i];
			// The first set for the device wins; later sets for it are ignored.
			if(g.device == hd) {
				_graphics = g;
				break;
			}
		}
	}

	public void TeachMove () {
		UpdateActiveButton(_graphics.joystickRight);
	}
	public void TeachJump () {
		UpdateActiveButton(_graphics.jumpButton);
	}
	public void TeachDuck () {
		UpdateActiveButton(_graphics.joystickDown);
	}	
	public void TeachAttack () {
		UpdateActiveButton(_graphics.attackButton);
	}

	void UpdateActiveButton(GameObject ob) {
		// Ends the pulse on the image shown before, ahead of starting a new one.
		ClearTween();
		HideOverlays(_graphics);
		ob.SetActive(true);
		_overlaySprite = ob.GetComponent<Image>();
		PulseOverlay(_overlaySprite);
	}
    void ClearTween()
    {
        if (_overlaySprite)
        {
            HOTween.Kill(_overlaySprite);
        }
    }

    void PulseOverlay(Image overlay)
    {
        // From runs from the given color back to the image's own over one second; Loops(-1, Yoyo)
        // repeats forward and back with no end.
        HOTween.From(overlay, 1, new TweenParms().Prop("color", new Color(1,1,1, 0.2f)).Loops(-1, LoopType.Yoyo));
    }
    /// <summary>
    /// Hides the whole set, whatever the prompt.
    /// </summary>
    public void HideControls(ControlPrompt prompt)
    {
        ClearTween();
        HideOverlays(_graphics);
    }
}

[System.Serializable]
public class GamePadGraphics {
	public HardwareDevice device;
	public GameObject joystickRight;
	public GameObject joystickDown;
	public GameObject jumpButton;
	public GameObject attackButton;
}
