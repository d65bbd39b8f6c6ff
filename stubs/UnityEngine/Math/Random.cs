// Stand-in for UnityEngine.Random: seedable xorshift128 generator (fixed start seed so runs repeat; InitState/seed/state).
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		/// <summary>
		/// The generator starts from seed 0 on every run in this stub, so sequences repeat unless
		/// InitState or state is set, unlike Unity, which seeds it with a varying value at startup.
		/// </summary>
		static State st = Seeded(0);
		static int lastSeed;

		static State Seeded(int seed)
		{
			State s;
			s.s0 = (uint)seed;
			s.s1 = 1812433253u * s.s0 + 1u;
			s.s2 = 1812433253u * s.s1 + 1u;
			s.s3 = 1812433253u * s.s2 + 1u;
			return s;
		}

		public static void InitState(int seed) { lastSeed = seed; st = Seeded(seed); }
		[Obsolete("Use Random.InitState")]
		public static int seed { get { return lastSeed; } set { InitState(value); } }
		public static State state { get { return st; } set { st = value; } }

		static uint Next()
		{
			uint t = st.s0 ^ (st.s0 << 11);
			st.s0 = st.s1; st.s1 = st.s2; st.s2 = st.s3;
			st.s3 = st.s3 ^ (st.s3 >> 19) ^ t ^ (t >> 8);
			return st.s3;
		}

		static float Next01() { return (Next() & 0x7FFFFFu) / (float)0x7FFFFF; }

		public static float value { get { return Next01(); } }
		public static float Range(float min, float max) { return min + (max - min) * Next01(); }
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
			if (min > max) return (int)(min - (long)(Next() % (uint)((long)min - max)));
			return min;
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * (float)Math.Cos(a), r * (float)Math.Sin(a), z);
			}
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(Next01(), 1.0 / 3.0); } }
		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(Next01());
				return new Vector2(r * (float)Math.Cos(a), r * (float)Math.Sin(a));
			}
		}
		public static Quaternion rotation { get { return rotationUniform; } }
		public static Quaternion rotationUniform
		{
			get
			{
				float u1 = Next01(), u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
				float a = (float)Math.Sqrt(1f - u1), b = (float)Math.Sqrt(u1);
				return new Quaternion(a * (float)Math.Sin(u2), a * (float)Math.Cos(u2), b * (float)Math.Sin(u3), b * (float)Math.Cos(u3));
			}
		}

		public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
		{
			Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
			c.a = Mathf.Lerp(alphaMin, alphaMax, value);
			return c;
		}
	}
}
