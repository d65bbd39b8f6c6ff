/*
 * Turns look angles into the camera's local rotation and offset each frame, within limits taken
 * from a per-mode style. In LateUpdate, mouse deltas are added to angleX and angleY and clamped.
 * Free-look modes then ease the rotation toward those angles, while BOAT_ORBIT hands the frame to
 * the boat. ResetLimits copies a CameraStyle into the live fields, and ResetLook zeroes the
 * angles, rotation and input. Switching the MouseOrbit component on or off resets the look first.
 */
using UnityEngine;

namespace ThatDragonCancer
{
	[System.Serializable]
	public class CameraStyle
	{
		public CameraLook.CameraMode cameraMode = CameraLook.CameraMode.FULL_CONTROL;
		/// <summary>
		/// Fraction of the remaining gap closed by Slerp or Lerp on each LateUpdate; 0.25 covers a
		/// quarter of it per frame.
		/// </summary>
		public float lookSmooth = 0.25f;
		public float angleXMax = 80.0f;
		public float angleYMax = 50.0f;
		
		/// <summary>
		/// Largest local x and y offset, reached when the look angle sits at its limit; zero eases
		/// the camera back to its parent's origin.
		/// </summary>
		public Vector3 shakeVector = Vector3.zero;
	}

	[RequireComponent(typeof(MouseOrbit))]
	[RequireComponent(typeof(Camera))]
	public class CameraLook : MonoBehaviour 
	{
		public enum CameraMode
		{
			LOCKED  = 0,
			WIGGLE = 1,
			DOLLY = 2,
			AVATAR_CONTROL = 3,
			BOAT_CONTROL = 4,
			BOAT_ORBIT = 5,
			FULL_CONTROL = 6,
		}
		
		public float lookSmooth = 0.25f;
		
		public float angleXMax = 80.0f;
		public float angleYMax = 50.0f;
		
		public float fieldOfView = 60.0f;
		
		public CameraStyle[] cameraStyles;
		public CameraLook.CameraMode currentCameraStyle;
		
		public Vector3 shakeVector = Vector3.zero;
		
		private Transform myTransform;
		
		/// <summary>
		/// Accumulated degrees: angleX is yaw and angleY is pitch, each kept within plus or minus
		/// its limit.
		/// </summary>
		public float angleX, angleY;
		
		public MouseInput mouseInput;
		
		public Boat boat;
		
		private MouseOrbit orbit;
		
		public bool canControl = true;
		
		public void Awake()
		{
			orbit = GetComponent<MouseOrbit>();
			
			myTransform = transform;

			// The camera starts without orbiting, and this only acts if the MouseOrbit was
			// enabled.
			DisableOrbit();
			
			if(boat)
				boat.SetCamera(this);
		}
		
		public void EnableOrbit(Transform orbitTarget)
		{
			if(orbit != null && orbit.enabled == false)
			{
				ResetLook();
				
				orbit.enabled = true;
				orbit.target = orbitTarget;
			}
		}
		
		public void DisableOrbit()
		{
			if(orbit != null && orbit.enabled == true)
			{
				ResetLook();
				
				orbit.enabled = false;
			}
		}
		
		/// <summary>
		/// Undefined values fall back to FULL_CONTROL. If no entry in cameraStyles matches, every
		/// field, currentCameraStyle included, keeps its old value.
		/// </summary>
		public void ResetLimits(CameraLook.CameraMode style)
		{
			if(!System.Enum.IsDefined(typeof(CameraLook.CameraMode), style))
				style = CameraMode.FULL_CONTROL;
			
			for(int i=0; i<cameraStyles.Length; i++)
			{
				CameraStyle cameraStyle = cameraStyles[i];
				
				if(cameraStyle.cameraMode == style)
				{
					currentCameraStyle = cameraStyle.cameraMode;
					
					lookSmooth = cameraStyle.lookSmooth;
					angleXMax = cameraStyle.angleXMax;
					angleYMax = cameraStyle.angleYMax;
					
					shakeVector = cameraStyle.shakeVector;
					break;
				}
			}
		}
		
