/*
 * InitLerp collects the anchors and fills a cumulative length table by sampling the curve.
 * ArcToParam turns a share of that length into a curve parameter, and LerpPosition and
 * LerpRotation evaluate the curve at it. The table is cached: the first ArcToParam builds it if it
 * is empty, but moving or changing the points afterwards needs another InitLerp call.
 * GetEasingFunc is static and separate from the path.
 */
using System.Collections.Generic;
using UnityEngine;

// A smooth path through its control points (the listed points, else the child transforms, in order): cubic
// Bezier segments whose handles follow the neighbouring points, walked by arc length so t 0..1 moves evenly.
// Backward walks it from the end. Rotation looks along the path. Easing functions follow Penner's (t, b, c, d).
public class BezierPath : MonoBehaviour
{
	public enum Direction { Forward, Backward }
	public enum EaseType { Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic, EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInExpo, EaseOutExpo, EaseInOutExpo, AnimationCurve }
	public delegate float EaseFunc (float t, float b, float c, float d, float a, float p);

	public List<Transform> points = new List<Transform> ();
	public int samplesPerSegment = 20;
	public float currentLerp;

	List<Vector3> anchors = new List<Vector3> ();
	List<float> lengths = new List<float> ();

	public static EaseFunc GetEasingFunc (EaseType type)
	{
		switch (type)
		{
			case EaseType.EaseInSine: return (t, b, c, d, a, p) => -c * Mathf.Cos (t / d * Mathf.PI * 0.5f) + c + b;
			case EaseType.EaseOutSine: return (t, b, c, d, a, p) => c * Mathf.Sin (t / d * Mathf.PI * 0.5f) + b;
			case EaseType.EaseInOutSine: return (t, b, c, d, a, p) => -c * 0.5f * (Mathf.Cos (Mathf.PI * t / d) - 1f) + b;
			case EaseType.EaseInExpo: return (t, b, c, d, a, p) => t <= 0f ? b : c * Mathf.Pow (2f, 10f * (t / d - 1f)) + b;
			case EaseType.EaseOutExpo: return (t, b, c, d, a, p) => t >= d ? b + c : c * (1f - Mathf.Pow (2f, -10f * t / d)) + b;
			case EaseType.EaseInOutExpo: return (t, b, c, d, a, p) => t <= 0f ? b : t >= d ? b + c : (t / d < 0.5f ? c * 0.5f * Mathf.Pow (2f, 20f * t / d - 10f) : c * (1f - 0.5f * Mathf.Pow (2f, -20f * t / d + 10f))) + b;
			// Linear and AnimationCurve share plain linear easing here.
			case EaseType.Linear: case EaseType.AnimationCurve: return (t, b, c, d, a, p) => c * t / d + b;
		}
		// The power families follow in groups of three (in, out, in-out). EaseOutCubic gives i =
		// 4, so power = 2 + 4/3 = 3 by integer division, and kind = 1 (out). EaseInOutQuint gives
		// i = 11, power 5 and kind 2.
		int i = (int)type - (int)EaseType.EaseInQuad;
		float power = 2 + i / 3;
		int kind = i % 3;
		return (t, b, c, d, a, p) =>
		{
			float x = t / d;
			if (kind == 0) return c * Mathf.Pow (x, power) + b;
			if (kind == 1) return c * (1f - Mathf.Pow (1f - x, power)) + b;
			return c * (x < 0.5f ? 0.5f * Mathf.Pow (2f * x, power) : 1f - 0.5f * Mathf.Pow (2f - 2f * x, power)) + b;
		};
	}

