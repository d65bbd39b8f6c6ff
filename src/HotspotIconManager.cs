/*
 * Finds every HotspotIcon in the scene, builds a GUITexture icon for each in Start, and in each
 * LateUpdate decides again which icons show. An active HotspotIcon is hidden first. It is shown
 * again only if its point lies inside the viewport margin and in front of the camera, within the
 * settings' raycast length, its AC hotspot is on, and a ray through it first hits its own
 * collider. The same pass records the on-screen icon nearest the viewport centre for gamepad input
 * and the one nearest the mouse for mouse and keyboard input. Hotspots need not pass the
 * visibility checks to be counted.
 */
using UnityEngine;

public class HotspotIconManager : MonoBehaviour {

    private AC.SettingsManager settingsManager;
    private AC.PlayerInput playerInput;

    /// <summary>
    /// Filled once in Awake, so HotspotIcons created later are not tracked.
    /// </summary>
    private HotspotIcon[] hotspotIcons;
    public Texture[] iconImages;

    private Color activeColor;
    private Color inactiveColor;
    
    public float viewBorderSize = .02f;

    /// <summary>
    /// Indices into hotspotIcons, where -1 means none. All three are reset at the top of each
    /// LateUpdate.
    /// </summary>
    public int closestToCenterHotspotID = -1;
    public int closestToMouseHotspotID = -1;
    public int closestHotspotID = -1;


    void Awake() {

        playerInput = GameObject.FindWithTag("GameEngine").GetComponent<AC.PlayerInput>();

        hotspotIcons = FindObjectsOfType<HotspotIcon>();

        activeColor = Color.white;
        // The same white at 20% alpha. Every new icon starts in this colour.
        inactiveColor = new Color(1f, 1f, 1f, 0.2f);
    }

    void Start() {

        settingsManager = AC.KickStarter.settingsManager;

        for(int i = 0; i < hotspotIcons.Length; i++) {

            GameObject iconGameObject = new GameObject("GUI" + hotspotIcons[i].name);

            // Scale (0,0,1) gives zero screen-relative width and height, so the icon's size comes
            // only from pixelInset.
            iconGameObject.transform.localScale = Vector3.forward;
            iconGameObject.transform.parent = hotspotIcons[i].transform.parent;

            GUITexture icon = iconGameObject.AddComponent<GUITexture>();

            icon.texture = FindIconImage(hotspotIcons[i].hotspotType);

            // The icon is 50 pixels on a 720-pixel-high screen and scales with height. At 1080 it
            // is 1080 / 720 * 50 = 75 pixels.
            float iconSize = Screen.height / 720f * 50f;

            // Centres the square on the icon's position: the inset starts half a size to the left
            // of and below it.
            icon.pixelInset = new Rect(-iconSize / 2f, -iconSize / 2f, iconSize, iconSize);
            icon.color = inactiveColor;

            AC.Highlight highInst = iconGameObject.AddComponent<AC.Highlight>();
            // Points the hotspot's highlight at the new icon object and replaces whatever
            // highlight the hotspot had.
            hotspotIcons[i].hotspot.highlight = highInst;

            hotspotIcons[i].icon = icon;

            // Starts hidden unless both flags are true, which matches HotspotIcon.OnEnable.
            if(!hotspotIcons[i].isActive || !hotspotIcons[i].isVisible) {
                iconGameObject.SetActive(false);
            }
        }
    }


