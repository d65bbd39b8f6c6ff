using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Random = UnityEngine.Random;

public class GuideUnderwater : MonoBehaviour 
{
	public Transform arcade;
	public Transform cabinet;
	private SYSAZAMoveable move;
	private Vector3 camStart = Vector3.zero;
	public bool enableFollow = false;
	public bool followLocked = false;
	public Vector3 targetFollowPosition;
	public Vector3 currentFollowPosition;
	public Vector3 verticalOffset;
	public float tilt;	// -1 is max left, 1 is max right
	public bool isSwimmingUp;
	
	private Quaternion camRotate;
	private Transform playerParent;
	private Transform fpCamFollowTransform;
	
	public string arcadeTag = "Arcade";
	public string cabinetTag = "Cabinet";
	
	public float angleMin = -80f;					// Pitch max - normal up
	public float angleMax = 80f;					// Pitch min - normal down
	public float endAngleMin = -40f;				// Final pitch min
	public float endAngleMax = 60f;					// Final pitch max
	public float ukeAngleMin = -60f;				// Ukelele pitch min
	public float ukeAngleMax = 60f;					// Ukelele pitch max
	public float playerYOffset = -1f;

	private Vector3 camStartingOffset = Vector3.zero;
	public Vector3 cameraOffset = new Vector3(0f, 0f, -0.7f);	// Z is depth, X is angle left / right, y is up / down
	public float catchUpSpeed = 1f;					// How fast the camera will catch up to the target - higher is faster
	public float positionCatchUpSpeed = 3f;				// How fast the player will catch up to the target - higher is faster
	public Vector3 verticalOffsetMin = new Vector3(0f, -3f, 0f);	// Smallest (most negative) the vertical offset will get while making player dive to avoid coral
	public Vector3 verticalOffsetMax = new Vector3(0f, 3f, 0f);	// Largest (most positive) the vertical offset will get while the player is swimming up above water level
	public float enableFollowSeconds = 4f;	// How long the 'enable follow' lerping lasts
	public float maxXSpin = 0.5f;					// Maximum X delta (spin) in one update
	public float maxYSpin = 0.5f;					// Maximum Y delta (spin) in one update
	public bool canSwim = true;
	public float dampening = 0.9f;					// Dampening of free aim movement

	private string horiz = "CursorHorizontal";
	private string vert = "CursorVertical";

	public Vector2 freeAim = Vector2.zero;

	void Start(){
		playerParent = new GameObject().transform;
		camStartingOffset = AC.KickStarter.sysazaFPS.fpCam.transform.localPosition;
		camStart = Vector3.zero;
	}
	
	private void SetAngleLimits(){
		if (AC.KickStarter.sysazaFPS.fpCam){
			AC.KickStarter.sysazaFPS.fpCam.minY = angleMin;
			AC.KickStarter.sysazaFPS.fpCam.maxY = angleMax;
			Debug.Log("Set fpcam miny: " + AC.KickStarter.sysazaFPS.fpCam.minY + " max: " + AC.KickStarter.sysazaFPS.fpCam.maxY);
			AC.KickStarter.sysazaFPS.ClampY(angleMin, angleMax);
		}
	}
	
	public void EnableFollow(){
		if (!enabled){
			return;
		}
		arcade = GameObject.FindGameObjectWithTag(arcadeTag).transform;
		cabinet = GameObject.FindGameObjectWithTag(cabinetTag).transform;
		move = arcade.GetComponent<SYSAZAMoveable>();
		camStart = Vector3.zero;
		enableFollow = true;
		SetAngleLimits();
		t = 0;
		playerParent.transform.position = AC.KickStarter.player.transform.position;
		AC.KickStarter.player.transform.parent = playerParent;
		AC.KickStarter.sysazaFPS.fpCam.GetComponent<HeadBob>().enabled = true;
		AC.KickStarter.sysazaFPS.fpCam.minY = -85;	// Extended for this transform
		AC.KickStarter.sysazaFPS.fpCam.maxY = 85;	// Extended for this transform
		xRot = 0f;
		yRot = 0f;	// Clear free aim when we reenable
	}
	
