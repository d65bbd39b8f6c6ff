/*
 * Each LateUpdate picks one AC.Hotspot as the closest usable one and stores its index in
 * closestHotspotID for GetClosestHotspot. To qualify, a hotspot must be on the settings' hotspot
 * layer and within raycast length of the main camera. It must also sit inside the viewport less a
 * 2% border, be switched on and be the first hotspot-layer hit on a ray through it. With gamepad
 * input the distance is measured from screen centre, and with mouse and keyboard from the cursor.
 * The array is filled only by FindHotspots, so hotspots created later are ignored until it runs
 * again.
 */
using UnityEngine;

public class ACHotspotManager : MonoBehaviour {
	AC.SettingsManager settingsManager;
	AC.PlayerInput playerInput;
	AC.PlayerInteraction playerInteraction;
	AC.Hotspot[] hotspots;
	AC.Hotspot currentHotspot;

	public bool shouldUseHotspots = true;

	float viewBorderSize = 0.02f;
	public static float minViewportDistance = 0.22f;
	public static float gamepadViewportDistance = 0.22f;
	public static float mouseViewportDistance = 0.11f;

	/// <summary>
	/// These two indices are not reset each frame. That does no harm, because the final pick uses
	/// one only when its distance, reset to 1000 every frame, fell under the threshold this frame.
	/// </summary>
	private int closestToCenterHotspotID = -1;
	private int closestToMouseHotspotID = -1;
	public int closestHotspotID = -1;

	int hotspotLayer = -1;
	float distanceFromCenter = 1000f;
	Vector2 hotspotCenterPos = (Vector2.one * 1000f);
	float distanceFromMouse = 1000f;
	Vector2 hotspotMousePos = (Vector2.one * 1000f);

	void Start(){
		settingsManager = AC.KickStarter.settingsManager;
		playerInput = AC.KickStarter.playerInput;
		playerInteraction = AC.KickStarter.playerInteraction;
		hotspotLayer = LayerMask.NameToLayer(settingsManager.hotspotLayer);
		FindHotspots();
	}

	public void FindHotspots(){
		hotspots = FindObjectsOfType<AC.Hotspot>();
	}

	public void StartUsingHotspots(){
		shouldUseHotspots = true;
		playerInteraction.shouldUseHotspots = true;
	}

	public void StopUsingHotspots(){
		shouldUseHotspots = false;
		playerInteraction.shouldUseHotspots = false;
	}

	void LateUpdate(){
		closestHotspotID = -1;
		if(shouldUseHotspots){
			// The acceptance threshold is set to mouseViewportDistance (0.11 by default) every
			// frame, whatever the input mode.
			minViewportDistance = mouseViewportDistance;

			distanceFromCenter = 1000f;
			hotspotCenterPos = (Vector2.one * 1000f);
			distanceFromMouse = 1000f;
			hotspotMousePos = (Vector2.one * 1000f);
			for(int i=0; i<hotspots.Length; i++){
				currentHotspot = hotspots[i];
				Vector3 pos = currentHotspot.transform.position;
				if(currentHotspot.gameObject.layer == hotspotLayer && Vector3.Distance(pos,Camera.main.transform.position) <= settingsManager.hotspotRaycastLength){
					Vector3 inViewPos = Camera.main.WorldToViewportPoint(pos);
					if(inViewPos.x > viewBorderSize && inViewPos.x < 1f-viewBorderSize && inViewPos.y > viewBorderSize && inViewPos.y < 1f-viewBorderSize && inViewPos.z > 0 && currentHotspot.IsOn() && IsHotspotVisible(currentHotspot,inViewPos)){
						if(GameInput.shouldUseGamepadInput){
							// The offset from viewport centre is used: a hotspot at viewport (0.6,
							// 0.5) is 0.1 from centre and passes the 0.11 threshold.
							hotspotCenterPos.x = inViewPos.x-0.5f;
							hotspotCenterPos.y = inViewPos.y-0.5f;
							if(hotspotCenterPos.magnitude < distanceFromCenter){
								distanceFromCenter = hotspotCenterPos.magnitude;
								closestToCenterHotspotID = i;
							}
						} else if(GameInput.shouldUseMouseKeyboardInput){
							Vector3 mousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
							hotspotMousePos.x = (inViewPos.x-mousePos.x);
							hotspotMousePos.y = (inViewPos.y-mousePos.y);
							if(hotspotMousePos.magnitude < distanceFromMouse){
								distanceFromMouse = hotspotMousePos.magnitude;
								closestToMouseHotspotID = i;
							}
						}
					}
				}
			}
			// The mouse candidate wins if close enough, then the centre candidate, otherwise -1.
			// For example, a mouse distance of 0.15, with the centre distance left at 1000, gives
			// -1.
			closestHotspotID = (distanceFromMouse <= minViewportDistance) ? closestToMouseHotspotID : (distanceFromCenter <= minViewportDistance) ? closestToCenterHotspotID : -1;
		}
	}

	bool IsHotspotVisible(AC.Hotspot h, Vector3 hotspotPos){
		Ray ray = Camera.main.ViewportPointToRay(hotspotPos);
		RaycastHit hit;
		// Only colliders on the hotspot layer can block this ray, so another hotspot in front
		// hides this one. A miss within hotspotRaycastLength also counts as not visible.
		if(Physics.Raycast(ray, out hit, settingsManager.hotspotRaycastLength, 1 << LayerMask.NameToLayer(settingsManager.hotspotLayer))){
			if(hit.collider.transform != h.GetComponent<Collider>().transform){
				return false;
			} else {
				return true;
			}
		}
		return false;
	}

	public bool IsTransformVisible(Transform target, int targetLayer){
		bool isInBounds = false;
		float viewBorderSize = 0.02f;

		// Unlike the hotspot check, the ray is cast even when the target is off screen. True needs
		// both the in-bounds test and the first hit on targetLayer to be the target itself.
		Vector3 targetPos = Camera.main.WorldToViewportPoint(target.position);
		if(targetPos.x > viewBorderSize && targetPos.x < 1f-viewBorderSize && targetPos.y > viewBorderSize && targetPos.y < 1f-viewBorderSize && targetPos.z > 0){
			isInBounds = true;
		}

		Ray ray = Camera.main.ViewportPointToRay(targetPos);
		if(Application.isEditor){
			Debug.DrawRay(ray.origin, ray.direction, Color.red, 2, false);
		}
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, settingsManager.hotspotRaycastLength, 1 << targetLayer)){
			if(isInBounds && hit.transform == target){
				return true;
			} 
			return false;
		}
		return false;
	}

	public AC.Hotspot GetClosestHotspot(){
		// -1 means no hotspot qualified in the last LateUpdate.
		if(closestHotspotID >= 0){
			return hotspots[closestHotspotID];
		} else {
			return null;
		}
	}
}
