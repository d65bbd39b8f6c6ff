/*
 * Lets a first-person player zoom the camera onto a picture-frame hotspot, hop between
 * neighbouring frames of the same group with the cursor axes, and then drop back out. Awake
 * gathers every viewer that shares groupId and links the nearest one above, below, left and right
 * of it as neighbour hotspots. ViewPainting is the click entry point: from ACTIVE it tweens the
 * player in (DoZoomIn, then OnZoomed), and from ZOOMED it tweens the player out (DoZoomOut, then
 * OnDropped). While ZOOMED, Update reads the cursor through GetHotspotView, which hands ZOOMED
 * state to a neighbour whose own Update then eases the player across. The static isTransitioning
 * flag is shared by all viewers, and the picture's shader floats are faded through influence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using AC;

public class PictureFrameViewer : MonoBehaviour {

	/// <summary>
	/// ViewPainting has no branch for INACTIVEINGROUP, so clicking a viewer in that state does
	/// nothing; ActivateViewer sets ACTIVE, DeactivateViewer sets INACTIVE, and InActiveInGroup
	/// sets INACTIVEINGROUP.
	/// </summary>
	public enum STATES 
	{
		INACTIVE,
		ACTIVE,
		ZOOMED,
		INACTIVEINGROUP,
	};

	public STATES currentState;
	public Hotspot hotspotView;
	public MeshRenderer picture;
	public Material zoomedPictureMaterial;
	public string zoomedPictureMaterialName;
	public bool livePreview;
	/// <summary>
	/// Shared material captured in Awake; SetPictureZoomedMaterial copies its _LightMapLerp value,
	/// and ResetPictureMaterialInstant puts it back.
	/// </summary>
	private Material _origPictureMaterial;
	public static int PictureMaterialLoading = 0;
	public bool deactivateGroupOnDropOff = true;

	public Hotspot hotspotViewUp;
	public Hotspot hotspotViewDown;
	public Hotspot hotspotViewLeft;
	public Hotspot hotspotViewRight;

	public string groupId = "Viewers01";
	public string analyticsID = "Picture";
	public string displayTitle = string.Empty;

	/// <summary>
	/// Player root position minus camera position; GetTargetPosition adds it so that the camera,
	/// not the player's root, lands at the view point.
	/// </summary>
	private Vector3 cameraOffset;

	/// <summary>
	/// The walk icon comes from the hotspot's first enabled interaction, and the view icon is
	/// looked up by name (-1 if absent); -1 is also the blank icon used while zoomed.
	/// </summary>
	private int _walkCursor;
	private int _viewCursor;
	private int _blankCursor;
	private CursorManager cursorManager;
	[Tooltip("Icon to represent Viewer on the cursor bar")]
	public string inspectCursorIconName = "eye";

	[Tooltip("Starting distance from Viewer when player zooms in")]
	public Vector3 viewOffset = Vector3.forward * 0.5f;

	[Tooltip("Position and Control oriantation away from Viewer")]
	public Vector3 lookOffset = Vector3.zero;

	[Tooltip("Position and user input centric on return from zoom")]
	public Vector3 dropOffset = Vector3.forward;

	[Tooltip("Direction vector that bridges a picture surface view to a body surface view")]
	public float boost = 0.5f;

	public float transitionDuration = 1f;

	public bool isPlayerInFrontOfMe;

	/// <summary>
	/// Update feeds time into this, so trackTime follows an ease-in-out curve from 0 to 1 as time
	/// goes from 0 to 1.
	/// </summary>
	private TweenVar track = new TweenVar(0f, 1f, 1f, EaseType.EaseInOutSine);
	public bool isZoomed;

	public bool isActive;

	public bool inTrigger;

	public Vector3 freeAim;
	public VIEWER_AXIS viewerAxis;
	public string playerTag = "Player";
	private PictureFrameViewer[] viewersInGroup;

	public bool dropOffAtMarker;

	private bool wasPlayerTrigger;
	private float influence;
	/// <summary>
	/// Static, so one value is shared by every viewer in the scene; it marks a zoom-in or neighbour
	/// hop as being in progress.
	/// </summary>
	public static bool isTransitioning;
	public Hotspot currentHotspot;
	/// <summary>
	/// Progress fed to track, where 1 means finished; a viewer being hopped to gets 0, and
	/// GetHotspotView accepts a new hop only once this exceeds 0.2.
	/// </summary>
	public float time = 0;
	public float trackTime = 0;
	public float transitionSpeed;
	public bool isEnteringOrExiting;

	public enum VIEWER_AXIS {
		PosZ,
		NegZ,
		PosX,
		NegX
	}

	/// <summary>
	/// Reading picture.material gives the renderer its own material instance, so the zoomed
	/// material's floats change for this picture only. Intensity 2 with UpdateShader(0) starts the
	/// picture at full intensity and no lightmap influence, and an analytics event is fired on
	/// every zoom.
	/// </summary>
	public void SetPictureZoomedMaterial() {

		if(picture && zoomedPictureMaterial) {
			picture.material = zoomedPictureMaterial;
			picture.material.SetFloat("_LightMapLerp", _origPictureMaterial.GetFloat("_LightMapLerp"));
			picture.material.SetFloat("_Intensity", 2);
			UpdateShader(0f);
			FireAnalyticsEvent();
		}
	}
	/// <summary>
	/// Started by name from GetHotspotView so it can be stopped by name. It counts influence down
	/// from 1 at one unit per second (about one second), then forces 0 and restores the original
	/// shared material.
	/// </summary>
	public IEnumerator ResetPictureMaterial() {
		influence = 1f;
		while(influence > 0f) {
			OnUpdateUnLook();
			yield return null;
		}
		influence = 0f;
		OnUpdateUnLook();
		ResetPictureMaterialInstant();
	}
	public void ResetPictureMaterialInstant() {		
		if(picture && _origPictureMaterial) {
			picture.sharedMaterial = _origPictureMaterial;
		}
	}
	private float GetYDistance(PictureFrameViewer v) {
		return v.transform.position.y - transform.position.y;
	}
	private float GetXDistance(PictureFrameViewer v) {
		switch(viewerAxis) {
			case VIEWER_AXIS.PosZ: case VIEWER_AXIS.NegZ:
			return v.transform.position.z - transform.position.z;
			case VIEWER_AXIS.PosX: case VIEWER_AXIS.NegX:
			return v.transform.position.x - transform.position.x;
		}
		return 0;
	}
	/// <summary>
	/// cursorManager must be fetched before GetCursorByName runs, and hotspotView must have an
	/// enabled interaction to supply the walk icon.
	/// </summary>
	void Awake() {
		
		if(!string.IsNullOrEmpty(zoomedPictureMaterialName))
			zoomedPictureMaterial = Resources.Load<Material>(zoomedPictureMaterialName);
		cursorManager = AdvGame.GetReferences().cursorManager;	

		// Get cursors and cache thm
		_viewCursor = GetCursorByName(inspectCursorIconName);
		int interactionIndex = hotspotView.FindFirstEnabledInteraction();
		AC.Button b = hotspotView.useButtons[interactionIndex];
		_walkCursor = b.iconID;
		_blankCursor = -1;

		// Get the Viewer components in the same group
		PictureFrameViewer[] viewers = FindObjectsOfType<PictureFrameViewer>();
		List<PictureFrameViewer> viewersInGroupList = new List<PictureFrameViewer>();
		for(int i = 0; i < viewers.Length; i++) {
			PictureFrameViewer v = viewers[i];
			if(v.groupId == groupId) {
				viewersInGroupList.Add(v);
			}
		}
		viewersInGroup = viewersInGroupList.ToArray();
		viewers = null;

		// Link the viewers up/down/left/right based on proximity
		viewersInGroupList = new List<PictureFrameViewer>();
		List<PictureFrameViewer> top = new List<PictureFrameViewer>();
		List<PictureFrameViewer> left = new List<PictureFrameViewer>();
		List<PictureFrameViewer> right = new List<PictureFrameViewer>();
		List<PictureFrameViewer> bottom = new List<PictureFrameViewer>();
		for(int j = 0; j < viewersInGroup.Length; j++) {
			Vector3 offset = (viewersInGroup[j].transform.position - transform.position);
			// This is the angle of the neighbour in the wall's plane, with the horizontal axis (z,
			// or x for the X axes, negated for the Neg axes) against y, so 0° is straight up and
			// 90° is right. With PosZ, an offset of (0,0,1) gives 90 (right) and (0,-1,0) gives
			// 180 (bottom). This viewer's own zero offset gives 0 with y not above 0, so it falls
			// into no list.
			float deltaRotation = Mathf.Atan2(offset.z * (viewerAxis == VIEWER_AXIS.NegZ ? -1 : 1), offset.y ) * Mathf.Rad2Deg;
			if(viewerAxis == VIEWER_AXIS.PosX || viewerAxis == VIEWER_AXIS.NegX)
				deltaRotation = Mathf.Atan2(offset.x * (viewerAxis == VIEWER_AXIS.NegX ? -1 : 1), offset.y ) * Mathf.Rad2Deg;
			if(deltaRotation < 0)
				deltaRotation = 360 + deltaRotation;
			if((deltaRotation >= 315 && deltaRotation < 360) || (deltaRotation >= 0 && deltaRotation < 45 && offset.y > 0)) {
				top.Add(viewersInGroup[j]);
			} else if(deltaRotation >= 45 && deltaRotation < 135) {
				right.Add(viewersInGroup[j]);
			} else if(deltaRotation >= 135 && deltaRotation < 225) {
				bottom.Add(viewersInGroup[j]);
			} else if(deltaRotation >= 225 && deltaRotation < 315) {
				left.Add(viewersInGroup[j]);
			}
		}
		// Within each 90° sector the nearest viewer under 1000 units wins. Its hotspot is taken
		// from the viewer's parent, so each viewer must sit under its Hotspot. An empty sector
		// leaves that direction field at its inspector value.
		float dist = 1000;
		foreach(PictureFrameViewer v in top) {
			float d = Vector3.Distance(v.transform.position, transform.position);
			if(d < dist) { hotspotViewUp = v.transform.parent.GetComponent<Hotspot>(); dist = d; }
		}
		dist = 1000;
		foreach(PictureFrameViewer v in right) {
			float d = Vector3.Distance(v.transform.position, transform.position);
			if(d < dist) { hotspotViewRight = v.transform.parent.GetComponent<Hotspot>(); dist = d; }
		}
		dist = 1000;
		foreach(PictureFrameViewer v in bottom) {
			float d = Vector3.Distance(v.transform.position, transform.position);
			if(d < dist) { hotspotViewDown = v.transform.parent.GetComponent<Hotspot>(); dist = d; }
		}
		dist = 1000;
		foreach(PictureFrameViewer v in left) {
			float d = Vector3.Distance(v.transform.position, transform.position);
			if(d < dist) { hotspotViewLeft = v.transform.parent.GetComponent<Hotspot>(); dist = d; }
		}

		// Get the Picture's material
		if(picture)
			_origPictureMaterial = picture.sharedMaterial;

		// Turn on all Viewers if we're not deactivating the group when ending viewing
		if(!deactivateGroupOnDropOff)
			ActivateViewer();
	}
	/// Gets the index of a CursorIcon from the CursorManager
	///
	/// <param name="iconName">The label associated with the CursorIcon</param>
	/// <returns>The index of the CursorIcon, or -1 if it was not found</returns>
	/// 
	public int GetCursorByName (string iconName)
	{
		foreach (CursorIcon _icon in cursorManager.cursorIcons)
		{
			if (_icon.label == iconName)
				return _icon.id;
		}
		return -1;
	}


	/// <summary>
	/// Called right before each tween so the offset matches the player's current camera height.
	/// </summary>
	public void SetCameraOffset() {	

		cameraOffset = KickStarter.sysazaFPS.transform.position - KickStarter.sysazaFPS.fpCam.transform.position;
	}
	/// <summary>
	/// The destination is the hotspot's position at the height of the walk-to marker, pushed by
	/// dropOffset in this viewer's local space, or the marker itself when dropOffAtMarker is set.
	/// The running mover tween is killed by id first so two tweens never fight over the player's
	/// position. Starting influence at 1 lets OnUpdateUnLook fade the shader over the one-second
	/// tween.
	/// </summary>
	private void DoZoomOut() {
		SetCameraOffset();
		// This sets every group member, this one included, to INACTIVEINGROUP; this viewer is set
		// back to ZOOMED below, and isEnteringOrExiting stops cursor hops during the exit.
		InActiveInGroup();
		isTransitioning = false;
		influence = 1f;
		isEnteringOrExiting = true;
		currentState = STATES.ZOOMED;
		HOTween.Kill("playerZoomViewerMover");
		Vector3 dest = hotspotView.transform.position;
		dest.y = this.transform.parent.GetComponent<Hotspot>().walkToMarker.transform.position.y;
		dest += transform.TransformDirection(dropOffset);
		if(dropOffAtMarker) {
			dest = this.transform.parent.GetComponent<Hotspot>().walkToMarker.transform.position;
		}
		TweenParms tParms = new TweenParms()
					.Prop("position", dest)
					.Ease(EaseType.EaseInOutSine)
					.Id("playerZoomViewerMover")
					.OnUpdate(OnUpdateUnLook)
					.OnComplete (OnDropped);
		HOTween.To( KickStarter.player.transform, 1f, tParms);

		hotspotView.TurnOff();
	}
	/// <summary>
	/// The player is made kinematic, gravity-free and a trigger so the tween can move through
	/// geometry; OnDropped reverses all three. The two-second tween calls OnUpdateLook every frame,
	/// raising influence and turning the camera toward the picture.
	/// </summary>
	private void DoZoomIn() {
		KickStarter.playerInput.SetFreeAimLock(true);

		// Player's Rigidbody
		KickStarter.player.GetComponent<Rigidbody>().isKinematic = true;
		KickStarter.player.GetComponent<Rigidbody>().useGravity = false;
		KickStarter.player.GetComponent<Collider>().isTrigger = true;

		HOTween.Kill("playerZoomViewerMover");
		influence = 0f;
		time = 1f;
		isEnteringOrExiting = true;
		SetPictureZoomedMaterial();
		SetCameraOffset();
		currentHotspot = hotspotView;
		Vector3 setPosition = GetTargetPosition();
		TweenParms tParms = new TweenParms()
					.Prop("position", setPosition)
					.Id("playerZoomViewerMover")
					.Ease(EaseType.EaseInOutSine)
					.OnUpdate(OnUpdateLook)
					.OnComplete (OnZoomed);
		isTransitioning = true;
		HOTween.To( KickStarter.player.transform, 2f, tParms);

		hotspotView.TurnOff();
	}
	/// <summary>
	/// When the group stays active after drop-off, this first block can turn an INACTIVE viewer
	/// ACTIVE, so the chain below zooms in during the same call; an INACTIVE viewer clicked while
	/// isTransitioning is set zooms out instead.
	/// </summary>
	public void ViewPainting() {
		if(!deactivateGroupOnDropOff && currentState == STATES.INACTIVE) {
			if(isTransitioning) {
				DoZoomOut();
			} else {
				currentState = STATES.ACTIVE;
			}
		}
		// With deactivateGroupOnDropOff set, the first click only activates the group (view icon,
		// ACTIVE), and a second click zooms in.
		if(currentState == STATES.INACTIVE) {
			if(isTransitioning) {
				DoZoomOut();
				return;
			}
			ActivateGroup();
		} else if(currentState == STATES.ZOOMED) {
			DoZoomOut();
		} else if(currentState == STATES.ACTIVE) {
			DoZoomIn();
		}
	}
	public void OnUpdateUnLook() {
		influence -= Time.deltaTime;
		UpdateShader(influence);
	}
	/// <summary>
	/// Examples: influence 0 gives lightmap 0 and intensity 2; 0.25 gives 0.5 and 1.75; 0.5 or more
	/// gives 1 for the lightmap with intensity still falling to 1 at influence 1. Clamp01 holds
	/// both values in range when influence overshoots.
	/// </summary>
	public void UpdateShader(float influence) {
		if(picture) {
			picture.material.SetFloat("_LightMapInfluence",	Mathf.Clamp01(influence*2f));
			picture.material.SetFloat("_Intensity", 2f - Mathf.Clamp01(influence*1f));
		}
	}
	public void OnUpdateLook() {
		influence += Time.deltaTime;
		UpdateShader(influence);
		UpdateLook();
	}
	/// <summary>
	/// Slerps only part of the way each frame (deltaTime*10, about 0.17 of the remaining angle at
	/// 60 fps), so the camera eases toward the point at hotspot plus lookOffset, taken in the
	/// hotspot's local space.
	/// </summary>
	private void UpdateLook() {
		Vector3 cameraPosition = KickStarter.sysazaFPS.fpCam.transform.position;
		Quaternion origCameraRotation = KickStarter.sysazaFPS.fpCam.transform.rotation;
		Vector3 offset = hotspotView.transform.TransformDirection(lookOffset);
		Quaternion newCameraRotation = Quaternion.Lerp(origCameraRotation, Quaternion.LookRotation((hotspotView.transform.position + offset) - cameraPosition), Time.deltaTime*10);
		KickStarter.sysazaFPS.SetCameraRotationX(newCameraRotation);	
		KickStarter.sysazaFPS.SetCameraRotationY(newCameraRotation);
	}
	/// <summary>
	/// With the default viewOffset, the camera ends 0.5 units along the hotspot's forward axis from
	/// it.
	/// </summary>
	private Vector3 GetTargetPosition() {

		Vector3 tempOffset = hotspotView.transform.TransformDirection(viewOffset);
		Vector3 setPosition = hotspotView.transform.position + tempOffset + cameraOffset;
		return setPosition;
	}
	/// <summary>
	/// During a hop the shader follows trackTime too, and at trackTime 1 the player is placed
	/// exactly on the target.
	/// </summary>
	private void UpdatePosition() {
		UpdateShader(trackTime);
		Vector3 pos = GetTargetPosition();
		KickStarter.player.transform.position = Vector3.Lerp(KickStarter.player.transform.position, pos, trackTime);
	}
	/// <summary>
	/// If the player is still inside the trigger, or the group stays active, the group is
	/// reactivated and the hotspot turned back on; otherwise every member returns to the walk icon.
	/// </summary>
	public void OnDropped() {
		isEnteringOrExiting = false;
		influence = 0f;
		if(picture) {
			UpdateShader(influence);
			ResetPictureMaterialInstant();			
		}
		if(inTrigger || !deactivateGroupOnDropOff) {
			ActivateGroup();
			hotspotView.TurnOn();
		} else {
			DeactivateGroup();
		}
		KickStarter.playerInput.SetFreeAimLock(false);

		// Players Rigidbody
		KickStarter.player.GetComponent<Rigidbody>().isKinematic = false;
		KickStarter.player.GetComponent<Rigidbody>().useGravity = true;
		KickStarter.player.GetComponent<Collider>().isTrigger = false;
	}
	/// <summary>
	/// Blanks every group member's icon and turns the hotspot back on, so the next click reaches
	/// ViewPainting's ZOOMED branch and zooms out.
	/// </summary>
	public void OnZoomed(){
		time = 1;
		UpdateLook();
		currentState = STATES.ZOOMED;
		ZoomGroup();
		hotspotView.TurnOn();
		isEnteringOrExiting = false;
	}

	public void FireAnalyticsEvent() {
		// An empty analyticsID sends no event; otherwise seconds since level load are sent as a
		// Unity Analytics custom event.
		if(analyticsID != string.Empty) {
			Dictionary<string, object> analyticsData = new Dictionary<string, object>();
			analyticsData["Time"] = Time.timeSinceLevelLoad;
			UnityEngine.Analytics.Analytics.CustomEvent(analyticsID, analyticsData);
		}
	}

	/// <summary>
	/// An axis must pass 0.8 and be strictly larger than the other. Examples: (-0.9, 0.3) picks
	/// left; (0.5, 0.9) picks up; (0.85, 0.85) picks nothing. The hop happens here as a side
	/// effect: this viewer goes INACTIVE and fades its material, while the neighbour's viewer,
	/// which must be a child of its hotspot, becomes ZOOMED with time 0 so its own Update runs the
	/// track from the start.
	/// </summary>
	private Hotspot GetHotspotView() {
		freeAim = new Vector2(KickStarter.playerInput.InputGetAxis("CursorHorizontal"), KickStarter.playerInput.InputGetAxis("CursorVertical"));
		Hotspot returnHotspot = null;
		if(
			freeAim.x < 0 && freeAim.x < -0.8f && 			// Cursor needs to move at least this amount in the X
			Mathf.Abs(freeAim.y) < Mathf.Abs(freeAim.x) 	// Cursor needs to move more in the X than the Y to activate a Viewer
		) {
			returnHotspot = hotspotViewLeft;
		} else if(
			freeAim.x > 0 && freeAim.x > 0.8f && 			// Cursor needs to move at least this amount in the X
			Mathf.Abs(freeAim.y) < Mathf.Abs(freeAim.x) 	// Cursor needs to move more in the X than the Y to activate a Viewer
		) {
			returnHotspot = hotspotViewRight;
		} else if(
			freeAim.y < 0 && freeAim.y < -0.8f &&			// Cursor needs to move at least this amount in the Y 
			Mathf.Abs(freeAim.y) > Mathf.Abs(freeAim.x)	 	// Cursor needs to move more in the Y than the X to activate a Viewer
		) {
			returnHotspot = hotspotViewDown;
		} else if(
			freeAim.y > 0 && freeAim.y > 0.8f &&			// Cursor needs to move at least this amount in the Y 
			Mathf.Abs(freeAim.y) > Mathf.Abs(freeAim.x)		// Cursor needs to move more in the Y than the X to activate a Viewer
		) {
			returnHotspot = hotspotViewUp;
		}
		if(returnHotspot != null && time > 0.2f) {
			currentState = STATES.INACTIVE;
			time = 1f;
			if(picture) {
				StopCoroutine("ResetPictureMaterial");
				StartCoroutine("ResetPictureMaterial");
			}
			isTransitioning = true;
			returnHotspot.GetComponentInChildren<PictureFrameViewer>().SetCameraOffset();
			returnHotspot.GetComponentInChildren<PictureFrameViewer>().currentState = STATES.ZOOMED;
			returnHotspot.GetComponentInChildren<PictureFrameViewer>().currentHotspot = returnHotspot;
			returnHotspot.GetComponentInChildren<PictureFrameViewer>().SetPictureZoomedMaterial();
			returnHotspot.GetComponentInChildren<PictureFrameViewer>().time = 0;
		}

		return null;
	}
	public void Update() {
		freeAim = new Vector2(KickStarter.playerInput.InputGetAxis("CursorHorizontal"), KickStarter.playerInput.InputGetAxis("CursorVertical"));

		// A player already in front of the group needs no walk-to before the click.
		hotspotView.useButtons[0].playerAction = (isPlayerInFrontOfMe) ? PlayerAction.DoNothing : PlayerAction.WalkToMarker;

		if(currentState == STATES.ZOOMED) {
			if(livePreview) {
				UpdatePosition();
				UpdateLook();
			}
			if(!isEnteringOrExiting)
				GetHotspotView();
			// GetHotspotView may have handed the zoom to a neighbour, so this viewer stops driving
			// the camera.
			if(currentState != STATES.ZOOMED) return;
			trackTime = track.Update(time);
			UpdateLook();
			// time grows by deltaTime/transitionDuration, so a duration of 1 takes about 60 frames
			// at 60 fps.
			if (trackTime < 1f) 
			{
				isTransitioning = true;
				UpdatePosition();
					time += Time.deltaTime / transitionDuration;
			} else {
				// Runs once per hop, snapping to the target, restoring ZOOMED after
				// InActiveInGroup and blanking the current hotspot's icon.
				if(isTransitioning) {
					InActiveInGroup();
					trackTime = 1;
					UpdatePosition();
					currentState = STATES.ZOOMED;
					currentHotspot.useButtons[0].iconID = _blankCursor;
					isTransitioning = false;
				}
			}
		}
	}
	public void ActivateGroup() {
		// Hide/Show some Viewers
		for(int j = 0; j < viewersInGroup.Length; j++) {
			PictureFrameViewer v = viewersInGroup[j];
			if(v.groupId == groupId) {
				v.ActivateViewer();
			}
		}
	}
	/// <summary>
	/// Setting isPlayerInFrontOfMe makes Update switch the first button to DoNothing.
	/// </summary>
	public void ActivateViewer() {
		int interactionIndex = hotspotView.FindFirstEnabledInteraction();
		AC.Button b = hotspotView.useButtons[interactionIndex];
		b.iconID = _viewCursor;
		isPlayerInFrontOfMe = true;
		currentState = STATES.ACTIVE;
	}
	public void ZoomGroup() {
		// Hide/Show some Viewers
		for(int j = 0; j < viewersInGroup.Length; j++) {
			PictureFrameViewer v = viewersInGroup[j];
			if(v.groupId == groupId) {
				v.ZoomViewer();
			}
		}
	}
	public void ZoomViewer() {
		int interactionIndex = hotspotView.FindFirstEnabledInteraction();
		AC.Button b = hotspotView.useButtons[interactionIndex];
		b.iconID = _blankCursor;
	}
	public void DeactivateGroup() {
		// Hide/Show some Viewers
		for(int j = 0; j < viewersInGroup.Length; j++) {
			PictureFrameViewer v = viewersInGroup[j];
			if(v.groupId == groupId) {
				v.DeactivateViewer();
			}
		}
	}
	/// <summary>
	/// Includes this viewer, so callers that stay zoomed reset their own state afterwards.
	/// </summary>
	public void InActiveInGroup() {
		// Hide/Show some Viewers
		for(int j = 0; j < viewersInGroup.Length; j++) {
			PictureFrameViewer v = viewersInGroup[j];
			if(v.groupId == groupId) {
				v.currentState = STATES.INACTIVEINGROUP;
			}
		}
	}
	/// <summary>
	/// Clearing isPlayerInFrontOfMe brings back WalkToMarker for the next click.
	/// </summary>
	public void DeactivateViewer() {
		int interactionIndex = hotspotView.FindFirstEnabledInteraction();
		AC.Button b = hotspotView.useButtons[interactionIndex];
		b.iconID = _walkCursor;
		currentState = STATES.INACTIVE;
		isPlayerInFrontOfMe = false;
	}
	/// <summary>
	/// inTrigger decides, in OnDropped, whether the group stays active after zooming out.
	/// </summary>
	public void OnTriggerEnter(Collider c) {
		if(c.gameObject.CompareTag(playerTag)) {
			inTrigger = true;
		}
	}
	public void OnTriggerExit(Collider c) {
		if(c.gameObject.CompareTag(playerTag)) {
			inTrigger = false;
		}
	}
}