		public void ResetLook(float fieldOfView)
		{
			ResetLook();
			
			// This runs after ResetLook, which restores the default field of view, so the argument
			// overrides it.
			GetComponent<Camera>().fieldOfView = fieldOfView;
		}
		
		public void ResetLook()
		{
			if(mouseInput != null && GameInput.shouldUseMouseKeyboardInput) mouseInput.ResetInput();
			if(GameInput.shouldUseGamepadInput)
			{
			}
			
			angleX = 0; angleY = 0;
			
			if(boat != null)
				boat.ResetInput();
			
			myTransform.localRotation = Quaternion.identity;
			GetComponent<Camera>().fieldOfView = fieldOfView;
		}
		
		public void ParentCamera(Transform parent,
		                         bool shouldParentParent,
		                         bool shouldResetPos,
		                         bool shouldResetRotation)
		{
			// With shouldParentParent the camera's existing parent is moved instead, so the camera
			// keeps its place under that parent.
			if(shouldParentParent == true)
				myTransform.parent.parent = parent;
			else
				myTransform.parent = parent;
			
			if(shouldResetPos == true)
			{
				if(shouldParentParent == true)
					myTransform.parent.localPosition = Vector3.zero;
				
				myTransform.localPosition = Vector3.zero;
			}
			
			if(shouldResetRotation == true)
			{
				if(shouldParentParent == true)
					myTransform.parent.localRotation = Quaternion.identity;
				
				myTransform.localRotation = Quaternion.identity;
			}
		}
		
		void LateUpdate()
		{
			if(!canControl) return;
			
			if(mouseInput != null && GameInput.shouldUseMouseKeyboardInput)
			{
				angleX += mouseInput.lookDeltaX;
				angleY += mouseInput.lookDeltaY;
			}
			
			if(GameInput.shouldUseGamepadInput)
			{
			}
			
			// With angleXMax 80, an angleX of 95 becomes 80, so further mouse movement past the
			// limit is lost rather than stored.
			angleX = Mathf.Clamp(angleX, -angleXMax, angleXMax);
			angleY = Mathf.Clamp(angleY, -angleYMax, angleYMax);
			
			if(currentCameraStyle == CameraMode.BOAT_ORBIT)
			{
				boat.Orbit();
			}			
			else
			{
				if(mouseInput != null)
				{
					// In WIGGLE the view follows the mouse without a held drag.
					if(currentCameraStyle == CameraMode.WIGGLE)
						mouseInput.shouldRequireDrag = false;
					else
						mouseInput.shouldRequireDrag = true;
				}
				
				if(currentCameraStyle == CameraMode.WIGGLE ||
				   currentCameraStyle == CameraMode.FULL_CONTROL ||
				   currentCameraStyle == CameraMode.BOAT_CONTROL)
				{
					if(angleX == 360f || angleX == -360f)
						angleX = 0f;
					
					if(angleY == 360f || angleY == -360f)
						angleY = 0f;
					
					// Pitch is negated because positive Euler x tilts the camera down.
					Quaternion rotationYX = Quaternion.Euler(-angleY, angleX, 0);
					myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, rotationYX, lookSmooth);
				}
				
				if(myTransform.parent.gameObject != null)
				{
					if(shakeVector != Vector3.zero)
					{
						// Scales the angle to the range -1 to 1 with its sign flipped. For
						// example, with angleX 40, angleXMax 80 and shakeVector.x 0.2, x is -0.5
						// and the target offset is -0.1.
						float x = -angleX/angleXMax;
						float y = -angleY/angleYMax;
						
						myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, new Vector3(shakeVector.x*x, shakeVector.y*y, 0), lookSmooth);
					}
					else
					{
						myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, Vector3.zero, lookSmooth);
					}
				}
			}
		}
	}
}