	public void DisableFollow(){
		if (!enabled){
			return;
		}
		enableFollow = false;
		AC.KickStarter.sysazaFPS.fpCam.GetComponent<HeadBob>().enabled = true;
		AC.KickStarter.sysazaFPS.ClampY(endAngleMin, endAngleMax);
		AC.KickStarter.player.transform.localPosition = camStart;
		AC.KickStarter.player.transform.parent = null;

		Quaternion newRot = Quaternion.LookRotation(transform.forward);
		AC.KickStarter.sysazaFPS.SetCameraRotationX(newRot);
		AC.KickStarter.sysazaFPS.SetCameraRotationY(newRot);
	}
	
	public void DisableFollow2(){
		enableFollow = false;
		AC.KickStarter.sysazaFPS.ClampY(endAngleMin, endAngleMax);
		AC.KickStarter.player.transform.parent = null;
	}
	
	public void InspectCabinet(){																		// ----------- InspectCabinet() -----------
		fpCamFollowTransform = new GameObject().transform;
		followLocked = true;
		HOTween.To(AC.KickStarter.player.transform, 3f, new TweenParms().Prop("position", cabinet.position).Ease(EaseType.EaseInOutSine));
		fpCamFollowTransform.position = AC.KickStarter.player.transform.position;
		fpCamFollowTransform.rotation = AC.KickStarter.sysazaFPS.fpCam.transform.rotation;
		HOTween.To(fpCamFollowTransform, 3f, new TweenParms().Prop("rotation", cabinet.rotation).Ease(EaseType.EaseInOutSine).OnUpdate(InspectCabinetUpdate));
																// ----------- Update cam rotation while inspecting cabinet -----------
	}
	
	public void InspectCabinetUpdate(){
		AC.KickStarter.sysazaFPS.SetCameraRotationX(fpCamFollowTransform.rotation);
		AC.KickStarter.sysazaFPS.SetCameraRotationY(fpCamFollowTransform.rotation);
	}
																// ----------- ExitCabinet -----------
	public void ExitCabinet(){
		Quaternion newX = xOrigRotation * Quaternion.AngleAxis(xRot, Vector3.up);
		Quaternion newY = yOrigRotation * Quaternion.AngleAxis(yRot, Vector3.right);
		Quaternion tempRot = Quaternion.Euler(newY.eulerAngles.x, newX.eulerAngles.y, 0f);
		HOTween.To(AC.KickStarter.player.transform, 3f, new TweenParms().Prop("localPosition", camStart + tempRot * cameraOffset).Ease(EaseType.EaseInOutSine).OnComplete(OnExitCabinet));
	}
																		// ----------- OnExitCabinet() - called when HOTween completes -----------
	void OnExitCabinet(){
		followLocked = false;
	}

	public void UkeAngles(){
		Debug.Log("UkeAngles");
		AC.KickStarter.sysazaFPS.fpCam.minY = -85;	// Extended for this transform
		AC.KickStarter.sysazaFPS.fpCam.maxY = 85;	// Extended for this transform
		AC.KickStarter.sysazaFPS.ClampY(ukeAngleMin, ukeAngleMax);
	}
	
	public float t = 0;
	private float fromTilt;
	public float xRot = 0f;
	public float yRot = 0f;
	private Quaternion xOrigRotation;
	private Quaternion yOrigRotation;
	public float xDelta = 0f;
	public float yDelta = 0f;

