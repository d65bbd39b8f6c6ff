/*
 * Each frame, this sets the scene fog colour, the fog density and the camera background from
 * preset arrays sampled at timeOfDay. It picks the underwater or the above-water set by comparing
 * the camera's height with the water's. SetTimeOfDay starts a blend from the current value that
 * takes blendSeconds, while SetTimeOfDayImmediately jumps and applies at once. isBelow is
 * rewritten by every Apply.
 */
using UnityEngine;

// On the main camera: fog and background for above or below the water line, blended across time-of-day presets
// (t 0..1 from the first preset to the last); swimLerp pulls the underwater look toward the surfaced one.
public class AboveBelowWaterFog : MonoBehaviour
{
	public Transform water;
	public float waterHeight = 0f;
	public Color[] aboveColors = { new Color(0.62f, 0.78f, 0.9f), new Color(0.95f, 0.6f, 0.4f), new Color(0.1f, 0.12f, 0.25f) };
	public float[] aboveDensities = { 0.004f, 0.008f, 0.015f };
	public Color[] belowColors = { new Color(0.05f, 0.35f, 0.45f), new Color(0.1f, 0.2f, 0.3f), new Color(0.02f, 0.04f, 0.1f) };
	public float[] belowDensities = { 0.06f, 0.08f, 0.1f };
	public float blendSeconds = 5f;
	public float timeOfDay;
	public float swimLerp;
	public bool isBelow;
	float fromTime, toTime, blend = 1f;
	Camera cam;

	void Awake()
	{
		cam = GetComponent<Camera>();
		// Starts the target at the inspector value, so no blend runs until SetTimeOfDay is called.
		toTime = timeOfDay;
	}

	public void SetTimeOfDay(float t)
	{
		fromTime = timeOfDay;
		toTime = t;
		blend = 0f;
	}

	public void SetTimeOfDayImmediately(float t)
	{
		timeOfDay = fromTime = toTime = t;
		blend = 1f;
		Apply();
	}

	void Update()
	{
		if (blend < 1f)
		{
			// Advances by deltaTime / blendSeconds each frame; with 5 s at 60 fps the blend takes
			// about 300 frames.
			blend = Mathf.Min(1f, blend + Time.deltaTime / blendSeconds);
			timeOfDay = Mathf.Lerp(fromTime, toTime, blend);
		}
		Apply();
	}

	static float Pick(int n, float t, out int i)
	{
		// With three presets, t = 0.75 gives f = 1.5, i = 1 and a fraction of 0.5, halfway between
		// the second and third entries. With t = 1, f = 2 but i is capped at 1, so the fraction is
		// 1 and the result is the last entry.
		float f = Mathf.Clamp01(t) * (n - 1);
		i = Mathf.Min(Mathf.FloorToInt(f), Mathf.Max(n - 2, 0));
		// With fewer than two presets the fraction is 0, and At returns the first entry.
		return n < 2 ? 0f : f - i;
	}

	static Color At(Color[] c, float t)
	{
		int i; float f = Pick(c.Length, t, out i);
		return c.Length < 2 ? c[0] : Color.Lerp(c[i], c[i + 1], f);
	}

	static float At(float[] c, float t)
	{
		int i; float f = Pick(c.Length, t, out i);
		return c.Length < 2 ? c[0] : Mathf.Lerp(c[i], c[i + 1], f);
	}

	void Apply()
	{
		isBelow = transform.position.y < (water != null ? water.position.y : waterHeight);
		// Above water k is 1, giving the pure above look; below water, swimLerp 0 gives the full
		// underwater look and 1 the surfaced one.
		float k = isBelow ? Mathf.Clamp01(swimLerp) : 1f;
		RenderSettings.fogColor = Color.Lerp(At(belowColors, timeOfDay), At(aboveColors, timeOfDay), k);
		RenderSettings.fogDensity = Mathf.Lerp(At(belowDensities, timeOfDay), At(aboveDensities, timeOfDay), k);
		if (cam != null)
			cam.backgroundColor = RenderSettings.fogColor;
	}
}
