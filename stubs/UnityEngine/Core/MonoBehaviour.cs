// Stand-in for UnityEngine.MonoBehaviour: messages called by name through reflection, coroutines and Invoke driven by the loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs engine messages and coroutines on a MonoBehaviour through reflection. CallMessage finds
	/// a method by name on the class or its bases below MonoBehaviour and calls it, then starts a
	/// coroutine when the method returns an IEnumerator. StartCoroutine steps the routine at once
	/// up to its first yield, and Step records in the Coroutine what it waits for. The loop then
	/// calls Resume for each phase and RunInvokes for pending Invoke entries. Nested enumerators
	/// run on the coroutine's own stack, and a custom yield instruction is stepped each frame until
	/// keepWaiting turns false.
	/// </summary>
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public class WaitUntil : CustomYieldInstruction
	{
		Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public class WaitWhile : CustomYieldInstruction
	{
		Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal bool done;
		internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Other }
		internal Wait wait;
		internal float until;
		internal object waitOn;
		internal int startedFrame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal bool started;
		public bool useGUILayout = true;

		internal class InvokeEntry { public string method; public float time; public float repeat; }

		static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (cache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				if (list.Count > 0) break;
			}
			return cache[key] = list.ToArray();
		}

		internal static bool HasMessage(MonoBehaviour b, string method) { return Methods(b.GetType(), method).Length > 0; }

		// A method whose single parameter takes the value (null for a reference type).
		static bool Takes(MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			return ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg));
		}

		internal static bool CallMessage(MonoBehaviour b, string method, object arg, bool hasArg)
		{
			MethodInfo[] ms = Methods(b.GetType(), method);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			object[] args = null;
			foreach (MethodInfo m in ms)
				if (hasArg && Takes(m, arg)) { pick = m; args = new[] { arg }; break; }
			if (pick == null)
				foreach (MethodInfo m in ms)
					if (m.GetParameters().Length == 0) { pick = m; args = null; break; }
			if (pick == null) return false;
			try
			{
				object result = pick.Invoke(pick.IsStatic ? null : b, args);
				if (result is IEnumerator && b.gameObject != null && b.gameObject.activeInHierarchy) b.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal void Shutdown(bool destroying)
		{
			if (awoken && enabled && gameObject != null && (destroying ? gameObject.activeInHierarchy : true))
				CallMessage(this, "OnDisable", null, false);
			StopAllCoroutines();
			if (destroying)
			{
				invokes.Clear();
				if (awoken) CallMessage(this, "OnDestroy", null, false);
			}
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (gameObject == null || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = this;
			c.routine = routine;
			c.stack.Push(routine);
			c.startedFrame = Time.frameCount;
			coroutines.Add(c);
			Step(c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			// The overload whose single parameter takes the value first, the parameterless one when there is none.
			foreach (MethodInfo m in Methods(GetType(), methodName).OrderBy(x => value == null ? x.GetParameters().Length : Takes(x, value) ? 0 : 1))
			{
				if (m.ReturnType != typeof(IEnumerator)) continue;
				int n = m.GetParameters().Length;
				object[] args = n == 0 ? null : new[] { value };
				Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, args));
				if (c != null) c.methodName = methodName;
				return c;
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) Finish(c);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (c.routine == routine) Finish(c);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this) Finish(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) Finish(c);
		}

		void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		// Runs the coroutine until its next yield and records what it waits for.
		internal void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { Finish(c); return; }
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				object y = top.Current;
				c.waitOn = null;
				if (y == null) c.wait = Coroutine.Wait.Frame;
				else if (y is WaitForSeconds) { c.wait = Coroutine.Wait.Seconds; c.until = Time.time + ((WaitForSeconds)y).seconds; }
				else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
				else if (y is WaitForFixedUpdate) c.wait = Coroutine.Wait.Fixed;
				else if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				else if (y is Coroutine || y is AsyncOperation) { c.wait = Coroutine.Wait.Other; c.waitOn = y; if (IsReady(y)) continue; }
				else c.wait = Coroutine.Wait.Frame;
				return;
			}
		}

		static bool IsReady(object y)
		{
			if (y is Coroutine) return ((Coroutine)y).done;
			return ((AsyncOperation)y).isDone;
		}

		internal void Resume(Coroutine.Wait phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.wait != phase && !(phase == Coroutine.Wait.Frame && (c.wait == Coroutine.Wait.Seconds || c.wait == Coroutine.Wait.Other))) continue;
				if (phase == Coroutine.Wait.Frame && c.startedFrame == Time.frameCount) continue;
				if (c.wait == Coroutine.Wait.Seconds && Time.time < c.until) continue;
				if (c.wait == Coroutine.Wait.Other && !IsReady(c.waitOn)) continue;
				c.startedFrame = -1;
				Step(c);
			}
		}

		public void Invoke(string methodName, float time) { invokes.Add(new InvokeEntry { method = methodName, time = Time.time + time, repeat = -1f }); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new InvokeEntry { method = methodName, time = Time.time + time, repeat = repeatRate }); }

		public void CancelInvoke() { invokes.Clear(); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(e => e.method == methodName); }

		public bool IsInvoking() { return invokes.Count > 0; }

		public bool IsInvoking(string methodName) { return invokes.Exists(e => e.method == methodName); }

		internal void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (Time.time < e.time || !invokes.Contains(e)) continue;
				if (e.repeat > 0f) e.time += e.repeat; else invokes.Remove(e);
				if (!CallMessage(this, e.method, null, false)) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + e.method + " couldn't be called.");
				if (destroyed) return;
			}
		}
	}
}
