using UnityEngine;

// A platform that moves itself back and forth between its start and start + travel; the hero rides it.
public class MovingPlatformController : MonoBehaviour
{
	public Vector3 travel;
	public float period = 4f;

	Vector3 _start;
	float _time;

	void Awake()
	{
		_start = transform.position;
	}

	void Update()
	{
		if (period <= 0f)
			return;
		_time += Time.deltaTime;
		transform.position = _start + travel * Mathf.PingPong(_time * 2f / period, 1f);
	}
}
