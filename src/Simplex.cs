/*
 * Builds one shuffled 256-entry table from a fixed seed, so every run gives the same noise field.
 * SimplexNoise calls Noise once per octave, doubling the frequency and scaling the amplitude by
 * persistence each time, then divides by the summed weights. Noise finds the triangle a point lies
 * in and adds one Corner value for each of its three corners.
 */
using UnityEngine;

// Fractal 2D simplex noise: octaves of simplex noise summed with falling amplitude (persistence) and doubling frequency.
public static class Simplex
{
	static readonly int[] perm = BuildPerm ();
	static readonly float[,] grad = { { 1, 1 }, { -1, 1 }, { 1, -1 }, { -1, -1 }, { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };
	/// <summary>
	/// These are the standard 2D simplex skew and unskew factors, (√3−1)/2 and (3−√3)/6.
	/// </summary>
	const float F2 = 0.36602540378f, G2 = 0.2113248654f;

	static int[] BuildPerm ()
	{
		int[] p = new int[512];
		System.Random r = new System.Random (1337);
		int[] b = new int[256];
		for (int i = 0; i < 256; i++)
			b[i] = i;
		// A Fisher–Yates shuffle of 0..255 driven by the seeded generator.
		for (int i = 255; i > 0; i--)
		{
			int j = r.Next (i + 1);
			int t = b[i]; b[i] = b[j]; b[j] = t;
		}
		// The table is doubled so that lookups such as ii + 1 + perm[jj + 1], which reach at most
		// 511, never need wrapping.
		for (int i = 0; i < 512; i++)
			p[i] = b[i & 255];
		return p;
	}

	public static float SimplexNoise (float octaves, float persistence, float scale, float x, float y)
	{
		float total = 0f, amplitude = 1f, maxAmplitude = 0f, frequency = scale;
		// A fractional count gives the last octave partial weight: 2.5 octaves runs three passes
		// weighted 1, 1 and 0.5.
		for (int o = 0; o < Mathf.CeilToInt (octaves); o++)
		{
			float weight = Mathf.Min (1f, octaves - o);
			total += Noise (x * frequency, y * frequency) * amplitude * weight;
			maxAmplitude += amplitude * weight;
			frequency *= 2f;
			amplitude *= persistence;
		}
		// Dividing by the summed weights keeps the result in the range of a single octave; zero
		// octaves gives 0.
		return maxAmplitude > 0f ? total / maxAmplitude : 0f;
	}

	static float Corner (int gi, float x, float y)
	{
		// A corner only contributes within radius √0.5 of the point.
		float t = 0.5f - x * x - y * y;
		if (t < 0f)
			return 0f;
		t *= t;
		return t * t * (grad[gi, 0] * x + grad[gi, 1] * y);
	}

	static float Noise (float xin, float yin)
	{
		float s = (xin + yin) * F2;
		int i = Mathf.FloorToInt (xin + s), j = Mathf.FloorToInt (yin + s);
		float t = (i + j) * G2;
		float x0 = xin - (i - t), y0 = yin - (j - t);
		// This picks the lower or the upper triangle of the skewed cell.
		int i1 = x0 > y0 ? 1 : 0, j1 = 1 - i1;
		float x1 = x0 - i1 + G2, y1 = y0 - j1 + G2, x2 = x0 - 1f + 2f * G2, y2 = y0 - 1f + 2f * G2;
		int ii = i & 255, jj = j & 255;
		float n = Corner (perm[ii + perm[jj]] & 7, x0, y0) + Corner (perm[ii + i1 + perm[jj + j1]] & 7, x1, y1) + Corner (perm[ii + 1 + perm[jj + 1]] & 7, x2, y2);
		// The factor 70 scales the sum to roughly −1..1.
		return 70f * n;
	}
}
