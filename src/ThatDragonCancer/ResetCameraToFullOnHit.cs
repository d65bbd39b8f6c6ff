/*
 * Hit resets the limits of the main camera's CameraLook to full-control mode; it needs a main
 * camera carrying CameraLook.
 */
using UnityEngine;

namespace ThatDragonCancer
{
	public class ResetCameraToFullOnHit : MonoBehaviour {
		

		public void Hit()
		{

			Camera.main.GetComponent<CameraLook>().ResetLimits (CameraLook.CameraMode.FULL_CONTROL);
		}

	}
	
}
