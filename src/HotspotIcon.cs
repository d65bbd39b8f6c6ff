/*
 * Holds the isActive and isVisible flags for one hotspot and mirrors them onto a GUITexture icon,
 * which the icon manager creates and hands in from its Start. Show and Hide set visibility.
 * Activate and Deactivate also set activity. TurnOn and TurnOff forward to them so the pair can be
 * called by message. When the object is enabled, the icon object is turned on only if both flags
 * are true.
 */
using UnityEngine;

public class HotspotIcon : MonoBehaviour {

    public ThatDragonCancer.Hotspot.HotspotType hotspotType;
    public bool isVisible;
    public bool isActive = true;

    private Texture iconImage;
    public GUITexture icon;

    public AC.Hotspot hotspot;

    void Awake() {
        hotspot = gameObject.GetComponent<AC.Hotspot>();
    }

    void OnEnable() {

        if(icon != null) {

            if(hotspot == null) { //if hotspot awake hasn't been called, aka in HotspotIconManager::start
                Awake();
            }

            // Fills the highlight only when the hotspot has none, so a highlight that is already
            // set is kept.
            if(hotspot != null && hotspot.highlight == null) {
                hotspot.highlight = icon.GetComponent<AC.Highlight>();
            }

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

    void Update() {
        // Logs this warning every frame until the manager assigns an icon.
        if(icon == null) {
            Debug.LogWarning("HotspotIcon " + gameObject.name + " wasn't given an icon by HotspotIconManager");
        }
    }

    #region ThatDragonCancer::Hotspot mimic
    public void Show() {

        isVisible = true;

        if(icon != null) {
            icon.gameObject.SetActive(true);
        }

    }

    public void Hide() {

        isVisible = false;

        if(icon != null) {
            icon.gameObject.SetActive(false);
        }

    }

    public void Activate() {

        isActive = true;

        Show();
    }

    public void Deactivate() {

        isActive = false;

        Hide();
    }
    #endregion

    #region "event" interface
    public void TurnOn() {
        Activate();
    }

    public void TurnOff() {
        Deactivate();
    }

    #endregion
}
