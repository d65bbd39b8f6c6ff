using UnityEngine;

namespace ThatDragonCancer
{
	/// <summary>
	/// A light mouse input, invokes a Hit() on click+release
	/// </summary>
	public class MouseInput : MonoBehaviour
	{
		/// <summary>
		/// Mouse sensitivity
		/// </summary>
		public float mouseSensitivity = 100f;

		/// <summary>
		/// The strength of the drag on X
		/// </summary>
		public float lookDeltaX = 0;

		/// <summary>
		/// The strength of the drag on Y
		/// </summary>
		public float lookDeltaY = 0;

		float deltaX = 0;
		float deltaY = 0;

		public bool shouldRequireDrag = true; // For mesa fps, don't require a drag

		public HotspotManager hotspotManager;

		Vector2 dragVector = Vector2.zero;
		bool hasDragged = false;

		public float dragThreshold = 15f;

		void Start()
		{
			if (hotspotManager == null)
			{
				hotspotManager = FindObjectOfType<HotspotManager>();
			}
		}

		public void ResetInput() {
			lookDeltaX = 0;
			lookDeltaY = 0;
		}

		void Hit()
		{
			if (hotspotManager != null)
			{
				hotspotManager.Hit();
			}
			else
			{
				Debug.LogWarning("MouseInput has no Hotspot Manager assigned");
			}
		}

		void Update()
		{
			lookDeltaX = 0;
			lookDeltaY = 0;

			if (Input.GetMouseButtonDown(0))
			{
				dragVector = Vector2.zero;
			}

			if (Input.GetMouseButton(0))
			{
				deltaX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
				deltaY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;
				dragVector.x += deltaX;
				dragVector.y += deltaY;
				if (dragVector.magnitude > dragThreshold)
				{
					lookDeltaX = deltaX;
					lookDeltaY = deltaY;
					hasDragged = true;
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				if (!hasDragged)
				{
					Hit();
				}

				hasDragged = false;
			}

			if (!shouldRequireDrag) {
				lookDeltaX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
				lookDeltaY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;
			}
		}
	}
}