	void LateUpdate(){
		if (enableFollow){
			if (AC.KickStarter.playerInput.freeAimLock){										// ----------- Lilypad Mode -----------
				if (!followLocked){
					if (t < 1f) {
						if (t == 0f){
							Quaternion newRot = Quaternion.LookRotation(arcade.forward);
							AC.KickStarter.sysazaFPS.SetCameraRotationX(newRot);
							AC.KickStarter.sysazaFPS.SetCameraRotationY(newRot);
							xRot = 0f;
							xOrigRotation = AC.KickStarter.sysazaFPS.fpCam.transform.rotation;
							yRot = 0f;
							yOrigRotation = AC.KickStarter.sysazaFPS.fpCam.transform.rotation;
						}

						// Edit rotate effects
				        Quaternion newX = xOrigRotation * Quaternion.AngleAxis(xRot, Vector3.up);
						Quaternion newY = yOrigRotation * Quaternion.AngleAxis(yRot, Vector3.right);
						camRotate = Quaternion.Euler(newY.eulerAngles.x, newX.eulerAngles.y, 0f);

						// Lerp to enable follow
						t += Time.deltaTime / enableFollowSeconds;
						targetFollowPosition = camStart + camRotate * cameraOffset;
						Vector3 tempVector = Vector3.Lerp(camStart, targetFollowPosition, t);
						AC.KickStarter.player.transform.localPosition = tempVector;
						
						currentFollowPosition = AC.KickStarter.player.transform.localPosition;
					} else {
						freeAim = new Vector2(AC.KickStarter.playerInput.InputGetAxis(horiz), AC.KickStarter.playerInput.InputGetAxis(vert));
						
						int invertY = 1;
						if (AC.KickStarter.sysazaFPS.mouseLookY.invertY){
							invertY = -1;
						}
						if (freeAim.magnitude > 0.2f){
							xDelta += freeAim.x * AC.KickStarter.sysazaFPS.mouseLookX.sensitivityX * Time.deltaTime;
							yDelta += (- freeAim.y) * AC.KickStarter.sysazaFPS.mouseLookX.sensitivityY * invertY * Time.deltaTime;
							
							if (xDelta > 0f) {
								xDelta = Mathf.Min (xDelta, maxXSpin);
							}	else {
								xDelta = Mathf.Max (xDelta, - maxXSpin);
							}
							if (yDelta > 0f) {
								yDelta = Mathf.Min (yDelta, maxYSpin);
							}	else {
								yDelta = Mathf.Max (yDelta, - maxYSpin);
							}
						} else {	// Check for dampening if no impetus
							yDelta -= yDelta * dampening * Time.deltaTime;
							xDelta -= xDelta * dampening * Time.deltaTime;
							if (Mathf.Abs(yDelta) < 0.001f){
								yDelta = 0f;
							}
							if (Mathf.Abs(xDelta) < 0.001f){
								xDelta = 0f;
							}
						}
						
						xRot += xDelta;
						if (xRot > 360f){
							xRot = xRot % 360f;
						}
						yRot += yDelta;
						if (isSwimmingUp && !canSwim){
							yRot += -1f * invertY * Time.deltaTime;	// Up is negative
						}
						yRot = Mathf.Clamp(yRot, AC.KickStarter.sysazaFPS.mouseLookY.minimumY, AC.KickStarter.sysazaFPS.mouseLookY.maximumY);
						
				        Quaternion newX = xOrigRotation * Quaternion.AngleAxis(xRot, Vector3.up);
						Quaternion newY = yOrigRotation * Quaternion.AngleAxis(yRot, Vector3.right);
						
						camRotate = Quaternion.Euler(newY.eulerAngles.x, newX.eulerAngles.y, 0f);
						
						AC.KickStarter.player.transform.localPosition = camStart + camRotate * cameraOffset;

						Quaternion camRotate2 = Quaternion.LookRotation(arcade.position - AC.KickStarter.player.transform.position);
						AC.KickStarter.sysazaFPS.SetCameraRotationX(camRotate2);
						AC.KickStarter.sysazaFPS.SetCameraRotationY(camRotate2);
					}
				}
			}
		}
	}
}
