/*
 * Trigger relay on an AC hotspot's object. When a collider tagged Player enters while this hotspot
 * is on, it can switch this hotspot off, switch the listed hotspots on, and start an action list.
 * On exit it can switch this hotspot on, switch others off, and start another list. Hotspots are
 * toggled with SendMessage, which reaches every component on the target object that has a TurnOn
 * or TurnOff method.
 */
using UnityEngine;
using AC;

    public class HotspotPlayerDetector : MonoBehaviour {

        public bool DisableOnEnter;
        public bool EnableOnExit;
        public AC.Hotspot[] hotspotsToEnableOnEnter;
        public AC.Hotspot[] hotspotsToDisableOnExit;
        
        // cutscene version
        public ActionList cutsceneOnEnter;
        public ActionList cutsceneOnExit;

        public void OnTriggerEnter(Collider c) {

            // Entry requires this hotspot to be on. Exit has no such check and fires whenever the
            // player leaves.
            if(c.tag.Equals("Player") && GetComponent<AC.Hotspot>().IsOn()) {

                if(DisableOnEnter) {
                    GetComponent<AC.Hotspot>().SendMessage("TurnOff");
                }

                for(int i = 0; i < hotspotsToEnableOnEnter.Length; i++) {
                    if(hotspotsToEnableOnEnter[i] != null) {
                        hotspotsToEnableOnEnter[i].SendMessage("TurnOn");
                    }
                }

                if(cutsceneOnEnter) {
                    // Invoke calls the action list's Interact method by name after a delay of 0.1
                    // seconds.
                    cutsceneOnEnter.Invoke("Interact", 0.1f);
                }
            }
        }

        public void OnTriggerExit(Collider c) {

            if(c.tag.Equals("Player")) { 

                if(EnableOnExit) {
                    GetComponent<AC.Hotspot>().SendMessage("TurnOn");
                }

                for(int i = 0; i < hotspotsToDisableOnExit.Length; i++) {
                    if(hotspotsToDisableOnExit[i] != null) {
                        hotspotsToDisableOnExit[i].SendMessage("TurnOff");
                    }
                }

                if(cutsceneOnExit) {
                    cutsceneOnExit.Invoke("Interact", 0.1f);
                }
            }
        }
    }
