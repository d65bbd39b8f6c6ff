// Stand-in for the tween engine shared by DOTween and HOTween: timing, loops, eases, member access, the frame runner.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace DG.Tweening.Core
{
	// Hidden DontDestroyOnLoad object that advances every live tween each frame.
	public class TweenRunner : MonoBehaviour
	{
		static TweenRunner instance;
		internal static readonly List<TweenCore> tweens = new List<TweenCore>();

		internal static void Ensure()
		{
			if (instance != null) return;
			tweens.Clear();
			Holoville.HOTween.HOTween.overwrite = false;
			// The runner object is named "[Tween Runner]", whereas DOTween names its hidden runner
			// object "[DOTween]", so a search of the scene for DOTween's name finds nothing here.
			GameObject go = new GameObject("[Tween Runner]");
			go.hideFlags = HideFlags.HideInHierarchy;
			DontDestroyOnLoad(go);
			instance = go.AddComponent<TweenRunner>();
		}

		internal static void Add(TweenCore t) { Ensure(); tweens.Add(t); }

		internal static IEnumerable<TweenCore> Live()
		{
			foreach (TweenCore t in tweens.ToArray()) if (!t.killed && !t.inSequence) yield return t;
		}

		/// <summary>
		/// All tweens are stepped in Update only, while DOTween's SetUpdate can put a tween on
		/// LateUpdate or FixedUpdate instead.
		/// </summary>
		void Update()
		{
			float dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
			for (int i = 0; i < tweens.Count; i++)
			{
				TweenCore t = tweens[i];
				if (t.killed || t.inSequence || t.paused) continue;
				try { t.GoTo(t.elapsed + (t.independent ? udt : dt)); }
				catch (Exception e) { Debug.LogException(e); }
			}
			tweens.RemoveAll(t => t.killed || t.inSequence);
		}
	}

	// Penner's easing equations on a normalized time: kind 0 linear, then Sine, Quad, Cubic, Quart, Quint, Expo, Circ,
	// Elastic, Back, Bounce, each as In, Out, InOut (kind = 1 + family * 3 + mode).
	internal static class EaseMath
	{
		internal static float Eval(int kind, float t)
		{
			if (kind <= 0) return t;
			int family = (kind - 1) / 3, mode = (kind - 1) % 3;
			if (family > 9) return t;
			if (mode == 0) return In(family, t);
			if (mode == 1) return 1f - In(family, 1f - t);
			// InOut mirrors the In curve around the midpoint, so Back InOut overshoots with the
			// plain 1.70158; DOTween, like Penner, widens it by 1.525 for InOutBack.
			return t < 0.5f ? In(family, t * 2f) * 0.5f : 1f - In(family, 2f - t * 2f) * 0.5f;
		}

		static float In(int family, float t)
		{
			switch (family)
			{
				case 0: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
				case 1: return t * t;
				case 2: return t * t * t;
				case 3: return t * t * t * t;
				case 4: return t * t * t * t * t;
				case 5: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
				case 6: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
				case 7:
					if (t <= 0f || t >= 1f) return t;
					// Elastic always uses period 0.3 and amplitude 1 here, unlike DOTween, where
					// SetEase can pass a different amplitude and period.
					const float p = 0.3f;
					return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1f - p / 4f) * (2f * Mathf.PI) / p);
				// The overshoot is fixed at 1.70158 in this stub, unlike DOTween, where SetEase
				// can pass a different overshoot for the Back eases.
				case 8: const float s = 1.70158f; return t * t * ((s + 1f) * t - s);
				default: return 1f - BounceOut(1f - t);
			}
		}

		static float BounceOut(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}

	// Base of every tween: delay, duration, loops, ease, callbacks, and the plugs that write the tweened values.
	public abstract class TweenCore
	{
		internal object target, id;
		internal float duration, delay, elapsed;
		internal int loops = 1, loopType, ease = 5;    // loopType 0 restart, 1 yoyo, 2 yoyo inverse, 3 incremental; ease 5 = OutQuad
		internal AnimationCurve curve;
		internal bool independent, paused, killed, complete, relative, isFrom, initialized, started, inSequence;
		internal Action onUpdate, onComplete;
		internal readonly List<TweenPlug> plugs = new List<TweenPlug>();

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

		internal bool TargetDead()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		internal virtual void Startup()
		{
			initialized = true;
			foreach (TweenPlug p in plugs.ToArray()) p.Start(this);
		}

		// Captures start values now and shows the first frame (From tweens jump to their start at once).
		internal void StartNow()
		{
			Startup();
			Render(0, 0f);
		}

		internal virtual void Apply(float e, int increment)
		{
			foreach (TweenPlug p in plugs) p.Apply(e, increment);
		}

		float Ease(float t)
		{
			if (curve == null) return EaseMath.Eval(ease, t);
			Keyframe[] keys = curve.keys;
			float end = keys.Length > 0 && keys[keys.Length - 1].time > 0f ? keys[keys.Length - 1].time : 1f;
			return curve.Evaluate(t * end);
		}

		internal void Render(int loop, float t)
		{
			bool back = (loopType == 1 || loopType == 2) && (loop & 1) == 1;
			float e = !back ? Ease(t) : loopType == 1 ? Ease(1f - t) : 1f - Ease(t);
			Apply(e, loopType == 3 ? loop : 0);
		}

		// Moves to time t (delay included), firing the callbacks crossed on the way.
		internal void GoTo(float t)
		{
			if (killed) return;
			if (TargetDead()) { Kill(false); return; }
			elapsed = Mathf.Max(0f, t);
			if (elapsed < delay && !started)
			{
				if (initialized && isFrom) Render(0, 0f);
				return;
			}
			if (!initialized) Startup();
			started = true;
			float tt = Mathf.Max(0f, elapsed - delay);
			bool done = duration <= 0f || (loops >= 0 && tt >= duration * loops);
			int loop;
			float pos;
			if (done) { loop = Mathf.Max(1, loops) - 1; pos = 1f; }
			else { loop = (int)(tt / duration); pos = (tt - loop * duration) / duration; }
			bool was = complete;
			complete = done;
			Render(loop, pos);
			Call(onUpdate);
			if (!done || was || killed) return;
			Call(onComplete);
			// A finished tween outside a sequence is always killed here, unlike DOTween, where
			// SetAutoKill(false) keeps it alive for rewinding or replaying.
			if (!inSequence) Kill(false);
		}

		internal void Complete()
		{
			if (killed) return;
			if (loops >= 0) { GoTo(FullDuration); return; }
			if (!initialized) Startup();
			Render(0, 1f);
			complete = true;
			Call(onComplete);
			if (!inSequence) Kill(false);
		}

		internal void Kill(bool completeFirst)
		{
			if (killed) return;
			if (completeFirst) Complete();
			if (killed) return;
			killed = true;
		}

		static void Call(Action a)
		{
			if (a != null) a();
		}
	}

	// Writes one tweened value each update.
	internal abstract class TweenPlug
	{
		internal string name;
		internal abstract void Start(TweenCore owner);
		internal abstract void Apply(float e, int increment);
	}

	// Tweens a value read and written through accessors: a field or property found by name, a material property, or
	// a getter/setter pair. Kinds: float, int, Vector2/3/4, Color, Rect (as four floats) and Quaternion (slerp, or
	// through Euler angles when rotations beyond 360 degrees are asked).
	internal sealed class MemberPlug : TweenPlug
	{
		enum Kind { Float, Int, V2, V3, V4, Color, Rect, Quat }
		Func<object> get;
		Action<object> set;
		Kind kind;
		readonly object endArg;
		readonly bool relative, beyond360;
		readonly float[] a = new float[4], b = new float[4], v = new float[4];
		Quaternion qa, qb;
		bool valid;

		internal MemberPlug(string name, Type type, Func<object> get, Action<object> set, object end, bool relative, bool beyond360 = false)
		{
			this.name = name;
			this.get = get;
			this.set = set;
			endArg = end;
			this.relative = relative;
			this.beyond360 = beyond360;
			valid = KindOf(type, out kind);
			if (!valid) Debug.LogWarning("Tween: can't tween " + name + " of type " + type);
		}

		// Finds a field or property by name on target (any visibility, base classes included).
		internal static bool Accessor(object target, string name, out Type type, out Func<object> get, out Action<object> set)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, f);
				if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
				{
					type = p.PropertyType; get = () => p.GetValue(target, null); set = x => p.SetValue(target, x, null);
					return true;
				}
				FieldInfo fi = t.GetField(name, f);
				if (fi != null)
				{
					type = fi.FieldType; get = () => fi.GetValue(target); set = x => fi.SetValue(target, x);
					return true;
				}
			}
			type = null; get = null; set = null;
			Debug.LogWarning("Tween: " + target.GetType().Name + " has no field or property named " + name);
			return false;
		}

		internal static MemberPlug ByName(object target, string name, object end, bool relative, bool beyond360 = false)
		{
			Type type;
			Func<object> get;
			Action<object> set;
			return Accessor(target, name, out type, out get, out set) ? new MemberPlug(name, type, get, set, end, relative, beyond360) : null;
		}

		static bool KindOf(Type t, out Kind k)
		{
			k = Kind.Float;
			if (t == typeof(float)) return true;
			if (t == typeof(int)) { k = Kind.Int; return true; }
			if (t == typeof(Vector2)) { k = Kind.V2; return true; }
			if (t == typeof(Vector3)) { k = Kind.V3; return true; }
			if (t == typeof(Vector4)) { k = Kind.V4; return true; }
			if (t == typeof(Color)) { k = Kind.Color; return true; }
			if (t == typeof(Rect)) { k = Kind.Rect; return true; }
			if (t == typeof(Quaternion)) { k = Kind.Quat; return true; }
			return false;
		}

		static void ToFloats(object o, float[] d)
		{
			Array.Clear(d, 0, 4);
			if (o is Vector2) { Vector2 x = (Vector2)o; d[0] = x.x; d[1] = x.y; }
			else if (o is Vector3) { Vector3 x = (Vector3)o; d[0] = x.x; d[1] = x.y; d[2] = x.z; }
			else if (o is Vector4) { Vector4 x = (Vector4)o; d[0] = x.x; d[1] = x.y; d[2] = x.z; d[3] = x.w; }
			else if (o is Color) { Color x = (Color)o; d[0] = x.r; d[1] = x.g; d[2] = x.b; d[3] = x.a; }
			else if (o is Rect) { Rect x = (Rect)o; d[0] = x.x; d[1] = x.y; d[2] = x.width; d[3] = x.height; }
			else if (o is IConvertible) d[0] = Convert.ToSingle(o);
		}

		object FromFloats(float[] d)
		{
			switch (kind)
			{
				case Kind.Int: return Mathf.RoundToInt(d[0]);
				case Kind.V2: return new Vector2(d[0], d[1]);
				case Kind.V3: return new Vector3(d[0], d[1], d[2]);
				case Kind.V4: return new Vector4(d[0], d[1], d[2], d[3]);
				case Kind.Color: return new Color(d[0], d[1], d[2], d[3]);
				case Kind.Rect: return new Rect(d[0], d[1], d[2], d[3]);
				default: return d[0];
			}
		}

		internal override void Start(TweenCore owner)
		{
			if (!valid) return;
			object cur = get();
			bool rel = relative || owner.relative;
			if (kind == Kind.Quat)
			{
				Quaternion q = (Quaternion)cur;
				Vector3 endEuler = endArg is Quaternion ? ((Quaternion)endArg).eulerAngles : endArg is Vector3 ? (Vector3)endArg : Vector3.zero;
				if (beyond360)
				{
					ToFloats(q.eulerAngles, a);
					ToFloats(rel ? q.eulerAngles + endEuler : endEuler, b);
					if (owner.isFrom) Swap();
				}
				else
				{
					qa = q;
					qb = rel ? q * Quaternion.Euler(endEuler) : endArg is Quaternion ? (Quaternion)endArg : Quaternion.Euler(endEuler);
					if (owner.isFrom) { Quaternion x = qa; qa = qb; qb = x; }
				}
				return;
			}
			ToFloats(cur, a);
			ToFloats(endArg, b);
			if (rel) for (int i = 0; i < 4; i++) b[i] += a[i];
			if (owner.isFrom) Swap();
		}

		void Swap()
		{
			for (int i = 0; i < 4; i++) { float x = a[i]; a[i] = b[i]; b[i] = x; }
		}

		internal override void Apply(float e, int increment)
		{
			if (!valid) return;
			if (kind == Kind.Quat && !beyond360)
			{
				Quaternion q = Quaternion.SlerpUnclamped(qa, qb, e);
				set(q);
				return;
			}
			for (int i = 0; i < 4; i++) v[i] = a[i] + (b[i] - a[i]) * (e + increment);
			set(kind == Kind.Quat ? Quaternion.Euler(v[0], v[1], v[2]) : FromFloats(v));
		}
	}
}
