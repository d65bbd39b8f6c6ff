// Stand-in for UnityEngine.AnimationCurve, Keyframe and WrapMode: keyed curve evaluated with Hermite tangents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1,
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public int tangentMode;
		internal bool auto;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; tangentMode = 0; auto = false; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0; auto = false; }
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();
		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); UpdateAuto(); }
		}
		public int length { get { return m_Keys.Count; } }
		public Keyframe this[int index] { get { return m_Keys[index]; } }

		public int AddKey(float time, float value)
		{
			Keyframe k = new Keyframe(time, value);
			k.auto = true;
			return AddKey(k);
		}

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
			if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
			m_Keys.Insert(i, key);
			UpdateAuto();
			return i;
		}

		public int MoveKey(int index, Keyframe key)
		{
			m_Keys.RemoveAt(index);
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
			if (i < m_Keys.Count && m_Keys[i].time == key.time) m_Keys[i] = key; else m_Keys.Insert(i, key);
			UpdateAuto();
			return i;
		}

		public void RemoveKey(int index) { m_Keys.RemoveAt(index); UpdateAuto(); }

		/// <summary>
		/// The weight argument is ignored in this stub, which always sets both tangents to the
		/// automatic slope from AutoTangent; Unity's SmoothTangents applies weight as a smoothing
		/// weight.
		/// </summary>
		public void SmoothTangents(int index, float weight)
		{
			Keyframe k = m_Keys[index];
			k.inTangent = k.outTangent = AutoTangent(index);
			k.auto = false;
			m_Keys[index] = k;
		}

		float AutoTangent(int i)
		{
			int n = m_Keys.Count;
			if (n < 2) return 0f;
			Keyframe k = m_Keys[i];
			if (i == 0) return Slope(m_Keys[0], m_Keys[1]);
			if (i == n - 1) return Slope(m_Keys[n - 2], m_Keys[n - 1]);
			Keyframe p = m_Keys[i - 1], q = m_Keys[i + 1];
			if ((k.value >= p.value && k.value >= q.value) || (k.value <= p.value && k.value <= q.value)) return 0f;
			float dx1 = k.time - p.time, dx2 = q.time - k.time;
			float s1 = Slope(p, k), s2 = Slope(k, q);
			return (s1 * dx2 + s2 * dx1) / (dx1 + dx2);
		}

		static float Slope(Keyframe a, Keyframe b) { float dt = b.time - a.time; return dt > 0f ? (b.value - a.value) / dt : 0f; }

		void UpdateAuto()
		{
			for (int i = 0; i < m_Keys.Count; i++)
			{
				if (!m_Keys[i].auto) continue;
				Keyframe k = m_Keys[i];
				k.inTangent = k.outTangent = AutoTangent(i);
				m_Keys[i] = k;
			}
		}

		public float Evaluate(float time)
		{
			int n = m_Keys.Count;
			if (n == 0) return 0f;
			if (n == 1) return m_Keys[0].value;
			float t0 = m_Keys[0].time, t1 = m_Keys[n - 1].time, len = t1 - t0;
			if (time < t0) time = Wrap(preWrapMode, time, t0, len);
			else if (time > t1) time = Wrap(postWrapMode, time, t0, len);
			if (time <= t0) return m_Keys[0].value;
			if (time >= t1) return m_Keys[n - 1].value;
			int i = 0;
			while (i < n - 2 && m_Keys[i + 1].time <= time) i++;
			Keyframe a = m_Keys[i], b = m_Keys[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}

		static float Wrap(WrapMode mode, float time, float start, float len)
		{
			if (len <= 0f) return start;
			if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, len);
			if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, len);
			return time;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f)); }
		public static AnimationCurve Constant(float timeStart, float timeEnd, float value) { return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f)); }
	}
}
