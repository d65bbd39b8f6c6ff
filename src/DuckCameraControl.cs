/*
 * Switches the player between normal first-person view and duck-guiding control. TurnOn saves the
 * camera's local offset and height, zeroes them and disables head bob. It also enables GuideDuck,
 * stops roll and vertical movement, and narrows pitch to GuideDuck's limits. TurnOff reverses
 * these steps, looking references up again if TurnOn never stored them, and restores pitch to ±89
 * degrees. If TurnOff runs without an earlier TurnOn, the camera offset goes to Vector3.zero.
 */
using UnityEngine;
using AC;

public class DuckCameraControl : MonoBehaviour {
	private Player player;
	private Transform fpCamTransform;
	
	private FirstPersonCamera fpCam;
	
	private Vector3 startOffset;
	/// <summary>
	/// Nullable so TurnOff restores the height only when TurnOn actually saved one.
	/// </summary>
	private float? startHeight;
	
	private GuideDuck guideDuck;
	
	public void TurnOn() {
		Debug.Log("DuckCameraControl TurnOn()");
		// A disabled component returns before changing anything.
		if(!enabled) {
			return;
		}
		
		fpCamTransform = GameObject.FindGameObjectWithTag("FirstPersonCamera").transform;
		fpCam = fpCamTransform.GetComponent<FirstPersonCamera>();

		startOffset = fpCamTransform.localPosition;
		fpCamTransform.localPosition = Vector3.zero;
		startHeight = fpCam.height;
		fpCam.height = 0f;
		
		HeadBob headBob = fpCam.GetComponent<HeadBob>();
		if(headBob != null)
			headBob.enabled = false; // turn off headbob script
		
		player = KickStarter.player;
		
		guideDuck = player.GetComponent<GuideDuck>();
		guideDuck.enabled = true;
		
		SYSAZAMoveable sysazaMv = player.GetComponent<SYSAZAMoveable>();
		sysazaMv.allowRoll = false;
		sysazaMv.freezeY = true;
		
		fpCam.minY = guideDuck.targetCamMinY;
		fpCam.maxY = guideDuck.targetCamMaxY;
	}
	
	public void TurnOff() {
		Debug.Log("DuckCameraControl TurnOff()");
		if(player == null) {
			player = KickStarter.player;
		}
		
		player.GetComponent<GuideDuck>().enabled = false;
		// This is always set to true, whatever the value was before TurnOn.
		player.lookAtTargetOnMove = true;
		
		if(fpCamTransform == null) {
			fpCamTransform = GameObject.FindGameObjectWithTag("FirstPersonCamera").transform;
		}
		
		fpCamTransform.localPosition = startOffset;
		
		if(fpCam == null) {
			fpCam = fpCamTransform.GetComponent<FirstPersonCamera>();
		}
		if(startHeight.HasValue) {
			fpCam.height = startHeight.Value;
		}
		
		HeadBob headBob = fpCam.GetComponent<HeadBob>();
		if(headBob != null)
			headBob.enabled = true; // turn on headbob script
		
		SYSAZAMoveable sysazaMv = player.GetComponent<SYSAZAMoveable>();
		sysazaMv.allowRoll = true;
		sysazaMv.freezeY = false;

		fpCam.minY = -89f;
		fpCam.maxY = 89f;
	}
}
