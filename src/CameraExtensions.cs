/*
 * Gives the world corners of a camera's view at its near plane, and an orthographic camera's view
 * box.
 */
using UnityEngine;

// World bounds of what a camera sees.
public static class CameraExtensions
{
	public static Vector2 GetMinBounds(this Camera camera)
	{
		// The Vector2 conversion drops the world z of the corner.
		return camera.ViewportToWorldPoint(new Vector3(0f, 0f, camera.nearClipPlane));
	}

	public static Vector2 GetMaxBounds(this Camera camera)
	{
		return camera.ViewportToWorldPoint(new Vector3(1f, 1f, camera.nearClipPlane));
	}

	public static Bounds OrthographicBounds(this Camera camera)
	{
		float height = camera.orthographicSize * 2f;
		// Uses orthographicSize, so the box fits orthographic cameras only; its depth is 0.
		return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0f));
	}
}
