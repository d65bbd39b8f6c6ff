// Stand-in for HOTween (Holoville.HOTween): tweens by member name with TweenParms, plugins, TweenVar, run by the shared tween core (stubs/DOTween/TweenCore.cs).
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutQuint, EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInCirc, EaseOutCirc, EaseInOutCirc, EaseInElastic, EaseOutElastic, EaseInOutElastic, EaseInBack, EaseOutBack, EaseInOutBack,
		EaseInBounce, EaseOutBounce, EaseInOutBounce, AnimationCurve
	}

	public enum LoopType { Restart, Yoyo, YoyoInverse, Incremental }
	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	public interface IHOTweenComponent
	{
		float position { get; }
		void Pause();
		void Kill();
		void GoToAndPlay(float time);
	}

	public abstract class ABSTweenComponent : TweenCore, IHOTweenComponent
	{
		// Time within the current loop, delay excluded.
		public float position
		{
			get
			{
				float t = Mathf.Max(0f, elapsed - delay);
				if (complete) return duration;
				return duration > 0f ? t - Mathf.Floor(t / duration) * duration : 0f;
			}
		}

		public void Pause() { paused = true; }
		public void Play() { paused = false; }
		public void Kill() { Kill(false); }

		public void GoToAndPlay(float time)
		{
			if (killed) return;
			paused = false;
			GoTo(delay + Mathf.Max(0f, time));
		}
	}

	public class Tweener : ABSTweenComponent
	{
		internal Tweener() { }

		// With the overwrite manager on, a starting tween takes its properties away from older running tweens of the same target (paused ones keep theirs).
		internal override void Startup()
		{
			base.Startup();
			if (!HOTween.overwrite) return;
			foreach (TweenCore t in TweenRunner.Live())
			{
				if (t == this || !(t is Tweener) || !t.initialized || t.paused || !ReferenceEquals(t.target, target)) continue;
				t.plugs.RemoveAll(p => plugs.Exists(q => q.name == p.name));
				if (t.plugs.Count == 0) t.Kill(false);
			}
		}
	}

	public class TweenEvent
	{
		public readonly IHOTweenComponent tween;
		public readonly object[] parms;

		internal TweenEvent(IHOTweenComponent tween, object[] parms)
		{
			this.tween = tween;
			this.parms = parms;
		}
	}

	// A standalone eased value: Update(elapsed) gives the value at that time.
	public class TweenVar
	{
		readonly float startVal, endVal, duration;
		readonly int ease;

		public TweenVar(float startValue, float endValue, float duration) : this(startValue, endValue, duration, EaseType.Linear) { }

		public TweenVar(float startValue, float endValue, float duration, EaseType easeType)
		{
			startVal = startValue;
			endVal = endValue;
			this.duration = duration;
			ease = EaseKinds.Kind(easeType);
		}

		public float Update(float elapsed)
		{
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			return startVal + (endVal - startVal) * EaseMath.Eval(ease, t);
		}
	}

	public class TweenParms
	{
		struct PropDef
		{
			public string name;
			public object value;
			public bool relative;
		}

		readonly List<PropDef> props = new List<PropDef>();
		EaseType ease = EaseType.EaseOutQuad;
		AnimationCurve curve;
		float delay;
		int loops = 1;
		LoopType loopType;
		object id;
		bool independent;
		TweenDelegate.TweenCallback onUpdate, onComplete;
		TweenDelegate.TweenCallbackWParms onUpdateW, onCompleteW;
		object[] onUpdateParms, onCompleteParms;

		public TweenParms Prop(string p_propName, object p_endVal) { return Prop(p_propName, p_endVal, false); }

		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Add(new PropDef { name = p_propName, value = p_endVal, relative = p_isRelative });
			return this;
		}

		public TweenParms NewProp(string p_propName, object p_endVal) { return NewProp(p_propName, p_endVal, false); }

		public TweenParms NewProp(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Clear();
			return Prop(p_propName, p_endVal, p_isRelative);
		}

		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; curve = null; return this; }
		public TweenParms Ease(AnimationCurve p_animationCurve) { ease = EaseType.AnimationCurve; curve = p_animationCurve; return this; }
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
		public TweenParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; loopType = p_loopType; return this; }
		public TweenParms Id(string p_id) { id = p_id; return this; }
		public TweenParms UpdateType(UpdateType p_updateType) { independent = p_updateType == Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) { onUpdate = p_function; onUpdateW = null; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) { onUpdateW = p_function; onUpdateParms = p_funcParms; onUpdate = null; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; onCompleteW = null; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) { onCompleteW = p_function; onCompleteParms = p_funcParms; onComplete = null; return this; }

		static Action Bind(Tweener t, TweenDelegate.TweenCallback cb, TweenDelegate.TweenCallbackWParms w, object[] parms)
		{
			if (cb != null) return () => cb();
			if (w != null) return () => w(new TweenEvent(t, parms));
			return null;
		}

		internal Tweener Build(object target, float duration, bool from)
		{
			Tweener t = new Tweener();
			t.target = target;
			t.duration = duration;
			t.isFrom = from;
			t.delay = delay;
			t.loops = loops < 0 ? -1 : Mathf.Max(1, loops);
			t.loopType = (int)loopType;
			t.ease = EaseKinds.Kind(ease);
			t.curve = ease == EaseType.AnimationCurve ? curve : null;
			t.id = id;
			t.independent = independent;
			t.onUpdate = Bind(t, onUpdate, onUpdateW, onUpdateParms);
			t.onComplete = Bind(t, onComplete, onCompleteW, onCompleteParms);
			foreach (PropDef p in props)
			{
				TweenPlug plug = MakePlug(target, p);
				if (plug != null) t.plugs.Add(plug);
			}
			TweenRunner.Add(t);
			if (from) t.StartNow();
			return t;
		}

		static TweenPlug MakePlug(object target, PropDef p)
		{
			ABSTweenPlugin plugin = p.value as ABSTweenPlugin;
			if (plugin == null) return MemberPlug.ByName(target, p.name, p.value, p.relative);
			Material m = target as Material;
			if (plugin.property != null && m != null)
			{
				string prop = plugin.property;
				if (plugin is PlugSetColor)
					return new MemberPlug(prop, typeof(Color), () => m.GetColor(prop), x => m.SetColor(prop, (Color)x), plugin.endValue, p.relative);
				return new MemberPlug(prop, typeof(float), () => m.GetFloat(prop), x => m.SetFloat(prop, (float)x), plugin.endValue, p.relative);
			}
			return MemberPlug.ByName(target, p.name, plugin.endValue, p.relative, plugin.beyond360);
		}
	}

	public static class HOTween
	{
		internal static bool overwrite;

		/// <summary>
		/// All three arguments are ignored here, and the call only makes sure the shared tween
		/// runner exists. HOTween uses them to keep its instance when a new scene loads, to rename
		/// that instance with the running tween count, and to let callbacks fire in the editor.
		/// </summary>
		public static void Init(bool p_permanentInstance, bool p_renameInstanceToCountTweens, bool p_allowEditorCallbacks) { TweenRunner.Ensure(); }
		/// <summary>
		/// The warning flag is ignored, so taking a property over from an older tween logs nothing.
		/// HOTween logs a warning for each overwrite when the flag is true.
		/// </summary>
		public static void EnableOverwriteManager(bool p_logWarnings = true) { TweenRunner.Ensure(); overwrite = true; }

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms) { return p_parms.Build(p_target, p_duration, false); }
		public static Tweener From(object p_target, float p_duration, TweenParms p_parms) { return p_parms.Build(p_target, p_duration, true); }

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal, bool p_isRelative, EaseType p_easeType, float p_delay)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal, p_isRelative).Ease(p_easeType).Delay(p_delay));
		}

		public static Tweener From(object p_target, float p_duration, string p_propName, object p_fromVal, bool p_isRelative, EaseType p_easeType, float p_delay)
		{
			return From(p_target, p_duration, new TweenParms().Prop(p_propName, p_fromVal, p_isRelative).Ease(p_easeType).Delay(p_delay));
		}

		static List<ABSTweenComponent> Find(Predicate<TweenCore> match)
		{
			List<ABSTweenComponent> r = new List<ABSTweenComponent>();
			foreach (TweenCore t in TweenRunner.Live()) if (t is ABSTweenComponent && match(t)) r.Add((ABSTweenComponent)t);
			return r;
		}

		static int Each(Predicate<TweenCore> match, Action<ABSTweenComponent> act)
		{
			List<ABSTweenComponent> list = Find(match);
			foreach (ABSTweenComponent t in list) act(t);
			return list.Count;
		}

		public static int Kill(string p_id) { return Each(t => Equals(t.id, p_id), t => t.Kill()); }
		public static int Kill(object p_target) { return Each(t => ReferenceEquals(t.target, p_target), t => t.Kill()); }
		public static int Complete(string p_id) { return Each(t => Equals(t.id, p_id), t => t.Complete()); }
		public static int Play(string p_id) { return Each(t => Equals(t.id, p_id), t => t.Play()); }

		public static bool IsTweening(string p_id) { return Find(t => Equals(t.id, p_id) && !t.paused && !t.complete).Count > 0; }

		/// <summary>
		/// The nested-tweens flag is ignored: every live tween whose id matches is returned in the
		/// same way whatever it is set to. HOTween, with the flag set, also returns the tweens
		/// nested inside sequences.
		/// </summary>
		public static List<IHOTweenComponent> GetTweensById(string p_id, bool p_returnNestedTweens)
		{
			return Find(t => Equals(t.id, p_id)).ConvertAll(t => (IHOTweenComponent)t);
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween.Core.Easing
{
	// Maps HOTween's ease enum onto the shared Penner equations (same order; the curve ease is evaluated by the core).
	internal static class EaseKinds
	{
		internal static int Kind(EaseType e) { return e == EaseType.AnimationCurve ? 0 : (int)e; }
	}
}

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		internal object endValue;
		internal string property;
		internal bool beyond360;
	}
}

namespace Holoville.HOTween.Plugins
{
	// Tweens a material color through SetColor(property).
	public class PlugSetColor : ABSTweenPlugin
	{
		public PlugSetColor(Color p_endVal) { endValue = p_endVal; }
		public PlugSetColor Property(string p_propName) { property = p_propName; return this; }
	}

	// Tweens a material float through SetFloat(property).
	public class PlugSetFloat : ABSTweenPlugin
	{
		public PlugSetFloat(float p_endVal) { endValue = p_endVal; }
		public PlugSetFloat Property(string p_propName) { property = p_propName; return this; }
	}

	// Tweens a rotation toward Euler angles; Beyond360(true) turns through the full angle instead of the shortest way.
	public class PlugQuaternion : ABSTweenPlugin
	{
		public PlugQuaternion(Vector3 p_endVal) { endValue = p_endVal; }
		public PlugQuaternion Beyond360(bool p_beyond360) { beyond360 = p_beyond360; return this; }
	}
}
