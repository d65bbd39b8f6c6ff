/*
 * Collects the Hotspot components under this object, builds icons for those that want one, and
 * picks one selected hotspot in each LateUpdate. Each active hotspot is hidden, then shown if its
 * point lies inside the viewport margin and in front of the camera, and a ray through that point
 * first hits its own collider. Among in-margin hotspots, visible or not, it finds the one nearest
 * the viewport centre and the one nearest the mouse. It drops either one if it lies outside its
 * radius, and gives the mouse pick priority. The chosen hotspot's icon takes activeColor, and Hit
 * forwards to it.
 */
using UnityEngine;

namespace ThatDragonCancer {
    public class HotspotManager : MonoBehaviour {

        private AC.SettingsManager settingsManager;

        /// <summary>
        /// Only children found in Awake are tracked. By default GetComponentsInChildren skips
        /// inactive children.
        /// </summary>
        private Hotspot[] hotspots;
        public Color activeColor;
        public Color inactiveColor;
        /// <summary>
        /// Whatever value is set in the Inspector, Start replaces it with the settings' raycast
        /// length.
        /// </summary>
        public float hotspotViewDistance = 10f;
        public float viewBorderSize = .02f;
        /// <summary>
        /// A radius in viewport units around the centre. 0.285 covers more than a quarter of the
        /// screen's height.
        /// </summary>
        public float minViewportDistance = 0.285f;
        private float minMouseViewportDistance;
        private int closestToCenterHotspotID = -1;
        private int closestToMouseHotspotID = -1;
        /// <summary>
        /// The index that Hit uses, where -1 means nothing is selected.
        /// </summary>
        private int closestHotspotID = -1;


        void Awake() {
            hotspots = GetComponentsInChildren<Hotspot>();
            // The mouse radius is 60% of the centre radius: 0.285 * 0.6 = 0.171. It is computed
            // once, so later changes to minViewportDistance do not affect it.
            minMouseViewportDistance = minViewportDistance * .6f; //careful this value
        }

        void Start() {

            settingsManager = AC.KickStarter.settingsManager;
            hotspotViewDistance = settingsManager.hotspotRaycastLength;

            for(int i = 0; i < hotspots.Length; i++) {



                // CAMERA hotspots had shouldHaveIcon cleared in their OnEnable, so they get no
                // icon here.
                if(hotspots[i].shouldHaveIcon) {
                    GameObject iconGameObject = new GameObject("GUI" + hotspots[i].name);

                    iconGameObject.transform.localScale = Vector3.forward;
                    iconGameObject.transform.parent = hotspots[i].transform.parent;

                    GUITexture icon = iconGameObject.AddComponent<GUITexture>();
                    icon.texture = hotspots[i].iconImage;

                    icon.color = inactiveColor;

                    // Scales with screen height: 50 pixels at 720, and 1080 / 720 * 50 = 75 pixels
                    // at 1080.
                    float iconSize = Screen.height / 720f * 50f;
                    icon.pixelInset = new Rect(-iconSize / 2f, -iconSize / 2f, iconSize, iconSize);

                    hotspots[i].icon = icon;

                    if(!hotspots[i].isActive || !hotspots[i].isVisible) {
                        iconGameObject.SetActive(false);
                    }
                }
            }
        }

