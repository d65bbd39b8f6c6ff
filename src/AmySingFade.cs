/*
 * Crossfades two ManagedSound children by their external volume factor, the first child rising
 * from 0 to 1 while the second falls from 1 to 0. A FastBloom effect can also be eased from
 * intensity 2.5 and threshold 0 back to the values captured in Awake.
 */
using UnityEngine;
using System.Collections;

public class AmySingFade : MonoBehaviour {
	
	ManagedSound amyClose;
	ManagedSound amyDistant;
	public FastBloom bloom;
	private float _bloomIntensity;
	private float _bloomThreshold;

	public float crossfadeTime = 8.0f;
	public bool fadeBloom = true;
	public float bloomFadeTime = 10.0f;

	void Awake()
	{
		amyClose = this.transform.GetChild (0).GetComponent<ManagedSound> ();
		amyDistant = this.transform.GetChild (1).GetComponent<ManagedSound> ();

		if (bloom)
		{
			_bloomIntensity = bloom.intensity;
			_bloomThreshold = bloom.threshhold;
		}
	}

	public void Crossfade(int fadeTime)
	{
		// Started by name with the seconds converted to float, so the running crossfade can be
		// stopped by the same name.
		StartCoroutine ("DoCrossfade", (float)fadeTime);
	}

	void Start()
	{
		if (fadeBloom && bloom)
			StartCoroutine (BloomFade ());
	}

	IEnumerator BloomFade()
	{
		float t = 0.0f;
		while (t <= bloomFadeTime) 
		{
			t += Time.deltaTime;
			// The bloom values overshoot slightly on the last step, because t can pass
			// bloomFadeTime before the final Lerp clamps at 1.
			bloom.intensity = Mathf.Lerp (2.5f, _bloomIntensity, t / bloomFadeTime);
			bloom.threshhold = Mathf.Lerp (0.0f, _bloomThreshold, t / bloomFadeTime);
			yield return 0;
		}
	}

	IEnumerator DoCrossfade(float time)
	{
		float t = 0.0f;
		while (t < time) {
			amyClose.externalVolumeFactor = Mathf.Lerp (0.0f, 1.0f, t / time);
			amyDistant.externalVolumeFactor = Mathf.Lerp (1.0f, 0.0f, t / time);
			t += Time.deltaTime;
			yield return 0;
		}
		amyClose.externalVolumeFactor = 1.0f;
		amyDistant.externalVolumeFactor = 0.0f;
	}
	
	public void FadeOut ()
	{
		amyClose.FadeAndPause (1.5f);
	}
	
	public void FadeIn ()
	{
		amyClose.PlayAndFade (1.5f);
	}
}
