/*
 * Shows this object's mesh only while the player interaction component on the object tagged
 * GameEngine reports hotspotToSyncWith as the active hotspot. Awake hides the mesh and can
 * re-parent the object. Update then polls every frame and changes the renderer only when the state
 * changes, which textEnabled tracks.
 */
using UnityEngine;

public class Hotspot3DTextControl : MonoBehaviour {

    public AC.Hotspot hotspotToSyncWith;
	private AC.PlayerInteraction playerInteraction;
	private bool textEnabled;
	private MeshRenderer meshRenderer;

	public Transform parentToTransform;

	void Awake () {
		playerInteraction = GameObject.FindGameObjectWithTag("GameEngine").GetComponent<AC.PlayerInteraction>();
		if(playerInteraction == null) {
			Debug.Log("playerInteraction not found");
		}

		meshRenderer = GetComponent<MeshRenderer>();
		if(meshRenderer != null) {
			meshRenderer.enabled = false;
		}

		if(parentToTransform != null) {
			transform.parent = parentToTransform;
		}
	}


	void Update () {
        // If any of the three references is missing, nothing happens and the mesh stays hidden as
        // Awake left it.
        if(meshRenderer != null && hotspotToSyncWith != null && playerInteraction != null) {

            if(playerInteraction.GetActiveHotspot() == hotspotToSyncWith) {
				// The textEnabled guard means the renderer is written only on a change, not on
				// every frame the hotspot stays active.
				if (!textEnabled) {
					EnableText();
				}
			}
			else if(playerInteraction.GetActiveHotspot() != hotspotToSyncWith) {
				if (textEnabled) {
					DisableText();
				}
			}
        }
	}

	private void EnableText() {
		if (meshRenderer != null) {
			meshRenderer.enabled = true;
			textEnabled = true;
		}
	}

	private void DisableText() {
		if (meshRenderer != null) {
			meshRenderer.enabled = false;
			textEnabled = false;
		}
	}
}
