/*
 * Moves this player object to trail a target. A helper "Camera Look Target" object is placed
 * distance units behind the target's yaw and height units above it, with yaw and height eased in
 * by the damping values. This transform then lerps to the helper, the player's look direction
 * eases toward the helper's forward, and the child Camera's pitch is set to face the target. Awake
 * needs a child named "Camera" carrying FirstPersonCamera and an AC.Player on this object.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/AC Player Smooth Follow")]
public class ACPlayerSmoothFollow : MonoBehaviour {
	
	private Transform myTransform;
	public Transform target;
	private Transform looker;
	private Transform camera;
	private FirstPersonCamera firstPersonCamera;
	private AC.Player player;
	
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	public float lookDamping = 3.0f;
	public float followDamping = 100f;

	void Awake(){
		this.camera = transform.FindChild("Camera");
		this.firstPersonCamera = camera.GetComponent<FirstPersonCamera>();
		this.player = GetComponent<AC.Player>();
		this.myTransform = transform;
	}
	
	void Start() {
		// The helper is a separate root object, not a child, which is why OnDestroy destroys it
		// explicitly.
		GameObject look = new GameObject();
		look.name = "Camera Look Target";
		this.looker = look.transform;
		looker.position = myTransform.position;
		looker.rotation = myTransform.rotation;
	}

	void OnDestroy(){
		if(looker){
			Destroy(looker.gameObject);
		}
	}
	
	void LateUpdate () {
		// Early out if we don't have a target
		if (!target)
			return;

		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = looker.eulerAngles.y;
		float currentHeight = looker.position.y;

		// Damping times deltaTime is the lerp fraction: with rotationDamping 3 at 60 fps the yaw
		// closes 5% of the remaining gap each frame.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		
		looker.position = target.position;
		// This backs the helper off along the eased yaw: with yaw 0 and distance 10 it sits 10
		// units along -Z from the target.
		looker.position -= currentRotation * Vector3.forward * distance;
		
		Vector3 newPosition = looker.position;
		newPosition.y = currentHeight;
		looker.position = newPosition;
		looker.LookAt(target);
		// With followDamping 100 the fraction exceeds 1 at normal frame rates, and Vector3.Lerp
		// clamps it, so the object lands on the helper each frame.
		myTransform.position = Vector3.Lerp(myTransform.position, looker.position, followDamping * Time.deltaTime);
		player.SetLookDirection(Vector3.Lerp(myTransform.forward, looker.forward, lookDamping * Time.deltaTime), true);

		// Only the x Euler angle (pitch) of the direction from this object to the target is passed
		// on.
		firstPersonCamera.SetRotationY(Quaternion.LookRotation(target.position - myTransform.position).eulerAngles.x);
	}
}