        void LateUpdate() {

            float bestZcenterDist = 1000f;
            Vector2 zCenterDistVec = Vector2.one * 1000f;

            float bestMouseDist = 1000f;
            Vector2 mouseDistVec = Vector2.one * 1000f;

            for(int i = 0; i < hotspots.Length; i++) {

                Hotspot selectableHotspot = hotspots[i];
                GUITexture icon = selectableHotspot.icon;

                //Check if hotspot is inside the screen 
                if(selectableHotspot.isActive) {

                    // Hidden every frame first, so only a hotspot that passes the checks below is
                    // shown.
                    selectableHotspot.Hide();

                    Vector3 viewportPoint = Camera.main.WorldToViewportPoint(selectableHotspot.transform.position);

                    if(viewportPoint.x > viewBorderSize && viewportPoint.x < 1f - viewBorderSize && viewportPoint.y > viewBorderSize && viewportPoint.y < 1f - viewBorderSize && viewportPoint.z > 0f) {

                        if(icon != null) {
                            icon.transform.position = new Vector3(viewportPoint.x, viewportPoint.y, 0f);
                            // Resets the colour so that last frame's selection loses its
                            // highlight.
                            icon.color = inactiveColor;
                        }

                        if(IsHotspotVisible(selectableHotspot, viewportPoint)) {
                            selectableHotspot.Show();
                        }

                        if(GameInput.shouldUseGamepadInput) {
                            // A point at (0.8, 0.9) gives the vector (0.3, 0.4), whose magnitude
                            // is 0.5. That is beyond the 0.285 radius, so the point is dropped
                            // after the loop.
                            zCenterDistVec.x = (viewportPoint.x - 0.5f);
                            zCenterDistVec.y = (viewportPoint.y - 0.5f);

                            if(zCenterDistVec.magnitude < bestZcenterDist) {
                                bestZcenterDist = zCenterDistVec.magnitude;
                                closestToCenterHotspotID = i;
                            }
                        }

                        if(GameInput.shouldUseMouseKeyboardInput) {
                            // The mouse is converted to viewport space so its distance can be
                            // compared with minMouseViewportDistance.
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

            //kill closestToCenterHotspot if its outside my bullseye
            if(GameInput.shouldUseGamepadInput && bestZcenterDist > minViewportDistance) {
                // For example, a best centre distance of 0.3 is greater than 0.285 and clears the
                // pick, while 0.2 keeps it.
                closestToCenterHotspotID = -1;
            }

            //kill closestToMouseHotspot if its outside my bullseye
            if(GameInput.shouldUseMouseKeyboardInput && bestMouseDist > minMouseViewportDistance) {
                // With the default radius, the nearest hotspot must lie within 0.171 viewport
                // units of the cursor.
                closestToMouseHotspotID = -1;
            }

            // With neither pick left, the selection is cleared and no icon is recoloured this
            // frame.
            if(closestToCenterHotspotID < 0 && closestToMouseHotspotID < 0) {
                closestHotspotID = -1;
                return;
            }

            // When mouse input is on and its pick is within range, it wins even if gamepad input
            // is also on.
            if(GameInput.shouldUseMouseKeyboardInput && bestMouseDist <= minMouseViewportDistance) {
                closestHotspotID = closestToMouseHotspotID;
            }
            else if(GameInput.shouldUseGamepadInput) {
                closestHotspotID = closestToCenterHotspotID;
            }

            // Only the selected hotspot's icon is recoloured. All the others were reset to
            // inactiveColor in the loop.
            if(hotspots[closestHotspotID].icon != null) {
                hotspots[closestHotspotID].icon.color = activeColor;
            }
        }


        /// <summary>
        /// The ray runs from the camera through the viewport point and is limited to
        /// hotspotViewDistance and the settings' hotspot layer. The result is true only if the
        /// first hit is this hotspot's own collider, which Deactivate disables.
        /// </summary>
        private bool IsHotspotVisible(Hotspot h, Vector3 hotspotPos) {

            Ray ray = Camera.main.ViewportPointToRay(hotspotPos);
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, hotspotViewDistance, 1 << LayerMask.NameToLayer(settingsManager.hotspotLayer))) {

                if(hit.collider.transform == h.GetComponent<Collider>().transform) {
                    return true;
                }
                else {
                    return false;
                }

            }
            else {
                return false;
            }
        }


        /* Debug function
        * verify some hotspot is visible
        */
        public static bool IsTransformVisible(Transform target, int targetLayer) {

            // Returns true only when the target lies within a 3% viewport border and in front of
            // the camera, and the first hit on targetLayer within 100 units is the target's own
            // transform. The ray is cast even when the border check fails, but the result is then
            // false.
            bool isVisible = false;

            float viewportborder = .03f;

            float rayDistance = 100f;

            Vector3 viewportPoint = Camera.main.WorldToViewportPoint(target.position);

            //check if target is in the Camera's view
            if(viewportPoint.x > viewportborder && viewportPoint.x < 1f - viewportborder && viewportPoint.y > viewportborder && viewportPoint.y < 1f - viewportborder && viewportPoint.z > 0f) {

                isVisible = true;
            }

            //check if your ray hits it
            Ray ray = Camera.main.ViewportPointToRay(viewportPoint);

            if(Application.isEditor) {
                // ray.direction has unit length, so the debug line drawn is only one unit long.
                Debug.DrawRay(ray.origin, ray.direction, Color.red, 2f);
            }

            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, rayDistance, 1 << targetLayer)) {
                if(isVisible && hit.transform == target) {
                    return true;
                }
                return false;
            }
            else {
                return false;
            }
        }

        public void Hit() {
            // closestHotspotID is -1 when LateUpdate found no hotspot within range.
            if(closestHotspotID < 0) {
                return; // no active hotspots
            }

            hotspots[closestHotspotID].Hit();
        }

        public void DisableAllHotspots() {

            // Deactivate also disables each collider, so the visibility raycast cannot select
            // these hotspots until they are activated again.
            foreach(Hotspot h in hotspots) {
                h.Deactivate();
            }
        }

    }
}