	// Reads the control points and measures the path.
	public void InitLerp ()
	{
		anchors.Clear ();
		// Listed points take priority, and null entries are skipped; only with no list are the
		// children used.
		if (points != null && points.Count > 0)
		{
			foreach (Transform t in points)
				if (t != null) anchors.Add (t.position);
		}
		else
		{
			foreach (Transform t in transform)
				anchors.Add (t.position);
		}
		// With nothing to read, the path collapses to one point, its own position.
		if (anchors.Count == 0)
			anchors.Add (transform.position);
		lengths.Clear ();
		lengths.Add (0f);
		// Four anchors with 20 samples per segment give 60 samples, so lengths holds 61 running
		// totals starting at 0.
		int n = Mathf.Max (1, (anchors.Count - 1) * samplesPerSegment);
		Vector3 prev = Evaluate (0f);
		for (int i = 1; i <= n; i++)
		{
			Vector3 q = Evaluate ((float)i / n);
			lengths.Add (lengths[i - 1] + Vector3.Distance (prev, q));
			prev = q;
		}
	}

	// Point at parameter u (0..1 spread evenly over the segments).
	Vector3 Evaluate (float u)
	{
		int segs = anchors.Count - 1;
		if (segs <= 0)
			return anchors[0];
		float f = Mathf.Clamp01 (u) * segs;
		// Capped so that u = 1 lands at the end of the last segment, with t = 1, not past it.
		int s = Mathf.Min ((int)f, segs - 1);
		float t = f - s;
		Vector3 p0 = anchors[s], p3 = anchors[s + 1];
		// The handles use the Catmull-Rom tangent, (next − previous) / 6. At the path's ends the
		// missing neighbour is clamped to the end point itself.
		Vector3 p1 = p0 + (p3 - anchors[Mathf.Max (0, s - 1)]) / 6f;
		Vector3 p2 = p3 - (anchors[Mathf.Min (segs, s + 2)] - p0) / 6f;
		float m = 1f - t;
		return m * m * m * p0 + 3f * m * m * t * p1 + 3f * m * t * t * p2 + t * t * t * p3;
	}

	// Maps a share of the path's length to the segment parameter.
	float ArcToParam (float t, Direction dir)
	{
		if (lengths.Count == 0)
			InitLerp ();
		// Backward only mirrors the share, so 0.2 backward maps like 0.8 forward.
		t = Mathf.Clamp01 (dir == Direction.Backward ? 1f - t : t);
		float total = lengths[lengths.Count - 1];
		// A zero-length path maps the share straight to the parameter.
		if (total <= 0f)
			return t;
		float want = t * total;
		int i = 1;
		// A linear search finds the first sample whose running length reaches the wanted length.
		while (i < lengths.Count - 1 && lengths[i] < want)
			i++;
		float seg = lengths[i] - lengths[i - 1];
		float k = seg > 0f ? (want - lengths[i - 1]) / seg : 0f;
		// With 60 samples, a length halfway between samples 30 and 31 gives 30.5 / 60 ≈ 0.508.
		return (i - 1 + Mathf.Clamp01 (k)) / (lengths.Count - 1);
	}

	public Vector3 LerpPosition (float t, Direction dir = Direction.Forward)
	{
		return Evaluate (ArcToParam (t, dir));
	}

	public float LerpPosition (Transform target, float t, Direction dir)
	{
		target.position = LerpPosition (t, dir);
		// Returns the share unchanged, not the clamped parameter.
		return t;
	}

	public Quaternion LerpRotation (float t, Direction dir)
	{
		// e is half a sample step. The direction is a central difference, and Evaluate's clamping
		// makes it one-sided at the ends.
		float u = ArcToParam (t, dir), e = 0.5f / Mathf.Max (1, lengths.Count - 1);
		Vector3 ahead = Evaluate (u + e) - Evaluate (u - e);
		if (dir == Direction.Backward)
			ahead = -ahead;
		// Falls back to the path object's own rotation when the two samples coincide.
		return ahead.sqrMagnitude > 1e-10f ? Quaternion.LookRotation (ahead.normalized, Vector3.up) : transform.rotation;
	}

	public void LerpRotation (Transform target, float t, Direction dir)
	{
		target.rotation = LerpRotation (t, dir);
	}
}
