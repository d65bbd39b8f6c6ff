// Stand-in for Adventure Creator's ActionList runner (ActionList, Cutscene, Interaction, ActionListAsset, AC_Trigger, ActionListManager).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace AC
{
	/// <summary>
	/// In this stub the list type is only read by ActionListManager.IsGameplayBlocked, so a
	/// PauseGameplay list does not stop player control by itself; Adventure Creator instead puts
	/// the game into its cutscene state while such a list runs.
	/// </summary>
	public enum ActionListType { PauseGameplay, RunInBackground }

	// The sound a paused list stopped, so Resume can start it again.
	public class PausedControl
	{
		public AudioSource audioSource;
	}

	public class ActionList : MonoBehaviour
	{
		public List<Action> actions = new List<Action> ();
		public bool isSkippable = true;
		public float triggerTime;
		public ActionListType actionListType = ActionListType.PauseGameplay;
		public bool useParameters;
		public List<ActionParameter> parameters = new List<ActionParameter> ();
		public bool isPaused;
		public PausedControl pausedControl;

		MonoBehaviour host;
		Coroutine routine;
		int runId;
		int current = -1;
		bool running;

		public virtual void Interact ()
		{
			Kill ();
			if (actions.Count > 0) Begin (0);
		}

		void Begin (int index)
		{
			running = true;
			ActionListManager.Register (this);
			host = isActiveAndEnabled ? (MonoBehaviour)this : ActionListRunner.Get ();
			routine = host.StartCoroutine (Process (index, ++runId));
		}

		public void Kill ()
		{
			runId++;
			if (routine != null && host != null) host.StopCoroutine (routine);
			routine = null;
			if (running) Finish ();
		}

		// Skips the rest of the list: each remaining action's Skip(), routed by its End.
		public void Skip ()
		{
			if (!running) return;
			int i = current;
			runId++;
			if (routine != null && host != null) host.StopCoroutine (routine);
			routine = null;
			if (isPaused) Resume ();
			for (int steps = 0; i >= 0 && i < actions.Count && steps < 10000; steps++)
			{
				Action a = actions[i];
				if (a == null || !a.isEnabled) { i++; continue; }
				a.Skip ();
				a.isRunning = false;
				i = Next (a.End (actions), i);
			}
			Finish ();
		}

		public bool AreActionsRunning ()
		{
			return running;
		}

		public bool IsCurrentCutscene ()
		{
			return running;
		}

		public void Pause ()
		{
			if (!running || isPaused) return;
			isPaused = true;
			pausedControl = null;
			Action a = (current >= 0 && current < actions.Count) ? actions[current] : null;
			if (a == null) return;
			foreach (FieldInfo f in a.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object v = f.GetValue (a);
				AudioSource s = v as AudioSource;
				if (s == null && v is Component && (Component)v != null) s = ((Component)v).GetComponent<AudioSource> ();
				if (s == null && v is GameObject && (GameObject)v != null) s = ((GameObject)v).GetComponent<AudioSource> ();
				if (s != null && s.isPlaying)
				{
					s.Pause ();
					pausedControl = new PausedControl { audioSource = s };
					return;
				}
			}
		}

		public void Resume ()
		{
			if (!isPaused) return;
			isPaused = false;
			if (pausedControl != null && pausedControl.audioSource != null) pausedControl.audioSource.UnPause ();
			pausedControl = null;
		}

		IEnumerator Process (int i, int id)
		{
			if (triggerTime > 0f) yield return Wait (triggerTime);
			int frame = Time.frameCount, steps = 0;
			while (id == runId && i >= 0 && i < actions.Count)
			{
				Action a = actions[i];
				if (a == null || !a.isEnabled) { i++; continue; }
				current = i;
				a.isRunning = false;
				a.AssignValues (useParameters ? parameters : null);
				while (isPaused) yield return null;
				if (id != runId) yield break;
				float wait = a.Run ();
				if (wait != 0f)
				{
					while (a.isRunning && id == runId)
					{
						yield return Wait (wait);
						if (id != runId) yield break;
						wait = a.Run ();
					}
				}
				if (id != runId) yield break;
				a.isRunning = false;
				i = Next (a.End (actions), i);
				if (id != runId) yield break;
				// A chain of instant actions that loops back on itself waits a frame now and then.
				if (Time.frameCount != frame) { frame = Time.frameCount; steps = 0; }
				else if (++steps > 1000) yield return null;
			}
			if (id == runId)
			{
				routine = null;
				Finish ();
			}
		}

		IEnumerator Wait (float seconds)
		{
			float t = 0f;
			do
			{
				yield return null;
				if (!isPaused) t += Time.deltaTime;
			}
			while (t < seconds || isPaused);
		}

		int Next (ActionEnd end, int i)
		{
			if (end == null) return i + 1;
			switch (end.resultAction)
			{
				case ResultAction.Stop:
					return -1;
				case ResultAction.Skip:
					int k = (end.skipActionActual != null) ? actions.IndexOf (end.skipActionActual) : -1;
					return (k >= 0) ? k : end.skipAction;
				case ResultAction.RunCutscene:
					if (end.linkedAsset != null) end.linkedAsset.Interact ();
					else if (end.linkedCutscene != null)
					{
						if (end.linkedCutscene == this) return 0;
						end.linkedCutscene.Interact ();
					}
					return -1;
				default:
					return i + 1;
			}
		}

		void Finish ()
		{
			foreach (Action a in actions)
			{
				if (a != null) a.isRunning = false;
			}
			running = false;
			isPaused = false;
			pausedControl = null;
			current = -1;
			ActionListManager.Unregister (this);
			OnFinish ();
		}

		protected virtual void OnFinish () {}
	}

	public class Cutscene : ActionList {}

	public class Interaction : ActionList {}

	// Runs an asset's actions from a hidden scene object, which goes once they end.
	public class RuntimeActionList : ActionList
	{
		protected override void OnFinish ()
		{
			Destroy (gameObject);
		}
	}

	public class ActionListAsset : ScriptableObject
	{
		public List<Action> actions = new List<Action> ();
		public bool isSkippable = true;
		public ActionListType actionListType = ActionListType.PauseGameplay;
		public bool useParameters;
		public List<ActionParameter> parameters = new List<ActionParameter> ();

		public RuntimeActionList Interact ()
		{
			GameObject go = new GameObject (name);
			go.hideFlags = HideFlags.HideInHierarchy;
			RuntimeActionList list = go.AddComponent<RuntimeActionList> ();
			foreach (Action a in actions)
			{
				if (a != null) a.isAssetFile = true;
			}
			list.actions = new List<Action> (actions);
			list.isSkippable = isSkippable;
			list.actionListType = actionListType;
			list.useParameters = useParameters;
			list.parameters = parameters;
			list.Interact ();
			return list;
		}
	}

	// Runs lists whose own object is inactive.
	public class ActionListRunner : MonoBehaviour
	{
		static ActionListRunner instance;

		public static ActionListRunner Get ()
		{
			if (instance == null)
			{
				GameObject go = new GameObject ("ActionListRunner");
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad (go);
				instance = go.AddComponent<ActionListRunner> ();
			}
			return instance;
		}
	}

	/// <summary>
	/// In this stub the manager is a plain class that tracks running lists in a static list, and
	/// lists add and remove themselves as they start and finish. In Adventure Creator it is a
	/// component on the scene's game engine object, reached through KickStarter.
	/// </summary>
	public class ActionListManager
	{
		static readonly List<ActionList> active = new List<ActionList> ();
		internal static readonly ActionListManager instance = new ActionListManager ();

		internal static void Register (ActionList list)
		{
			if (!active.Contains (list)) active.Add (list);
		}

		internal static void Unregister (ActionList list)
		{
			active.Remove (list);
		}

		public bool IsListRunning (ActionList list)
		{
			return list != null && list.AreActionsRunning ();
		}

		public bool AreActionsRunning ()
		{
			active.RemoveAll (l => l == null);
			return active.Count > 0;
		}

		public bool IsGameplayBlocked ()
		{
			active.RemoveAll (l => l == null);
			return active.Exists (l => l.actionListType == ActionListType.PauseGameplay);
		}
	}

	// Runs its list when the player (or the set object) enters, stays in or leaves its trigger collider.
	public class AC_Trigger : ActionList
	{
		public int triggerType;
		public bool detectsPlayer = true;
		public GameObject obToDetect;

		public void TurnOn ()
		{
			Collider c = GetComponent<Collider> ();
			if (c != null) c.enabled = true;
		}

		public void TurnOff ()
		{
			Collider c = GetComponent<Collider> ();
			if (c != null) c.enabled = false;
		}

		bool Detects (Collider other)
		{
			if (other == null) return false;
			if (detectsPlayer) return other.CompareTag ("Player");
			return other.gameObject == obToDetect;
		}

		void OnTriggerEnter (Collider other)
		{
			if (triggerType == 0 && Detects (other)) Interact ();
		}

		void OnTriggerStay (Collider other)
		{
			if (triggerType == 1 && Detects (other) && !AreActionsRunning ()) Interact ();
		}

		void OnTriggerExit (Collider other)
		{
			if (triggerType == 2 && Detects (other)) Interact ();
		}
	}
}
