// The camera events: one, the switch from the cabinet view to the full-screen platformer.
public enum CameraEventType
{
	SwitchToPlatformer
}

// The name ArcadeCameraManager reads the same event under.
public static class CameraEvents
{
	public const CameraEventType SwapCameraRequested = CameraEventType.SwitchToPlatformer;
}
