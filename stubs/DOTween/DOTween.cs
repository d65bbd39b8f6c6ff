// Stand-in for DOTween (DG.Tweening): tweens, sequences, paths and the shortcut extensions the game calls, run by the shared tween core.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
	}

	public enum LoopType { Restart, Yoyo, Incremental }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public abstract class Tween : TweenCore
	{
		public float Duration(bool includeLoops = true)
		{
			if (!includeLoops) return duration;
			return loops < 0 ? float.PositiveInfinity : duration * loops;
		}

		public void Goto(float to, bool andPlay = false)
		{
			if (killed) return;
			GoTo(delay + Mathf.Max(0f, to));
			paused = !andPlay;
		}

		public new void Kill(bool complete = false) { base.Kill(complete); }
	}

	public class Tweener : Tween
	{
		internal Tweener(object target, TweenPlug plug, float duration)
		{
			this.target = target;
			this.duration = duration;
			if (plug != null) plugs.Add(plug);
			TweenRunner.Add(this);
		}
	}

	// Plays its tweens on one timeline: each one is placed at a start time and driven by the sequence.
	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, TweenCore>> items = new List<KeyValuePair<float, TweenCore>>();
		float lastStart;

		internal Sequence()
		{
			ease = 0;
			TweenRunner.Add(this);
		}

		public Sequence Append(Tween t) { return Insert(duration, t); }
		public Sequence Join(Tween t) { return Insert(lastStart, t); }

		public Sequence Insert(float atPosition, Tween t)
		{
			t.inSequence = true;
			items.Add(new KeyValuePair<float, TweenCore>(atPosition, t));
			lastStart = atPosition;
			duration = Mathf.Max(duration, atPosition + t.FullDuration);
			return this;
		}

		internal override void Startup() { initialized = true; }

		internal override void Apply(float e, int increment)
		{
			float time = e * duration;
			foreach (KeyValuePair<float, TweenCore> it in items)
			{
				TweenCore t = it.Value;
				float local = time - it.Key;
				if (!t.killed && (local >= 0f || t.started) && !(t.complete && local >= t.FullDuration)) t.GoTo(local);
			}
		}
	}

	// A transform moving along waypoints (straight or Catmull-Rom), at constant speed, optionally looking ahead.
	internal sealed class PathPlug : TweenPlug
	{
		readonly Transform tr;
		readonly Vector3[] waypoints;
		readonly bool curved;
		readonly int resolution;
		internal readonly PathMode mode;
		internal bool closed, lookAt;
		internal float lookAhead;
		internal Vector3 forward = Vector3.forward, up = Vector3.up;
		Vector3[] pts;
		float[] lengths;
		Vector3[] samples;

		internal PathPlug(Transform tr, Vector3[] waypoints, PathType type, PathMode mode, int resolution)
		{
			name = "position";
			this.tr = tr;
			this.waypoints = waypoints;
			curved = type == PathType.CatmullRom;
			this.mode = mode;
			this.resolution = Mathf.Max(1, resolution);
		}

		internal override void Start(TweenCore owner)
		{
			List<Vector3> p = new List<Vector3> { tr.position };
			p.AddRange(waypoints);
			if (closed) p.Add(tr.position);
			pts = p.ToArray();
			int steps = curved ? resolution : 1, n = (pts.Length - 1) * steps;
			samples = new Vector3[n + 1];
			lengths = new float[n + 1];
			for (int i = 0; i <= n; i++)
			{
				samples[i] = Point(Mathf.Min(i / steps, pts.Length - 2), (i % steps) / (float)steps + (i == n ? 1f : 0f));
				if (i > 0) lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
			}
		}

		Vector3 P(int i)
		{
			int n = pts.Length;
			if (closed) return pts[((i % (n - 1)) + (n - 1)) % (n - 1)];
			return pts[Mathf.Clamp(i, 0, n - 1)];
		}

		Vector3 Point(int seg, float t)
		{
			if (pts.Length < 2) return pts[0];
			Vector3 p1 = P(seg), p2 = P(seg + 1);
			if (!curved) return Vector3.LerpUnclamped(p1, p2, t);
			Vector3 p0 = P(seg - 1), p3 = P(seg + 2);
			float t2 = t * t, t3 = t2 * t;
			return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}

		Vector3 At(float perc)
		{
			float total = lengths[lengths.Length - 1];
			if (samples.Length < 2 || total <= 0f) return samples[0];
			float d = Mathf.Clamp01(perc) * total;
			int i = 1;
			while (i < lengths.Length - 1 && lengths[i] < d) i++;
			float seg = lengths[i] - lengths[i - 1];
			return Vector3.Lerp(samples[i - 1], samples[i], seg > 0f ? (d - lengths[i - 1]) / seg : 0f);
		}

		internal override void Apply(float e, int increment)
		{
			Vector3 pos = At(e);
			tr.position = pos;
			if (!lookAt) return;
			float ahead = e + lookAhead;
			Vector3 dir = closed ? At(ahead > 1f ? ahead - 1f : ahead) - pos : ahead <= 1f ? At(ahead) - pos : pos - At(e - lookAhead);
			if (mode == PathMode.TopDown2D) dir.y = 0f;
			if (dir.sqrMagnitude < 1e-10f) return;
			tr.rotation = Quaternion.LookRotation(dir, up) * Quaternion.Inverse(Quaternion.LookRotation(forward, up));
		}
	}

	public static class DOTween
	{
		public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly)
		{
			TweenRunner.Ensure();
		}

		public static Tweener To<T>(Func<T> getter, Action<T> setter, T endValue, float duration)
		{
			return new Tweener(null, new MemberPlug("value", typeof(T), () => getter(), x => setter((T)x), endValue, false), duration);
		}

		public static Sequence Sequence() { return new Sequence(); }

		// Kills the tweens whose id or target is targetOrId; returns how many.
		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (TweenCore t in TweenRunner.Live())
				if (t is Tween && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))) { t.Kill(complete); n++; }
			return n;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? 5 : (int)ease - 1; t.curve = null; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action == null ? null : new Action(action); return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
			t.loopType = loopType == LoopType.Restart ? 0 : loopType == LoopType.Yoyo ? 1 : 3;
			return t;
		}

		// Plays the tween from the given value back to the current one, jumping there at once.
		public static Tweener From(this Tweener t)
		{
			t.isFrom = true;
			t.StartNow();
			return t;
		}

		public static Tweener SetOptions(this Tweener t, bool closePath)
		{
			PathPlug p = t.plugs.Count > 0 ? t.plugs[0] as PathPlug : null;
			if (p != null) p.closed = closePath;
			return t;
		}

		public static Tweener SetLookAt(this Tweener t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
		{
			PathPlug p = t.plugs.Count > 0 ? t.plugs[0] as PathPlug : null;
			if (p == null) return t;
			p.lookAt = true;
			p.lookAhead = Mathf.Clamp(lookAhead, 0.0001f, 0.9999f);
			if (forwardDirection.HasValue && forwardDirection.Value.sqrMagnitude > 0f) p.forward = forwardDirection.Value;
			if (up.HasValue) p.up = up.Value;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener Member(object target, string name, object end, float duration)
		{
			return new Tweener(target, MemberPlug.ByName(target, name, end, false), duration);
		}

		static Tweener Axis(Transform t, bool local, int axis, float end, float duration)
		{
			Func<Vector3> get = () => local ? t.localPosition : t.position;
			Action<Vector3> set = v => { if (local) t.localPosition = v; else t.position = v; };
			return Axis(t, get, set, axis, end, duration);
		}

		static Tweener Axis(Transform t, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration)
		{
			MemberPlug p = new MemberPlug("axis" + axis, typeof(float), () => get()[axis], x => { Vector3 v = get(); v[axis] = (float)x; set(v); }, end, false);
			return new Tweener(t, p, duration);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return Member(target, "position", endValue, duration); }
		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, false, 0, endValue, duration); }
		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, false, 1, endValue, duration); }
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, true, 1, endValue, duration); }
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) { return Member(target, "rotation", endValue, duration); }

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration);
		}

		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			return new Tweener(target, new PathPlug(target, path, pathType, pathMode, resolution), duration);
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration) { return Member(target, "color", endValue, duration); }

		// Fades the alpha of a UI graphic (Image, Text, TextMeshPro text).
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			MemberPlug a = new MemberPlug("alpha", typeof(float), () => target.color.a, x => { Color c = target.color; c.a = (float)x; target.color = c; }, endValue, false);
			return new Tweener(target, a, duration);
		}
	}
}
