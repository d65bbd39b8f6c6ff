/*
 * Keeps a running point total from score events and shows it on one of two score displays. Both
 * start hidden, and a camera zoom event makes the full-screen display the current, visible one.
 * Listeners added in Start are removed in OnDestroy.
 */
using UnityEngine;

public class ScoreUIManager : MonoBehaviour {

    public ScoreUI inCabinetUI;
    public ScoreUI fullScreenUI;

    private ScoreUI _currentUI;
    private int _score;
    private int _something;

    private void Start() {
        if (!inCabinetUI) {
            Debug.LogError("Missing ScoreUI - inCabineUI", this);
        }
        if (!fullScreenUI) {
            Debug.LogError("Missing ScoreUI - fullScreenUI", this);
        }

        // Both displays start hidden, and ShowScore later reveals whichever is current. A zoom
        // before ShowScore still makes the full-screen display visible.
        _currentUI = inCabinetUI;
        inCabinetUI.gameObject.SetActive(false);
        fullScreenUI.gameObject.SetActive(false);

        Events.instance.AddListener<ScoreEvent>(OnScoreEvent);
        Events.instance.AddListener<CameraEvent>(OnCameraChangeEvent);
    }

    public void ShowScore() {
        _currentUI.gameObject.SetActive(true);
    }

    private void OnCameraChangeEvent(CameraEvent e) {
        if (e.eventType == CameraEvent.EventType.CAMERA_EVENT_ZOOM) {
            SwitchUIs();
        }
    }

    private void SwitchUIs() {
        // Every zoom picks the full-screen display, so a second zoom only hides and re-shows that
        // same display.
        _currentUI.gameObject.SetActive(false);
        _currentUI = fullScreenUI;
        _currentUI.gameObject.SetActive(true);
    }

    private void OnScoreEvent(ScoreEvent e) {
        // Points add up across events, for example 100 then 250 gives 350. The display is always
        // given the whole total, not the increment.
        _score += e.points;
        _currentUI.SetScore(_score);
    }

    public int GetScore() {
        return _score;
    }

    private void OnDestroy() {
        Events.instance.RemoveListener<ScoreEvent>(OnScoreEvent);
        Events.instance.RemoveListener<CameraEvent>(OnCameraChangeEvent);
    }
}
