/*
 * Plays the parent object's rolling sound while enabled, using the per-step displacement measured
 * in FixedUpdate. Update starts or pauses the sound around 0.01, and sets pitch and volume from
 * speed over maxSpeed.
 */
using UnityEngine;

public class WagonSound : MonoBehaviour
{
	private Transform wagon;
	private AudioSource source;
	public float speed;
	public float maxSpeed = 0.01f;

	public float minPitch = 0.6f;
	public float maxPitch = 1.3f;
	private Vector3 lastPosition;
	private ManagedSound wagonSound;
	private bool wagonSoundOn;

	void Start()
	{
		wagon = transform.parent.gameObject.transform;
		wagonSound = GetComponent<ManagedSound>();
		lastPosition = wagon.position;
	}

	void FixedUpdate()
	{
		if (wagonSoundOn)
		{
			// Speed is measured only while enabled, so the first step compares against the last
			// position recorded while it was on.
			speed = (wagon.position - lastPosition).magnitude;
			lastPosition = wagon.position;
		}
	}

	public void ToggleWagonSound(int state)
	{
		// Any value other than 1 turns the sound off.
		if (state == 1)
		{
			wagonSoundOn = true;
		}
		else 
		{
			wagonSoundOn = false;
		}
	}

	void Update()
	{
		if(wagonSound != null && wagonSoundOn)
		{
			if(speed > 0.01f && !wagonSound.source.isPlaying)
			{
				wagonSound.Play();
			}
			else if(speed <= 0.01f && wagonSound.source.isPlaying)
			{
				wagonSound.Pause();
			}

			// With maxSpeed 0.01 and speed 0.005, the ratio 0.5 gives pitch 0.95 and volume
			// 0.5^0.7, about 0.62. maxSpeed rises to the fastest speed seen.
			wagonSound.source.pitch = Mathf.Clamp(minPitch + (maxPitch-minPitch) * (speed / maxSpeed), minPitch, maxPitch);
			wagonSound.externalVolumeFactor = Mathf.Pow(Mathf.Clamp(speed / maxSpeed, 0f + Mathf.Epsilon,1f),0.7f);
			if(speed > maxSpeed)maxSpeed = speed;
		}
		else if(wagonSound != null && !wagonSoundOn && wagonSound.source.isPlaying)
		{
			wagonSound.Pause();
		}
	}
}
