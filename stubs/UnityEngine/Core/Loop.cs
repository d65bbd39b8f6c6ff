// Stand-in for the engine's player loop and UnityEngine.Time: fixed frame steps, lifecycle calls, coroutines, destroys and level loads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixed;
		internal static float m_DeltaTime, m_Time, m_Unscaled;
		public static float time { get { return inFixed ? fixedTime : m_Time; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : m_DeltaTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static float fixedTime { get; internal set; }
		public static float timeScale = 1f;
		public static float maximumDeltaTime = 0.3333333f;
		public static int captureFramerate;
		public static float unscaledDeltaTime { get; internal set; }
		public static float unscaledTime { get { return m_Unscaled; } }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		/// <summary>
		/// Returns the raw frame delta, whereas Unity's smoothDeltaTime is a smoothed average over
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return m_DeltaTime; } }
	}

	public static class Loop
	{
		public static float FrameStep = 1f / 60f;
		public static bool QuitRequested;
		internal static readonly Dictionary<int, KeyValuePair<string, Action>> levels = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static int pendingLevel = -1;
		static bool pendingAdditive;
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		public static void RegisterLevel(int index, string name, Action build)
		{
			levels[index] = new KeyValuePair<string, Action>(name, build);
		}

		internal static void ScheduleDestroy(Object o, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(o, Time.m_Time + delay));
		}

		internal static AsyncOperation ScheduleLoad(int index, bool additive)
		{
			pendingLevel = index;
			pendingAdditive = additive;
			AsyncOperation op = new AsyncOperation();
			pendingOps.Add(op);
			return op;
		}

		public static void RunSeconds(float seconds) { Run(Mathf.CeilToInt(seconds / FrameStep - 0.0001f)); }

		public static void Run(int frames = 1)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (Component c in Component.all) if (c is MonoBehaviour) r.Add((MonoBehaviour)c);
			return r;
		}

		static void Call(List<MonoBehaviour> list, string message)
		{
			foreach (MonoBehaviour b in list)
				if (b.IsRunning && b.started && MonoBehaviour.HasMessage(b, message)) MonoBehaviour.CallMessage(b, message, null, false);
		}

		static void Coroutines(List<MonoBehaviour> list, Coroutine.Wait phase)
		{
			foreach (MonoBehaviour b in list)
				if (!b.destroyed && b.coroutines.Count > 0 && b.gameObject.activeInHierarchy) b.Resume(phase);
		}

		static void Frame()
		{
			float step = FrameStep;
			Time.frameCount++;
			// Real time advances by the fixed frame step rather than by the wall clock that Unity
			// reads, so it ignores how long a frame actually takes.
			Time.realtimeSinceStartup += step;
			Time.unscaledDeltaTime = step;
			Time.m_Unscaled += step;
			Time.m_DeltaTime = step * Time.timeScale;
			Time.m_Time += Time.m_DeltaTime;
			Time.timeSinceLevelLoad += Time.m_DeltaTime;
			AudioSettings.Advance(step);
			Input.NextFrame();

			// Fixed steps catch up to the frame time with no cap from maximumDeltaTime. Unity uses
			// that value to limit deltaTime, and with it the number of fixed steps in one frame.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.m_Time + 1e-6f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixed = true;
				try
				{
					foreach (Component c in Component.all.ToArray()) if (c.IsRunning) Guard(c.OnEngineFixedStep);
					List<MonoBehaviour> fixedList = Behaviours();
					Call(fixedList, "FixedUpdate");
					Coroutines(fixedList, Coroutine.Wait.Fixed);
				}
				finally { Time.inFixed = false; }
			}

			for (bool more = true; more;)
			{
				more = false;
				foreach (MonoBehaviour b in Behaviours())
					if (!b.started && b.awoken && b.IsRunning)
					{
						b.started = more = true;
						MonoBehaviour.CallMessage(b, "Start", null, false);
					}
			}
			List<MonoBehaviour> list = Behaviours();
			foreach (Component c in Component.all.ToArray()) if (c.IsRunning) Guard(c.OnEngineFrame);
			Call(list, "Update");
			foreach (MonoBehaviour b in list) if (!b.destroyed && b.invokes.Count > 0 && b.gameObject.activeInHierarchy) b.RunInvokes();
			Coroutines(list, Coroutine.Wait.Frame);
			Call(list, "LateUpdate");
			Render();
			Call(list, "OnGUI");
			Coroutines(list, Coroutine.Wait.EndOfFrame);
			EndOfFrame();
		}

		// Cameras "render": the behaviours on an enabled camera's object get OnPreRender and OnPostRender.
		static void Render()
		{
			foreach (Component c in Component.all.ToArray())
			{
				if (!(c is Camera) || !c.IsRunning) continue;
				foreach (string m in new[] { "OnPreRender", "OnPostRender" })
					foreach (MonoBehaviour b in c.gameObject.GetComponents<MonoBehaviour>())
						if (b.IsRunning && b.started && MonoBehaviour.HasMessage(b, m)) MonoBehaviour.CallMessage(b, m, null, false);
			}
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if (d.Value > Time.m_Time + 1e-6f) continue;
				destroys.Remove(d);
				if (d.Key) d.Key.DestroyNow();
			}
			while (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadNow(level, pendingAdditive);
			}
		}

		static void LoadNow(int level, bool additive)
		{
			if (!additive)
				foreach (GameObject go in GameObject.All())
					if (go.transform.parent == null && !go.keepOnLoad && !go.asset) go.DestroyNow();
			Application.loadedLevel = level;
			KeyValuePair<string, Action> entry;
			bool known = levels.TryGetValue(level, out entry);
			Application.loadedLevelName = known ? entry.Key : "Level" + level;
			Time.timeSinceLevelLoad = 0f;
			if (known && entry.Value != null) entry.Value();
			foreach (AsyncOperation op in pendingOps) op.isDone = true;
			pendingOps.Clear();
			foreach (MonoBehaviour b in Behaviours())
				if (b.IsRunning) MonoBehaviour.CallMessage(b, "OnLevelWasLoaded", level, true);
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour b in Behaviours()) if (b.IsRunning) MonoBehaviour.CallMessage(b, "OnApplicationQuit", null, false);
			QuitRequested = true;
		}

		// Clears the world for a fresh start: every object, time, input, pending work and level table.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.All()) if (go.transform.parent == null) go.DestroyNow();
			foreach (Object o in Object.live.ToArray()) o.DestroyNow();
			Component.all.Clear();
			destroys.Clear();
			pendingOps.Clear();
			pendingLevel = -1;
			levels.Clear();
			QuitRequested = false;
			Time.frameCount = 0;
			Time.m_Time = Time.m_DeltaTime = Time.m_Unscaled = 0f;
			Time.fixedTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = Time.unscaledDeltaTime = 0f;
			Time.timeScale = 1f;
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Application.levelCount = 1;
			Input.ResetAll();
			Random.InitState(0);
			AudioSettings.Reset();
			Physics.Reset();
			Screen.SetResolution(1280, 720, false);
			Screen.lockCursor = false;
			QualitySettings.SetQualityLevel(5);
			QualitySettings.antiAliasing = 0;
			QualitySettings.vSyncCount = 1;
			PlayerPrefs.Unload();
		}
	}
}
