using System.Collections.Generic;
using UnityEngine;
using AC;

// Look driver of the first-person rig: TDCFPS calls _Update each frame (there is no own Update). Look input
// (the AC free aim, else the mouse axes) times sensitivity, averaged over a few frames, is added to rotationX
// (yaw about whatIsUp) and/or rotationY (pitch about whatIsRight, positive looking down as Euler x, so look-up
// input lowers it; TDCFPS sets it from Euler x) and clamped; the rotations are relative to originalRotation. A disabled component still reports its movement (GetLookMovementX) without applying it.
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 5f;
	public float sensitivityY = 5f;
	public float minimumX = -360f;
	public float maximumX = 360f;
	public float minimumY = -85f;
	public float maximumY = 85f;
	public float rotationX;
	public float rotationY;
	public int frameCounter = 3;
	public bool invertY;
	public bool hasLookChanged;
	public bool isEnabled = true;
	public bool useHorizon = true;
	public bool isOnBackLookEnabled;
	public Quaternion originalRotation = Quaternion.identity;
	public Vector3 whatIsUp = Vector3.up;
	public Vector3 whatIsRight = Vector3.right;
	public GameObject rollerGameObject;

	bool clampX;
	int invertPref = -1;
	float lookMovementX;
	readonly List<float> averageX = new List<float> ();
	readonly List<float> averageY = new List<float> ();

	void Awake ()
	{
		ReadInvert ();
	}

	// Follows the "Invert Y-Axis" option whenever its stored value changes.
	void ReadInvert ()
	{
		int pref = PlayerPrefs.GetInt (SYSAZA.Menu.Controls.invertKey, 0);
		if (pref != invertPref)
		{
			invertPref = pref;
			invertY = pref != 0;
		}
	}

	public void _Update ()
	{
		ReadInvert ();
		hasLookChanged = false;
		lookMovementX = 0f;
		if (!isEnabled)
			return;
		Vector2 look = (KickStarter.playerInput != null) ? KickStarter.playerInput.freeAim : new Vector2 (Input.GetAxis ("Mouse X"), Input.GetAxis ("Mouse Y"));
		hasLookChanged = look.x != 0f || look.y != 0f;
		float dx = Average (averageX, look.x * sensitivityX);
		float dy = Average (averageY, -look.y * sensitivityY * (invertY ? -1f : 1f));
		if (axes != RotationAxes.MouseY)
			lookMovementX = dx;
		if (!enabled)
			return;
		if (axes != RotationAxes.MouseY)
		{
			rotationX += dx;
			rotationX = clampX ? Mathf.Clamp (rotationX, minimumX, maximumX) : Mathf.DeltaAngle (0f, rotationX);
		}
		if (axes != RotationAxes.MouseX)
			rotationY = Mathf.Clamp (rotationY + dy, minimumY, maximumY);
	}

	float Average (List<float> list, float value)
	{
		list.Add (value);
		while (list.Count > Mathf.Max (1, frameCounter))
			list.RemoveAt (0);
		float sum = 0f;
		foreach (float v in list)
			sum += v;
		return sum / list.Count;
	}

	public Quaternion GetRotationX ()
	{
		return originalRotation * Quaternion.AngleAxis (rotationX, whatIsUp);
	}

	public Quaternion GetRotationY ()
	{
		return originalRotation * Quaternion.AngleAxis (rotationY, whatIsRight);
	}

	public float GetLookMovementX ()
	{
		return lookMovementX;
	}

	public void ResetRotation ()
	{
		originalRotation = transform.rotation;
		rotationX = 0f;
		rotationY = 0f;
		ResetAverage ();
	}

	public void ResetAverage ()
	{
		averageX.Clear ();
		averageY.Clear ();
	}

	// Limits the axis this component turns (yaw unless it is a pitch-only look).
	public void SetClamp (float min, float max)
	{
		if (axes != RotationAxes.MouseY)
		{
			minimumX = min;
			maximumX = max;
			clampX = true;
		}
		if (axes != RotationAxes.MouseX)
		{
			minimumY = min;
			maximumY = max;
		}
	}

	public void UnClamp ()
	{
		clampX = false;
		minimumX = -360f;
		maximumX = 360f;
	}
}
