/*
 * Moves a camera smoothly behind and above a target. In LateUpdate it places a hidden helper
 * transform, looker, at the ideal pose: distance metres behind the target along the target's yaw,
 * at the target's height plus height, aimed at a second helper placed at the target plus
 * lookOffset. The camera then eases toward the looker's pose. When Adventure Creator has a sysazaFPS
 * set, the rotation is passed to it instead of being applied directly.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour {

	// The target we are following
	public Transform target;

	// The distance in the x-z plane to the target
	public bool isActive = true;
	public float distance = 10.0f;
	// the height we want the camera to be above the target
	public float height = 5.0f;

	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	public float lookDamping = 3.0f;
	
	public float followDamping = 100.0f;
	
	public Vector3 lookOffset = Vector3.zero;
	
	//the object the camera is allowed to look at
	Transform looker;
	Transform lookerTarget;
	
	//set up a transform for the camera to use to dampen camera movement on
	
	Transform myTransform;

	/// <summary>
	/// These hold the SmoothDamp velocities from one frame to the next.
	/// </summary>
	float rotationVel;
	Vector3 positionVel;
	
	void Awake() {
		myTransform = transform;
	}

	void Start () {
		//create an unseen object to manage where the camera should be focused
		GameObject g = new GameObject();
		g.name = "Camera Looker";
		looker = g.transform;
		looker.position = myTransform.position;
		looker.rotation = myTransform.rotation;
		
		//create an unseen object to serve as a "look target" for the camera
		g = new GameObject();
		g.name = "Camera Look Target";
		lookerTarget = g.transform;
		// With no target at Start, this helper stays at the origin until the first LateUpdate that
		// has a target.
		if(target != null)
		lookerTarget.position = target.position;

	}
	
	void LateUpdate () {

		// Early out if we don't have a target
		if (!target)
			return;

		if (!isActive)
			return;
		
		lookerTarget.position = target.position + lookOffset;

		// Calculate the current rotation angles
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = looker.eulerAngles.y;
		float currentHeight = looker.position.y;

		//SmoothDamp on the angles to play nice with physics
		currentRotationAngle = Mathf.SmoothDampAngle(currentRotationAngle, wantedRotationAngle, ref rotationVel, rotationDamping * Time.deltaTime);

		// The blend weight is near 1, so the height nearly catches up each frame. For example,
		// heightDamping 2 at 0.02 s gives a weight of 0.96.
		currentHeight = Mathf.SmoothStep(currentHeight, wantedHeight, 1 - heightDamping * Time.deltaTime);

		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		looker.position = target.position;
		looker.position -= currentRotation * Vector3.forward * distance;

		// Set the height of the camera
		Vector3 p = looker.position;
		p.y = currentHeight;
		looker.position = p;

		//make the camera look at our look target
		//this should always be focused upon the same lookerTarget, but with a different vector.
		looker.LookAt(lookerTarget);

		// followDamping times deltaTime is the smooth time. For example, 100 × 0.02 gives about 2
		// seconds to close the gap.
		Vector3 newPos = Vector3.SmoothDamp( myTransform.position, looker.position, ref positionVel, followDamping * Time.deltaTime);

		float a = Quaternion.Angle(myTransform.rotation, looker.rotation);
		// Angles of 10° or more get the full weight. For example, 5° gives w = 0.5, and with
		// lookDamping 3 at 0.02 s the slerp factor is 0.97, so small gaps close almost at once.
		float w = Mathf.Clamp01( a / 10);
	
		Quaternion newRot = Quaternion.Slerp(myTransform.rotation, looker.rotation, 1 - w * lookDamping * Time.deltaTime);

		// The position is applied the same way in both branches; only the route for the rotation
		// differs.
		if(AC.KickStarter.sysazaFPS != null) //hack to support SYSAZA FPS + path copera script
		{
			myTransform.position = newPos;
			AC.KickStarter.sysazaFPS.SetCameraRotationX(newRot);
			AC.KickStarter.sysazaFPS.SetCameraRotationY(newRot);
		}
		else
		{
			myTransform.position = newPos;
			myTransform.rotation = newRot;
		}


	}
}
