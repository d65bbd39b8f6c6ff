/*
 * LateUpdate runs in a fixed order: advance the offset tween and the zoom tween, move the base
 * position toward target + offset, hold it against backing up, push the target inside the walls,
 * then add shake on top. Shake is never stored in the base position, so it can't drift the camera.
 * Offset and Zoom with time ≤ 0 jump at once.
 */
using UnityEngine;

// A 2D follow camera: keeps its target at offsetPosition from it, with shake, zoom, an optional
// no-going-back rule and edge walls that keep the target inside the view.
public class CameraController2D : MonoBehaviour
{
	public Transform target;
	public Vector3 offsetPosition = new Vector3(0f, 0f, -10f);
	public bool limitBackwardsMovement;
	public bool wallsEnabled = true;
	public float followSpeed = 0f;

	Camera _camera;
	/// <summary>
	/// The position before shake; viewBounds is centred on it.
	/// </summary>
	Vector3 _basePosition;
	Vector3 _offsetFrom, _offsetTo;
	float _offsetTime, _offsetDuration;
	float _zoomFrom, _zoomTo, _zoomTime, _zoomDuration;
	float _shakeAmount, _shakeSpeed, _shakeTime, _shakeDuration;

	public Bounds viewBounds
	{
		get
		{
			Camera c = cam;
			float h = c.orthographicSize * 2f;
			// The huge depth lets z never decide containment.
			return new Bounds(_basePosition, new Vector3(h * c.aspect, h, 100000f));
		}
	}

	Camera cam { get { if (_camera == null) _camera = GetComponent<Camera>(); return _camera; } }

	void Awake()
	{
		_basePosition = transform.position;
	}

	public void SetTarget(GameObject go)
	{
		target = go != null ? go.transform : null;
	}

	public void DisableWalls()
	{
		wallsEnabled = false;
	}

	public void Offset(Vector3 offset, float time)
	{
		_offsetFrom = offsetPosition;
		_offsetTo = offset;
		_offsetDuration = time;
		_offsetTime = 0f;
		// With time ≤ 0 the tween is skipped, because 0 < 0 is false.
		if (time <= 0f)
			offsetPosition = offset;
	}

	public void Zoom(float size, float time)
	{
		_zoomFrom = cam.orthographicSize;
		_zoomTo = size;
		_zoomDuration = time;
		_zoomTime = 0f;
		if (time <= 0f)
			cam.orthographicSize = size;
	}

	public void Shake(float amount, float time)
	{
		// Shakes at speed 30 by default.
		Shake(amount, 30f, time);
	}

	public void Shake(float amount, float speed, float time)
	{
		_shakeAmount = amount;
		_shakeSpeed = speed;
		_shakeDuration = time;
		_shakeTime = 0f;
	}

	/// <summary>
	/// Also false before any shake, since both values start at 0.
	/// </summary>
	public bool isShaking { get { return _shakeTime < _shakeDuration; } }

	void LateUpdate()
	{
		float dt = Time.deltaTime;
		if (_offsetTime < _offsetDuration)
		{
			_offsetTime += dt;
			offsetPosition = Vector3.Lerp(_offsetFrom, _offsetTo, Mathf.Clamp01(_offsetTime / _offsetDuration));
		}
		if (_zoomTime < _zoomDuration)
		{
			_zoomTime += dt;
			cam.orthographicSize = Mathf.Lerp(_zoomFrom, _zoomTo, Mathf.Clamp01(_zoomTime / _zoomDuration));
		}
		if (target != null)
		{
			Vector3 wanted = target.position + offsetPosition;
			// A followSpeed of 0 snaps to the target; 5 at 60 fps closes about 0.083 of the gap
			// each frame.
			Vector3 next = followSpeed > 0f ? Vector3.Lerp(_basePosition, wanted, Mathf.Clamp01(followSpeed * dt)) : wanted;
			// With base x at 10 and wanted x at 8, the camera stays at 10.
			if (limitBackwardsMovement && next.x < _basePosition.x)
				next.x = _basePosition.x;
			_basePosition = next;
			if (wallsEnabled)
				KeepInView(target);
		}
		Vector3 shake = Vector3.zero;
		if (_shakeTime < _shakeDuration)
		{
			_shakeTime += dt;
			float fade = 1f - Mathf.Clamp01(_shakeTime / _shakeDuration);
			float t = _shakeTime * _shakeSpeed;
			// The two waves run at different rates, and the amplitude fades linearly; amount 0.5
			// halfway through gives 0.25.
			shake = new Vector3(Mathf.Sin(t * 7.1f), Mathf.Cos(t * 5.3f), 0f) * _shakeAmount * fade;
		}
		transform.position = _basePosition + shake;
	}

	// The edge walls: the target can't leave the view sideways.
	void KeepInView(Transform t)
	{
		Bounds b = viewBounds;
		Vector3 p = t.position;
		// Only x is clamped, and it is the target that moves, not the camera.
		float x = Mathf.Clamp(p.x, b.min.x, b.max.x);
		if (x != p.x)
			t.position = new Vector3(x, p.y, p.z);
	}
}
