// Stand-in for UnityEngine.Animation (legacy), AnimationState, AnimationClip and AnimationEvent: clips by name, state times advancing with the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	public class AnimationClip : Object
	{
		float m_Length;
		List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public bool legacy;
		public WrapMode wrapMode;
		public float frameRate = 60f;

		// Without curves a clip is as long as a caller made it; SetCurve stretches it to the curve's last key.
		public float length { get { return m_Length; } internal set { m_Length = value; } }
		public bool empty { get { return m_Length <= 0f; } }
		/// <summary>
		/// Always false here; Unity gives true for a humanoid clip.
		/// </summary>
		public bool humanMotion { get { return false; } }
		public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); } }

		/// <summary>
		/// Nothing is animated by the curve here; in Unity it drives the named property.
		/// </summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (curve == null) return;
			foreach (Keyframe k in curve.keys) if (k.time > m_Length) m_Length = k.time;
		}
		public void ClearCurves() { m_Length = 0f; }
		public void EnsureQuaternionContinuity() { }
		public void AddEvent(AnimationEvent evt) { if (evt != null) { m_Events.Add(evt); if (evt.time > m_Length) m_Length = evt.time; } }
	}

	public class AnimationState
	{
		internal Animation owner;
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public float weight;
		public bool enabled;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;

		public float length { get { return clip == null ? 0f : clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
		/// <summary>
		/// Mixing transforms are ignored here; in Unity they limit which transforms a state
		/// animates.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive = true) { }
		public void RemoveMixingTransform(Transform mix) { }

		internal WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (owner != null && owner.wrapMode != WrapMode.Default) return owner.wrapMode;
				return clip != null ? clip.wrapMode : WrapMode.Default;
			}
		}

		internal void Advance(float dt)
		{
			if (!enabled) return;
			time += dt * speed;
			WrapMode w = EffectiveWrap;
			if (w == WrapMode.Loop || w == WrapMode.PingPong) return;
			if (w == WrapMode.ClampForever) { time = Math.Max(0f, Math.Min(time, length)); return; }
			if ((speed >= 0f && time >= length) || (speed < 0f && time <= 0f)) { enabled = false; weight = 0f; time = 0f; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		AnimationClip m_Clip;
		List<AnimationState> states = new List<AnimationState>();
		List<string> queued = new List<string>();

		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public bool animatePhysics;
		public Bounds localBounds;

		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value != null && this[value.name] == null && GetState(value) == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name] { get { foreach (AnimationState s in states) if (s.name == name) return s; return null; } }

		AnimationState GetState(AnimationClip c) { foreach (AnimationState s in states) if (s.clip == c) return s; return null; }

		public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public int GetClipCount() { return states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState s = this[newName];
			if (s == null) { s = new AnimationState { owner = this, name = newName }; states.Add(s); }
			s.clip = clip;
		}
		/// <summary>
		/// The frame range and loop frame are ignored, so the whole clip is added; Unity adds just
		/// those frames.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame = false) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return m_Clip != null && Play(m_Clip.name, mode); }
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.weight = 0f; o.time = 0f; }
			s.enabled = true;
			s.weight = 1f;
			return true;
		}
		/// <summary>
		/// Plays at once with no fade; Unity blends over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }
		/// <summary>
		/// The weight jumps to targetWeight at once, where Unity moves it there over fadeLength.
		/// </summary>
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			s.weight = targetWeight;
			s.enabled = targetWeight > 0f;
		}
		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
			else queued.Add(animation);
			return this[animation];
		}
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { return PlayQueued(animation, queue, mode); }

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.weight = 0f; s.time = 0f; } queued.Clear(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.weight = 0f; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		/// <summary>
		/// A no-op here; Unity applies the current states to the object.
		/// </summary>
		public void Sample() { }
		public void SyncLayer(int layer) { }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		internal override void OnEngineAwake()
		{
			if (playAutomatically && m_Clip != null) Play();
		}

		internal override void OnEngineFrame()
		{
			// Only state times move; no clip is applied to the object, unlike Unity.
			float dt = Time.deltaTime;
			foreach (AnimationState s in states.ToArray()) s.Advance(dt);
			if (queued.Count > 0 && !isPlaying) { string next = queued[0]; queued.RemoveAt(0); Play(next); }
		}
	}
}
