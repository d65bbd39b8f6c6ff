/*
 * Each frame moves this object toward a target plus an offset and can also turn it, either copying
 * the target's rotation, facing the first-person camera, or staying upright. The offset is added
 * in world space or rotated by the camera, the target or this object. Single axes can be pinned to
 * the start position or have their rotation zeroed. With smoothFollow, each frame covers a
 * fraction deltaTime*smoothCatchUp of the gap; otherwise the object snaps.
 */
using UnityEngine;
using AC;

public class PositionAtTarget : MonoBehaviour {
	public Transform target;
	public bool copyRotation = true;
	public Vector3 worldOffset = Vector3.zero;
	public Vector3 eulerOffset = Vector3.zero;
	public bool makeLocalOffset;
	public bool keepUpright;
	public bool useTargetTransform;
	public bool freezeXPos, freezeYPos, freezeZPos;
	public bool zeroXRot, zeroYRot, zeroZRot;
	public bool playerLookAt;
	public bool smoothFollow;
	public float smoothCatchUp = 1f;
	private FirstPersonCamera firstPersonCamera;
	private Vector3 startPosition;
	private Transform myTransform;

	public bool turnOn = true;

	void Awake() {
		myTransform = transform;
		// Frozen position axes are held at these start values.
		startPosition = myTransform.position;
	}
	public void TurnOnPosition() {
		turnOn = true;
	}
	public void TurnOffPosition() {
		turnOn = false;
	}
	void Update() {
		if(!turnOn) return;
		// The camera is searched for by tag every frame until found; the playerLookAt offset
		// branch below uses it without a null check.
		if(firstPersonCamera == null) {
			GameObject firstPersonCameraObject = GameObject.FindWithTag("FirstPersonCamera");
			if(firstPersonCameraObject != null) firstPersonCamera = firstPersonCameraObject.GetComponent<FirstPersonCamera>();
		}
		if(target != null) {
			// With smoothCatchUp 1 at 60 fps, each frame covers about 1/60 of the remaining
			// distance.
			float amount = (smoothFollow) ? Time.deltaTime*smoothCatchUp : 1;
			if(makeLocalOffset) {
				Vector3 setPos = target.position;
				if(playerLookAt) {
					setPos += firstPersonCamera.transform.TransformDirection(worldOffset);
				} else if(useTargetTransform)	{
					setPos += target.TransformDirection(worldOffset);
				} else {
					setPos += myTransform.TransformDirection(worldOffset);
				}
				if(freezeXPos) setPos.x = startPosition.x;
				if(freezeYPos) setPos.y = startPosition.y;
				if(freezeZPos) setPos.z = startPosition.z;
				myTransform.position = Vector3.Lerp(myTransform.position, setPos, amount);
			} else {
				Vector3 setPos = target.position + worldOffset;
				if(freezeXPos) setPos.x = startPosition.x;
				if(freezeYPos) setPos.y = startPosition.y;
				if(freezeZPos) setPos.z = startPosition.z;
				myTransform.position = Vector3.Lerp(myTransform.position, setPos, amount);
			}
			// keepUpright overrides every other rotation option.
			if(keepUpright) {
				myTransform.rotation = Quaternion.identity;				
			} else {
				if(playerLookAt) {
					if(firstPersonCamera != null) {
						Vector3 dir = firstPersonCamera.transform.position - myTransform.position;
						// eulerOffset is added after facing the camera and before axes are zeroed,
						// so zeroXRot, for example, stops the object from pitching up or down.
						Vector3 look = Quaternion.LookRotation(dir, Vector3.up	).eulerAngles + eulerOffset;
						if(zeroXRot) look.x = 0;
						if(zeroYRot) look.y = 0;
						if(zeroZRot) look.z = 0;
						myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(look), amount);
					}
				} else {
					if(copyRotation) {
						Vector3 look = target.eulerAngles + eulerOffset;
						if(zeroXRot) look.x = 0;
						if(zeroYRot) look.y = 0;
						if(zeroZRot) look.z = 0;
						myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(look), amount);
					}
				}
			}
		}
	}
}