    void LateUpdate() {

        closestHotspotID = -1;
        closestToCenterHotspotID = -1;
        closestToMouseHotspotID = -1;
        // 1000 is far larger than any viewport distance, so the first candidate always becomes the
        // best.
        float bestZcenterDist = 1000f;
        Vector2 zCenterDistVec = Vector2.one * 1000f;

        float bestMouseDist = 1000f;
        Vector2 mouseDistVec = Vector2.one * 1000f;

        for(int i = 0; i < hotspotIcons.Length; i++) {

            HotspotIcon selectableHotspot = hotspotIcons[i];
            GUITexture icon = selectableHotspot.icon;

            // Despite the name, this is the world position. It is used both for projection and for
            // the distance check.
            Vector3 screenPosition = selectableHotspot.transform.position;

            if(selectableHotspot.isActive) {

                // Every active icon is hidden first. The Show below is the only way back, so an
                // icon that fails any check stays hidden this frame.
                selectableHotspot.Hide();

                Vector3 viewportPoint = Camera.main.WorldToViewportPoint(screenPosition);

                // With viewBorderSize 0.02, a point within 2% of an edge is rejected; for example,
                // x = 0.01 fails. The z > 0 check rejects points behind the camera, whose
                // projection can still fall inside the 0 to 1 range.
                if(viewportPoint.x > viewBorderSize && viewportPoint.x < 1f - viewBorderSize && viewportPoint.y > viewBorderSize && viewportPoint.y < 1f - viewBorderSize && viewportPoint.z > 0f) {

                    if(icon != null) {
                        // GUITexture positions use the same 0 to 1 screen space as viewport
                        // points, so the icon sits over the hotspot.
                        icon.transform.position = new Vector3(viewportPoint.x, viewportPoint.y, 0f);
                    }

                    // The distance is measured from the camera in world units, against the same
                    // length the raycast below uses.
                    if(selectableHotspot.hotspot != null && 
                            selectableHotspot.hotspot.IsOn() && 
                                Vector3.Distance(Camera.main.transform.position, screenPosition) <= settingsManager.hotspotRaycastLength &&
                                    IsHotspotVisible(selectableHotspot, viewportPoint)) {

                        selectableHotspot.Show();

                    }

                    if(GameInput.shouldUseGamepadInput) {
                        // The distance is measured from the viewport centre. A point at (0.8, 0.9)
                        // gives the vector (0.3, 0.4), whose magnitude is 0.5.
                        zCenterDistVec.x = (viewportPoint.x - 0.5f);
                        zCenterDistVec.y = (viewportPoint.y - 0.5f);

                        if(zCenterDistVec.magnitude < bestZcenterDist) {
                            bestZcenterDist = zCenterDistVec.magnitude;
                            closestToCenterHotspotID = i;
                        }
                    }

                    if(GameInput.shouldUseMouseKeyboardInput) {
                        // The mouse is converted to viewport space so that both points share units
                        // before they are compared.
                        Vector3 mouseViewportPoint = Camera.main.ScreenToViewportPoint(Input.mousePosition);

                        mouseDistVec.x = viewportPoint.x - mouseViewportPoint.x;
                        mouseDistVec.y = viewportPoint.y - mouseViewportPoint.y;

                        if(mouseDistVec.magnitude < bestMouseDist) {
                            bestMouseDist = mouseDistVec.magnitude;
                            closestToMouseHotspotID = i;
                        }
                    }
                }
            }
        }
        closestHotspotID = -1;
    }

    /// <summary>
    /// Casts from the camera through the icon's viewport point and hits only the hotspot layer
    /// named in the settings. It returns true only when the first hit is the icon's own collider,
    /// and sets viewBlocked on the hotspot to the opposite. Debug rays are green when visible and
    /// red otherwise, and they last 2 seconds.
    /// </summary>
    bool IsHotspotVisible(HotspotIcon h, Vector3 hotspotPos) {

        Ray ray = Camera.main.ViewportPointToRay(hotspotPos);
        RaycastHit hit;

        if(h.hotspot != null && Physics.Raycast(ray, out hit, settingsManager.hotspotRaycastLength, 1 << LayerMask.NameToLayer(settingsManager.hotspotLayer))) {

            // Compares transforms, so hitting any other collider on the hotspot layer first counts
            // as blocked.
            if(hit.collider.transform == h.GetComponent<Collider>().transform) {
                Debug.DrawRay(ray.origin, ray.direction * settingsManager.hotspotRaycastLength, Color.green, 2f);
                h.hotspot.viewBlocked = false;
                return true;
            }
            else {
                if(h.hotspot != null) {
                    h.hotspot.viewBlocked = true;
                }

                Debug.DrawRay(ray.origin, ray.direction * settingsManager.hotspotRaycastLength, Color.red, 2f);
                return false;
            }
        }
        else {
            if(h.hotspot != null) {
                h.hotspot.viewBlocked = true;
            }
            Debug.DrawRay(ray.origin, ray.direction * settingsManager.hotspotRaycastLength, Color.red, 2f);
            return false;
        }
    }

    /// <summary>
    /// Deactivated icons are skipped by LateUpdate, so they stay hidden until something activates
    /// them again.
    /// </summary>
    public void DisableAllHotspots() {

        foreach(HotspotIcon h in hotspotIcons) {
            h.Deactivate();
        }
    }

    /// <summary>
    /// Maps the type to an array slot: WALK uses 0, POINT_OF_VIEW uses 3, and every other type uses
    /// 1. iconImages therefore needs at least 4 entries whenever a POINT_OF_VIEW hotspot exists.
    /// </summary>
    public Texture FindIconImage(ThatDragonCancer.Hotspot.HotspotType hotspotType) {

        if(hotspotType == ThatDragonCancer.Hotspot.HotspotType.WALK) {
            return iconImages[0];
        }
        else if(hotspotType == ThatDragonCancer.Hotspot.HotspotType.POINT_OF_VIEW) {
            return iconImages[3];
        }
        else {
            return iconImages[1];
        }
    }

}
