/*
 * Keeps an AC hotspot switched off while it is locked, and stores the layer that decides what
 * Unlock does. TurnOn and TurnOff received while locked only update that stored layer and never
 * switch the hotspot on. Unlock turns the hotspot back on unless the stored layer is the settings'
 * deactivated layer, then clears both lock flags.
 */
using UnityEngine;

public class HotspotLock : MonoBehaviour {

    private AC.Hotspot myHotspot;
    private int unlockedLayer = -1;
    public bool isLocked;
    public bool lockIfTouchUI;
    public Transform lookAtWhileWalking;

    public void Awake() {
        myHotspot = GetComponent<AC.Hotspot>();

        if(isLocked) {
            Lock();
        }
    }

    public void TurnOn() {
        if(isLocked) {
            myHotspot.TurnOff();
            unlockedLayer = myHotspot.hotspotLayer;
        }
    }
    
    public void TurnOff() {
        if(isLocked) {
            unlockedLayer = LayerMask.NameToLayer(AC.KickStarter.settingsManager.deactivatedLayer);
        }
    }

    public void Lock() {
        // Records the layer before the hotspot is turned off, so that a plain Lock followed by
        // Unlock turns it back on.
        unlockedLayer = gameObject.layer;
        myHotspot.TurnOff();
        myHotspot.isLocked = true;
        isLocked = true;
    }
        
    public void Unlock() {
        if(unlockedLayer != LayerMask.NameToLayer(AC.KickStarter.settingsManager.deactivatedLayer)) { 
            myHotspot.TurnOn();
        }
        myHotspot.isLocked = false;
        isLocked = false;
    }
}
