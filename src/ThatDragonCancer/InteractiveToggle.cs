/*
 * A two-state switch driven by Hit, which Hotspot.Hit sends to its receivers. Turning on activates
 * hotspotOn and deactivates hotspotOff, and turning off does the reverse. It plays its animation
 * clip forward on turning on and backward from the end on turning off. Update watches the
 * animation and sends CompleteEvent to this object once playback stops after having been seen
 * playing.
 */
using UnityEngine;

namespace ThatDragonCancer {
	public class InteractiveToggle : MonoBehaviour {

        public bool isOneTime;
        private bool hasSwitched; // if toggle can be one time

        public bool isOn;
        private bool hasStarted; // if animation has started

        public Animation anim;
        public Hotspot hotspotOn; //which hotspot to activate once on and reactivate if turned off, dont send both (can be none)
        public Hotspot hotspotOff;

        #region Actions

        public void Hit() {

            // With isOneTime set, only the first Hit takes effect. Later Hits return before
            // anything changes.
            if(isOneTime) {
                if(hasSwitched) {
                    return;
                }

                hasSwitched = true;
            }

            isOn = !isOn;

            //which hotspot (if any) to activate
            if(hotspotOn != null) {
                if(isOn) {
                    hotspotOn.Activate();
                }
                else {
                    hotspotOn.Deactivate();
                }
            }

            if(hotspotOff != null) {
                if(!isOn) {
                    hotspotOff.Activate();
                }
                else {
                    hotspotOff.Deactivate();
                }
            }

            //animation
            if(anim != null) {

                if(isOn) {
                    // Indexing by the clip's name gives its playback state. Time 0 with speed 1
                    // plays it from start to end.
                    anim[anim.clip.name].normalizedTime = 0;
                    anim[anim.clip.name].normalizedSpeed = 1;
                    anim.Play();
                }
                else {
                    // Time 1 with speed -1 plays the same clip in reverse, back to the start.
                    anim[anim.clip.name].normalizedTime = 1; // From end
                    anim[anim.clip.name].normalizedSpeed = -1;
                    anim.Play();
                }
            }
        }


        void Update() {

            if(anim != null) {
                if(anim.isPlaying) {
                    // Set on any frame the animation is playing, whether or not Hit started it.
                    // CompleteEvent is therefore sent once, on the first frame after playback
                    // stops.
                    hasStarted = true;
                }
                else if(hasStarted) {
                    // With DontRequireReceiver, nothing fails if no component on this object
                    // handles CompleteEvent.
                    SendMessage("CompleteEvent", SendMessageOptions.DontRequireReceiver);
                    hasStarted = false;
                }
            }

        }
        #endregion
    }
}
