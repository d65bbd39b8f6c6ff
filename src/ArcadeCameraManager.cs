/*
 * Switches the screen from the cabinet camera to the platform camera when a swap is requested
 * through the shared event hub. Init marks the cabinet camera as active and keeps the platform
 * camera's render texture. The swap silences the cabinet camera, hides the cabinet objects and
 * sends the platform camera to the screen. The listener is removed on destroy.
 */
using UnityEngine;

public class ArcadeCameraManager : Singleton<ArcadeCameraManager>
{
    public GameObject[] cabinetObjects;
    public Camera cabinetCamera;
    public Camera platformCamera;

    private Camera _activeCamera;

    // to save things up
    private RenderTexture _platformCameraTexture;

    protected override void Init()
    {
        _activeCamera = cabinetCamera;
        _platformCameraTexture = platformCamera.targetTexture;

        Events.instance.AddListener<CameraEvent>(OnCameraEvent);
    }

    private void OnCameraEvent(CameraEvent e)
    {
        // Checking the active camera makes every swap request after the first do nothing.
        if (e.eventType == CameraEvents.SwapCameraRequested && _activeCamera == cabinetCamera)
        {
            SwitchCamerasToPlatformer();
        }
    }

    private void SwitchCamerasToPlatformer()
    {
        // An empty culling mask, no clearing and a low depth stop the cabinet camera from drawing
        // over the platform view.
        cabinetCamera.cullingMask = 0;

        cabinetCamera.clearFlags = CameraClearFlags.Nothing;
        cabinetCamera.depth = -10;

        HideCabinetObjects();

        platformCamera.enabled = true;
        // this will render the platformer camera to the screen
        platformCamera.targetTexture = null;

        // we move up the platfomer camera to its place
        var cc = platformCamera.GetComponent<CameraController2D>();
        var op = cc.offsetPosition;
        cc.Offset(new Vector3(op.x, 400, op.y), 0.1f);

        _activeCamera = platformCamera;
    }

    void HideCabinetObjects()
    {
        for (int i = 0; i < cabinetObjects.Length; i++)
        {
            cabinetObjects[i].gameObject.SetActive(false);
        }
    }

    private void SwitchCamerasToCabinet()
    {
        cabinetCamera.enabled = true;
        platformCamera.enabled = false;

        platformCamera.targetTexture = _platformCameraTexture;

        _activeCamera = cabinetCamera;
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<CameraEvent>(OnCameraEvent);
    }
}
