/*
 * Counts down a lifetime each frame from enabling, then recycles the object, so pooled instances
 * restart their timer whenever they are re-enabled.
 */
using UnityEngine;

public class Vfx : MonoBehaviour {

	public float timeToLive;
	private float _timeToLive;

	void OnEnable () {
		OnProjectileEnable();
	}

	protected virtual void OnProjectileEnable () {
		_timeToLive = timeToLive;
	}

	void Update () {
		OnUpdate();
	}

	protected virtual void OnUpdate () {
		if((_timeToLive -= Time.deltaTime) <= 0) {
			DestroyVfx();
		}
	}

	protected virtual void DestroyVfx() {
		gameObject.Recycle();
	}
}
