/*
 * Shows keyboard prompts for the controls tutorial: four arrow images and a space bar image. Awake
 * builds the arrow arrays, then hides every prompt. Each Teach method shows the relevant image and
 * starts an endless alpha pulse on it through HOTween. Only the most recent pulsing image is
 * tracked, and it is killed before a new highlight or on HideControls.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class KeyboardControlsTutor : MonoBehaviour,IControlsTutor
{
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject upArrow;
    public GameObject downArrow;
    public GameObject spaceBar;

    /// <summary>
    /// The order is left, right, up, down. HighlightArrow indexes _arrowSprites by
    /// (int)OverlayArrow, so this order must match that enum's values.
    /// </summary>
    private GameObject[] _arrows;
    private Image[] _arrowSprites;
    private Image _tweeningOverlay;
    private Image _overlaySprite;

    /// <summary>
    /// SetupArrays must run first, because HideArrows iterates _arrows.
    /// </summary>
    private void Awake() {
        SetupArrays();
        HideOverlays();
    }

    private void SetupArrays() {
        _arrows = new GameObject[] {leftArrow,rightArrow,upArrow,downArrow};
        _arrowSprites = new Image[4];
        for(int i = 0; i < _arrows.Length; i ++) {
            _arrowSprites[i] = _arrows[i].GetComponent<Image>();
        }
    }

    private void HideOverlays() {
        spaceBar.SetActive(false);
        HideArrows();
    }

    private void ShowArrows() {
        for(int i = 0; i < _arrows.Length; i ++) {
            _arrows[i].SetActive(true);
        }
    }

    private void HideArrows() {
        for(int i = 0; i < _arrows.Length; i ++) {
            _arrows[i].SetActive(false);
        }
    }

    public void TeachMove() {
        ShowArrows();
        HighlightArrow(OverlayArrow.Right);
    }

    public void TeachJump() {
        HighlightArrow(OverlayArrow.Up);
    }

    public void TeachDuck() {
        ShowArrows();
        HighlightArrow(OverlayArrow.Down);
    }

    public void TeachAttack() {
        spaceBar.SetActive(true);
        Image image = spaceBar.GetComponent<Image>();
        PulseOverlay(image);
    }

    /// <summary>
    /// Arrows are always hidden here. The space bar is hidden only for the Attack prompt.
    /// </summary>
    public void HideControls(ControlPrompt prompt) {
        ClearTween();
        HideArrows();
        switch(prompt) {
            case ControlPrompt.Attack:
                spaceBar.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// The chosen arrow is drawn fully opaque and the other three at 0.2 alpha. The chosen one then
    /// pulses.
    /// </summary>
    private void HighlightArrow(OverlayArrow arrow) {
        ClearTween();
        Image selected = _arrowSprites[(int)arrow];
        for(int i = 0; i < _arrowSprites.Length; i ++) {
            _arrowSprites[i].color = selected == _arrowSprites[i] ? Color.white : new Color(1.0f,1.0f,1.0f,0.2f);
        }
        PulseOverlay(selected);
    }

    /// <summary>
    /// Stops the pulse on the last tracked image. Without this, a highlighted arrow would keep
    /// pulsing after another was selected.
    /// </summary>
    private void ClearTween() {
        if(_tweeningOverlay) {
            HOTween.Kill(_tweeningOverlay);
        }
    }

    private void PulseOverlay(Image overlay) {
        _tweeningOverlay = overlay;
        // From animates from 0.2 alpha back to the image's current colour over 1 second. Loops(-1)
        // with Yoyo repeats this forever, back and forth.
        HOTween.From(_tweeningOverlay,1.0f,new TweenParms().Prop("color",new Color(1.0f,1.0f,1.0f,0.2f))
            .Loops(-1,LoopType.Yoyo));
    }
}
