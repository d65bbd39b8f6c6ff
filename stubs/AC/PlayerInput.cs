// Stand-in for Adventure Creator's PlayerInput, PlayerInteraction, PlayerCursor and MouseState, reading the engine's Input.
using UnityEngine;

namespace AC
{
	public enum MouseState { Normal, SingleClick, RightClick, DoubleClick, HeldDown, LetGo }

	public class PlayerInput : MonoBehaviour
	{
		public bool freeAimLock;
		public bool isIconVisibilityLocked;

		// InteractionA (or the left mouse button) pressed, held or let go this frame; InteractionB (right button) pressed.
		public MouseState mouseState
		{
			get
			{
				if (InputGetButtonDown ("InteractionA") || Input.GetMouseButtonDown (0)) return MouseState.SingleClick;
				if (InputGetButtonDown ("InteractionB") || Input.GetMouseButtonDown (1)) return MouseState.RightClick;
				if (InputGetButton ("InteractionA") || Input.GetMouseButton (0)) return MouseState.HeldDown;
				if (InputGetButtonUp ("InteractionA") || Input.GetMouseButtonUp (0)) return MouseState.LetGo;
				return MouseState.Normal;
			}
		}

		// The look input (cursor axes plus mouse movement); zero while locked.
		public Vector2 freeAim
		{
			get
			{
				if (freeAimLock) return Vector2.zero;
				return new Vector2 (InputGetAxis ("CursorHorizontal") + InputGetAxis ("Mouse X"), InputGetAxis ("CursorVertical") + InputGetAxis ("Mouse Y"));
			}
		}

		public bool cursorIsLocked
		{
			get { return Screen.lockCursor; }
			set { Screen.lockCursor = value; }
		}

		public void SetFreeAimLock (bool _state)
		{
			freeAimLock = _state;
		}

		public void LockIconVisibility ()
		{
			isIconVisibilityLocked = true;
		}

		public void UnlockIconVisibility ()
		{
			isIconVisibilityLocked = false;
		}

		public bool InputGetButton (string axis)
		{
			try { return Input.GetButton (axis); }
			catch (System.Exception) { return false; }
		}

		public bool InputGetButtonDown (string axis)
		{
			try { return Input.GetButtonDown (axis); }
			catch (System.Exception) { return false; }
		}

		public bool InputGetButtonUp (string axis)
		{
			try { return Input.GetButtonUp (axis); }
			catch (System.Exception) { return false; }
		}

		public float InputGetAxis (string axis)
		{
			try { return Input.GetAxis (axis); }
			catch (System.Exception) { return 0f; }
		}
	}

	public class PlayerCursor : MonoBehaviour {}

	// Finds the hotspot under the view's centre (or the mouse, when the cursor is free) and uses it on a click.
	public class PlayerInteraction : MonoBehaviour
	{
		public Hotspot hotspot;
		public bool shouldUseHotspots = true;

		Button pendingButton;
		Hotspot pendingHotspot;

		public Hotspot GetActiveHotspot ()
		{
			return hotspot;
		}

		void Update ()
		{
			Hotspot found = shouldUseHotspots ? FindHotspot () : null;
			if (found != hotspot)
			{
				if (hotspot != null && hotspot.highlight != null) hotspot.highlight.HighlightOff ();
				if (found != null && found.highlight != null) found.highlight.HighlightOn ();
				hotspot = found;
			}
			Player player = KickStarter.player;
			if (pendingButton != null && (player == null || player.charState == CharState.Idle))
			{
				if (player != null && pendingHotspot != null && pendingHotspot.walkToMarker != null) player.SetLookDirection (pendingHotspot.walkToMarker.transform.forward, false);
				Run (pendingButton);
			}
			PlayerInput input = KickStarter.playerInput;
			if (hotspot == null || input == null || input.mouseState != MouseState.SingleClick) return;
			if (KickStarter.actionListManager.IsGameplayBlocked ()) return;
			Button b = hotspot.GetUseButton ();
			if (b == null) return;
			if (b.playerAction == PlayerAction.WalkToMarker && hotspot.walkToMarker != null && player != null)
			{
				player.MoveToPoint (hotspot.walkToMarker.transform.position, false);
				pendingButton = b;
				pendingHotspot = hotspot;
			}
			else
			{
				if (b.playerAction == PlayerAction.TurnToFace && player != null) player.SetLookDirection (hotspot.transform.position - player.transform.position, false);
				Run (b);
			}
		}

		void Run (Button b)
		{
			pendingButton = null;
			pendingHotspot = null;
			if (b.interaction != null) b.interaction.Interact ();
			else if (b.assetFile != null) b.assetFile.Interact ();
		}

		Hotspot FindHotspot ()
		{
			SettingsManager settings = KickStarter.settingsManager;
			int layer = LayerMask.NameToLayer (settings.hotspotLayer);
			Camera cam = (KickStarter.mainCamera != null) ? KickStarter.mainCamera.GetComponent<Camera> () : null;
			if (cam == null) cam = Camera.main;
			if (cam == null || layer < 0) return null;
			PlayerInput input = KickStarter.playerInput;
			Ray ray = (input == null || input.cursorIsLocked) ? cam.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0f)) : cam.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (!Physics.Raycast (ray, out hit, settings.hotspotRaycastLength, 1 << layer)) return null;
			Hotspot h = hit.collider.GetComponent<Hotspot> ();
			return (h != null && h.IsOn ()) ? h : null;
		}
	}
}
