/*
 * Drives the volume of the AudioSource on this object every frame. A requested fade-out ramps from
 * the current volume to zero, stops playback and calls an optional callback. Otherwise, for outer
 * dialogue that isn't muted, it eases toward duckVolume or volume whenever the shared static
 * ducked flag changes, and a muted instance is held at zero. Fades and duck ramps share the one t
 * counter, so starting a fade interrupts any duck ramp.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PreMixerVolume : MonoBehaviour {
    public bool isOuterDialogue = true;
    [Range(0,1)]
    public float volume = 1;
    [Range(0,1)]
    public float duckVolume = 0.5f;
    public float duckFadeDuration = 0.5f;
    public float fadeDuration = 0.5f; //seconds
    /// <summary>
    /// Static, so DuckOuterVolume reaches every instance at once; each instance notices the change
    /// by comparing it with its own lastDucked.
    /// </summary>
    public static bool ducked = false;
    private AudioSource myAudio;
    /// <summary>
    /// Ramp progress from 0 to 1, shared by fade-out and ducking; it starts at 1 so no ramp runs
    /// until something resets it.
    /// </summary>
    private float t = 1;
    private bool lastDucked;
    private bool fadeOutAndStop ;
    private float fromVolume;
    protected bool _muted;

    private System.Action OnFaded;

    void Awake() {
        myAudio = GetComponent<AudioSource>();
    }

    public bool muted {
        set {
            // Unmuting restores volume at once; muting only sets the flag and Update then holds
            // the volume at zero.
            if (_muted != value) {
                _muted = value;
                if ((!_muted) && (myAudio != null)) {
                    myAudio.volume = volume;
                }
            }
        }

        get {
            return _muted;
        }
    }

    public static void DuckOuterVolume(bool duck) {
        ducked = duck;
    }

    public void FadeOutAndStop() {
        FadeOutAndStop(null);
    }

    public void FadeOutAndStop(System.Action callback) {
        t = 0;
        fadeOutAndStop = true;
        fromVolume = myAudio.volume;
        OnFaded = callback;
    }

    public void ResetFade() {
        fadeOutAndStop = false;
        myAudio.volume = volume;
        if (OnFaded != null)
            OnFaded();
    }

    void Update() {
        if (fadeOutAndStop) {
            // With fadeDuration 0.5 at 60 fps, each frame adds about 0.033, so t reaches 1 after
            // about 30 frames.
            t += Time.deltaTime / fadeDuration;
            myAudio.volume = Mathf.Lerp(fromVolume, 0, t);
            if (t >= 1.0f) {
                myAudio.Stop();
                fadeOutAndStop = false;
                // ResetFade puts the volume back to volume after the Stop and invokes the
                // callback; OnFaded is cleared afterwards so it runs once.
                ResetFade();
                OnFaded = null;
            }
        } else if (isOuterDialogue && !muted) {
            // A flag change restarts the ramp from whatever volume is playing now, so a change
            // mid-ramp does not jump.
            if (ducked != lastDucked) {
                t = 0;
                fromVolume = myAudio.volume;
                lastDucked = ducked;
            }
            // t can pass 1 on the last step, but Mathf.Lerp clamps, so the volume lands exactly on
            // the target.
            if (t <= 1) { 
                t += Time.deltaTime / duckFadeDuration;
                if (ducked)
                {
                    myAudio.volume = Mathf.Lerp(fromVolume, duckVolume, t);
                }
                else {
                    myAudio.volume = Mathf.Lerp(fromVolume, volume, t);
                }
            }
        } else if (muted) {
            myAudio.volume = 0;
        }
    }
}
