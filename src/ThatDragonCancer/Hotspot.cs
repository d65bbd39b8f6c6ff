/*
 * A selectable point with a type, isActive and isVisible flags, and an optional screen icon that
 * HotspotManager creates. Show and Hide set visibility and the icon. Activate and Deactivate also
 * enable or disable the object's collider, which is what the manager's raycast must hit. Hit
 * forwards a Hit message to each receiver, can deactivate the hotspot, and then raises HitHotspot.
 */
using UnityEngine;
using System;

namespace ThatDragonCancer {
    [Serializable]
    public class Hotspot : MonoBehaviour{

        #region Variables

        public HotspotType hotspotType;

        public bool shouldHaveIcon = true;
        public Texture iconImage;
        public GUITexture icon;

        public bool isActive = true;
        public bool isVisible;
        public bool isOneTimePerSelectable;
        public bool shouldChangeFieldOfView;
        public float cameraFieldOfView = 60;

        public GameObject[] receivers;

        //EVENTS
        public event HotspotEvent HitHotspot;

        #endregion

        #region Default Interface


        void OnEnable() {

            if(hotspotType == HotspotType.CAMERA) {
                // For objects enabled when the scene loads, this runs before HotspotManager.Start,
                // so no icon is ever built for a CAMERA hotspot.
                shouldHaveIcon = false;
            }

            if(shouldHaveIcon && icon != null) {
                if(isActive && isVisible) {
                    icon.gameObject.SetActive(true);
                }
                else {
                    icon.gameObject.SetActive(false);
                }
            }
        }

        void OnDisable() {

            if(icon != null) {
                icon.gameObject.SetActive(false);
            }
        }

        #endregion

        #region Helper Functions

        public void Show() {

            isVisible = true;

            if(shouldHaveIcon && icon != null) {
                icon.gameObject.SetActive(true);
            }

        }

        public void Hide() {

            isVisible = false;

            // Unlike Show, Hide ignores shouldHaveIcon and turns off any icon that is present.
            if(icon != null) {
                icon.gameObject.SetActive(false);
            }

        }

        public void Activate() {

            isActive = true;

            Show();

            if(GetComponent<Collider>()) {
                GetComponent<Collider>().enabled = true;
            }

        }

        public void Deactivate() {

            isActive = false;

            Hide();

            if(GetComponent<Collider>()) {
                GetComponent<Collider>().enabled = false;
            }

        }

        public void Hit() {

            // A hit is ignored unless both flags are true, so an active hotspot that the manager
            // hid this frame cannot be hit.
            if(!isActive || !isVisible) {
                return;
            }
                
            for(int i = 0; i < receivers.Length; i++) {
                // With DontRequireReceiver, receivers without a Hit method are skipped without
                // error. This hotspot's GameObject is passed as the argument.
                receivers[i].SendMessage("Hit", gameObject, SendMessageOptions.DontRequireReceiver);
            }

            if(isOneTimePerSelectable) {
                Debug.Log(name + " was hit once, deactivating");
                // Deactivate runs before the event, so HitHotspot handlers already see isActive as
                // false.
                Deactivate();
            }

            // The event is null when nothing has subscribed.
            if(HitHotspot != null) {
                HitHotspot(this, new EventArgs());
            }

        }
         
        #endregion

        public enum HotspotType{WALK, INTERACT, CAMERA, POINT_OF_VIEW, SPECIAL}
    }
}
