// Stand-in for Adventure Creator's Action base, ActionEnd, ActionCheck, ActionCheckMultiple, ActionParameter and ActionSendMessage.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	public enum ResultAction { Continue, Stop, Skip, RunCutscene }
	public enum ParameterType { GameObject, InventoryItem, GlobalVariable, LocalVariable, String, Float, Integer, Boolean, UnityObject }

	[System.Serializable]
	public class ActionParameter
	{
		public int ID;
		public string label = "";
		public ParameterType parameterType = ParameterType.GameObject;
		public int intValue = -1;
		public float floatValue;
		public string stringValue = "";
		public GameObject gameObject;
		public Object objectValue;
	}

	[System.Serializable]
	public class ActionEnd
	{
		public ResultAction resultAction = ResultAction.Continue;
		public int skipAction = -1;
		public Action skipActionActual;
		public Cutscene linkedCutscene;
		public ActionListAsset linkedAsset;

		public ActionEnd () {}
		public ActionEnd (ResultAction _resultAction, int _skipAction = -1) { resultAction = _resultAction; skipAction = _skipAction; }
	}

	[System.Serializable]
	public class Action : ScriptableObject
	{
		public int id;
		public string title = "";
		public string category = "";
		public bool isDisplayed;
		public bool isEnabled = true;
		public bool isRunning;
		public bool willWait;
		public float defaultPauseTime = 0.1f;
		public bool isAssetFile;
		public int numSockets = 1;
		public ResultAction endAction = ResultAction.Continue;
		public int skipAction = -1;
		public Action skipActionActual;
		public Cutscene linkedCutscene;
		public ActionListAsset linkedAsset;

		public virtual float Run ()
		{
			return 0f;
		}

		public virtual void Skip ()
		{
			Run ();
		}

		public virtual ActionEnd End (List<Action> actions)
		{
			return GenerateActionEnd (endAction, linkedAsset, linkedCutscene, skipAction, skipActionActual, actions);
		}

		public virtual void AssignValues (List<ActionParameter> parameters) {}

		protected ActionEnd GenerateActionEnd (ResultAction _resultAction, ActionListAsset _linkedAsset, Cutscene _linkedCutscene, int _skipAction, Action _skipActionActual, List<Action> _actions)
		{
			ActionEnd end = new ActionEnd (_resultAction, _skipAction);
			if (_resultAction == ResultAction.RunCutscene)
			{
				end.linkedAsset = _linkedAsset;
				end.linkedCutscene = _linkedCutscene;
			}
			else if (_resultAction == ResultAction.Skip && _skipActionActual != null && _actions != null && _actions.Contains (_skipActionActual))
			{
				end.skipActionActual = _skipActionActual;
				end.skipAction = _actions.IndexOf (_skipActionActual);
			}
			return end;
		}

		protected ActionEnd GenerateStopActionEnd ()
		{
			return new ActionEnd (ResultAction.Stop);
		}

		// A GameObject parameter wins, then the constant ID of a scene object, then the field as set.
		protected T AssignFile<T> (List<ActionParameter> parameters, int _parameterID, int _constantID, T field) where T : Component
		{
			if (parameters != null && _parameterID >= 0)
			{
				foreach (ActionParameter p in parameters)
				{
					if (p != null && p.ID == _parameterID && p.parameterType == ParameterType.GameObject && p.gameObject != null)
						return p.gameObject.GetComponent<T> ();
				}
			}
			if (_constantID != 0)
			{
				T found = Serializer.returnComponent<T> (_constantID);
				if (found != null) return found;
			}
			return field;
		}
	}

	[System.Serializable]
	public class ActionCheck : Action
	{
		public ResultAction resultActionTrue = ResultAction.Continue;
		public ResultAction resultActionFail = ResultAction.Stop;
		public int skipActionTrue = -1, skipActionFail = -1;
		public Action skipActionTrueActual, skipActionFailActual;
		public Cutscene linkedCutsceneTrue, linkedCutsceneFail;
		public ActionListAsset linkedAssetTrue, linkedAssetFail;

		public ActionCheck ()
		{
			numSockets = 2;
		}

		public virtual bool CheckCondition ()
		{
			return false;
		}

		public override ActionEnd End (List<Action> actions)
		{
			return ProcessResult (CheckCondition (), actions);
		}

		protected ActionEnd ProcessResult (bool result, List<Action> actions)
		{
			if (result) return GenerateActionEnd (resultActionTrue, linkedAssetTrue, linkedCutsceneTrue, skipActionTrue, skipActionTrueActual, actions);
			return GenerateActionEnd (resultActionFail, linkedAssetFail, linkedCutsceneFail, skipActionFail, skipActionFailActual, actions);
		}
	}

	[System.Serializable]
	public class ActionCheckMultiple : Action
	{
		public List<ActionEnd> endings = new List<ActionEnd> ();

		// Socket i follows endings[i]; a socket without an ending continues, one out of range stops.
		protected ActionEnd ProcessResult (int i, List<Action> actions)
		{
			if (i < 0 || i >= Mathf.Max (numSockets, endings.Count)) return GenerateStopActionEnd ();
			if (i >= endings.Count || endings[i] == null) return new ActionEnd ();
			ActionEnd e = endings[i];
			return GenerateActionEnd (e.resultAction, e.linkedAsset, e.linkedCutscene, e.skipAction, e.skipActionActual, actions);
		}
	}

	[System.Serializable]
	public class ActionSendMessage : Action
	{
		public enum MessageToSend { TurnOn, TurnOff, Interact, Kill, Custom }
		public bool isPlayer;
		public GameObject linkedObject;
		public bool affectChildren;
		public MessageToSend messageToSend;
		public string customMessage = "";
		public bool sendValue;
		public int customValue;

		public ActionSendMessage ()
		{
			isDisplayed = true;
			title = "Object: Send message";
		}

		public override float Run ()
		{
			GameObject target = linkedObject;
			if (isPlayer && KickStarter.player != null) target = KickStarter.player.gameObject;
			if (target == null) return 0f;
			string message = (messageToSend == MessageToSend.Custom) ? customMessage : messageToSend.ToString ();
			if (affectChildren)
			{
				if (sendValue) target.BroadcastMessage (message, customValue, SendMessageOptions.DontRequireReceiver);
				else target.BroadcastMessage (message, SendMessageOptions.DontRequireReceiver);
			}
			else if (sendValue) target.SendMessage (message, customValue, SendMessageOptions.DontRequireReceiver);
			else target.SendMessage (message, SendMessageOptions.DontRequireReceiver);
			return 0f;
		}
	}
}
