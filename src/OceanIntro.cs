using UnityEngine;
using System.Collections;

public class OceanIntro : MonoBehaviour {

	/// <summary>
	/// The end size of the Ocean Prefab.
	/// When used with the Rebus intro, this value should be equal to 10,
	/// with a continuous lerpTime including the wait time.
	/// </summary>
	public float oceanScale = 5.0f;

	/// <summary>
	/// The time it takes for the ocean to reach full scale.
	/// Set this value to 0 to disable scaling.
	/// </summary>
	public float lerpTime = 10.0f;

	public float speedDampeningFactor = 0.5f;

	public float waitBeforeScale = 5.0f;

	void Awake() {
		StartCoroutine(ScaleOverTime());
		MatchCameraPos mcp = Camera.main.GetComponent<MatchCameraPos>();
		if(mcp) {
			mcp.enabled = true;
		}
	}

	IEnumerator ScaleOverTime() {
		if(lerpTime != 0) {
			float t = 0;
			Vector3 start = transform.localScale;
			Vector3 end = Vector3.one * oceanScale;

			Vector4 startFreq = gameObject.GetComponent<Renderer>().material.GetVector("_freq");
			Vector4 endFreq = startFreq * speedDampeningFactor;
			yield return new WaitForSeconds(waitBeforeScale);

			while(t <= lerpTime) {
				t += Time.deltaTime;
				transform.localScale = Vector3.Lerp(start, end, t/lerpTime);
				Vector4 _endFreq = Vector4.Lerp(startFreq, endFreq, Mathf.Pow(t / lerpTime, 1.5f));
				gameObject.GetComponent<Renderer>().material.SetVector("_freq", _endFreq);
				yield return 0;
			}
		}
		else {
			yield return 0;
		}
	}
}
