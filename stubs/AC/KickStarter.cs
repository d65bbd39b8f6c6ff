// Stand-in for Adventure Creator's KickStarter, AdvGame, References, managers, StateHandler, MainCamera and RuntimeVariables/GVar.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	public enum GameState { Normal, Cutscene, DialogOptions, Paused }
	public enum MenuOrientation { Horizontal, Vertical }
	public enum VariableType { Boolean, Integer, String, Float }

	// Scene components are found once and kept until destroyed; the persistent engine is made when missing.
	public static class KickStarter
	{
		static Player _player;
		static PlayerInput _playerInput;
		static PlayerInteraction _playerInteraction;
		static MainCamera _mainCamera;
		static StateHandler _stateHandler;
		static RuntimeVariables _runtimeVariables;
		static TDCFPS _sysazaFPS;

		public static Player player { get { return Find (ref _player); } }
		public static PlayerInput playerInput { get { return Find (ref _playerInput); } }
		public static PlayerInteraction playerInteraction { get { return Find (ref _playerInteraction); } }
		public static MainCamera mainCamera { get { return Find (ref _mainCamera); } }
		public static SettingsManager settingsManager { get { return AdvGame.GetReferences ().settingsManager; } }
		public static CursorManager cursorManager { get { return AdvGame.GetReferences ().cursorManager; } }
		public static ActionListManager actionListManager { get { return ActionListManager.instance; } }
		public static StateHandler stateHandler { get { return PersistentEngine (ref _stateHandler); } }
		public static RuntimeVariables runtimeVariables { get { return PersistentEngine (ref _runtimeVariables); } }

		public static TDCFPS sysazaFPS
		{
			get { return Find (ref _sysazaFPS); }
			set { _sysazaFPS = value; }
		}

		static T Find<T> (ref T cached) where T : Object
		{
			if (cached == null) cached = Object.FindObjectOfType<T> ();
			return cached;
		}

		static T PersistentEngine<T> (ref T cached) where T : Component
		{
			if (Find (ref cached) != null) return cached;
			GameObject go = new GameObject ("PersistentEngine");
			go.tag = "PersistentEngine";
			Object.DontDestroyOnLoad (go);
			go.AddComponent<StateHandler> ();
			go.AddComponent<RuntimeVariables> ();
			cached = go.GetComponent<T> ();
			return cached;
		}

		internal static void ClearCache ()
		{
			_player = null;
			_playerInput = null;
			_playerInteraction = null;
			_mainCamera = null;
			_sysazaFPS = null;
		}
	}

	public class References : ScriptableObject
	{
		public SettingsManager settingsManager;
		public CursorManager cursorManager;
		public VariablesManager variablesManager;
	}

	public class SettingsManager : ScriptableObject
	{
		public string hotspotLayer = "Default";
		public string deactivatedLayer = "Ignore Raycast";
		public float hotspotRaycastLength = 100f;
		public bool forceAspectRatio;
	}

	[System.Serializable]
	public class CursorIcon
	{
		public int id;
		public string label = "";
		public Texture2D texture;
	}

	public class CursorManager : ScriptableObject
	{
		public List<CursorIcon> cursorIcons = new List<CursorIcon> ();
	}

	public class VariablesManager : ScriptableObject
	{
		public List<GVar> vars = new List<GVar> ();
	}

	public static class AdvGame
	{
		static References references;

		public static References GetReferences ()
		{
			if (references == null)
			{
				references = ScriptableObject.CreateInstance<References> ();
				references.settingsManager = ScriptableObject.CreateInstance<SettingsManager> ();
				references.cursorManager = ScriptableObject.CreateInstance<CursorManager> ();
				references.variablesManager = ScriptableObject.CreateInstance<VariablesManager> ();
			}
			return references;
		}

		// Progress 0..1 of a transition that began at startT and lasts deltaT seconds of game time.
		public static float Interpolate (float startT, float deltaT, MoveMethod moveMethod, AnimationCurve timeCurve)
		{
			float t = (deltaT <= 0f) ? 1f : Mathf.Clamp01 ((Time.time - startT) / deltaT);
			switch (moveMethod)
			{
				case MoveMethod.Smooth:
				case MoveMethod.Curved:
					return -0.5f * (Mathf.Cos (Mathf.PI * t) - 1f);
				case MoveMethod.EaseIn:
					return 1f - Mathf.Cos (t * Mathf.PI * 0.5f);
				case MoveMethod.EaseOut:
					return Mathf.Sin (t * Mathf.PI * 0.5f);
				case MoveMethod.CustomCurve:
					return (timeCurve != null) ? timeCurve.Evaluate (t) : t;
				default:
					return t;
			}
		}
	}

	// The game state: Paused while paused, Cutscene while a gameplay-blocking list runs, else Normal.
	public class StateHandler : MonoBehaviour
	{
		bool isPaused;

		public GameState gameState
		{
			get
			{
				if (isPaused) return GameState.Paused;
				return ActionListManager.instance.IsGameplayBlocked () ? GameState.Cutscene : GameState.Normal;
			}
		}

		public void PauseGame ()
		{
			isPaused = true;
		}

		public void RestoreLastNonPausedState ()
		{
			isPaused = false;
		}

		public void OnLevelWasLoaded ()
		{
			KickStarter.ClearCache ();
		}
	}

	public class MainCamera : MonoBehaviour
	{
		public Texture2D fadeTexture;
		public float borderWidth;
		public MenuOrientation borderOrientation = MenuOrientation.Horizontal;
		public float fadeAlpha;

		float fadeStartTime, fadeDuration, fadeFrom, fadeTo;
		float shakeIntensity, shakeStartIntensity, shakeDuration, shakeStartTime;
		bool shakeDampen;
		Vector3 shakeOffset;

		public void FadeOut (float duration)
		{
			StartFade (1f, duration);
		}

		public void FadeIn (float duration)
		{
			StartFade (0f, duration);
		}

		void StartFade (float to, float duration)
		{
			fadeFrom = fadeAlpha;
			fadeTo = to;
			fadeStartTime = Time.time;
			fadeDuration = Mathf.Max (0f, duration);
			if (fadeDuration == 0f) fadeAlpha = to;
		}

		public bool isFading ()
		{
			return fadeAlpha != fadeTo;
		}

		public void PauseGame ()
		{
			KickStarter.stateHandler.PauseGame ();
		}

		public void Shake (float intensity, float duration, bool dampenMovement)
		{
			shakeStartIntensity = shakeIntensity = intensity;
			shakeDuration = duration;
			shakeStartTime = Time.time;
			shakeDampen = dampenMovement;
		}

		void LateUpdate ()
		{
			if (fadeAlpha != fadeTo) fadeAlpha = Mathf.Lerp (fadeFrom, fadeTo, AdvGame.Interpolate (fadeStartTime, fadeDuration, MoveMethod.Linear, null));
			transform.localPosition -= shakeOffset;
			shakeOffset = Vector3.zero;
			if (shakeIntensity <= 0f) return;
			float left = 1f - AdvGame.Interpolate (shakeStartTime, shakeDuration, MoveMethod.Linear, null);
			shakeIntensity = (left <= 0f) ? 0f : shakeDampen ? shakeStartIntensity * left : shakeStartIntensity;
			float r = shakeIntensity * 0.1f;
			shakeOffset = new Vector3 (Random.Range (-r, r), Random.Range (-r, r), Random.Range (-r, r));
			transform.localPosition += shakeOffset;
		}
	}

	[System.Serializable]
	public class GVar
	{
		public int id;
		public string label = "";
		public VariableType type;
		public int val;
		public float floatVal;
		public string textVal = "";

		public GVar () {}

		public GVar (GVar other)
		{
			id = other.id;
			label = other.label;
			type = other.type;
			val = other.val;
			floatVal = other.floatVal;
			textVal = other.textVal;
		}
	}

	// The global variables at run time, copied from the variables manager's defaults on Awake.
	public class RuntimeVariables : MonoBehaviour
	{
		public List<GVar> globalVars = new List<GVar> ();

		public void Awake ()
		{
			globalVars = new List<GVar> ();
			foreach (GVar v in AdvGame.GetReferences ().variablesManager.vars)
			{
				if (v != null) globalVars.Add (new GVar (v));
			}
		}

		static GVar GetVariable (int id)
		{
			RuntimeVariables r = KickStarter.runtimeVariables;
			if (r != null)
			{
				foreach (GVar v in r.globalVars)
				{
					if (v != null && v.id == id) return v;
				}
			}
			Debug.LogWarning ("Global variable " + id + " not found");
			return null;
		}

		public static void SetIntegerValue (int id, int value)
		{
			GVar v = GetVariable (id);
			if (v != null) v.val = value;
		}

		public static void SetBooleanValue (int id, bool value)
		{
			GVar v = GetVariable (id);
			if (v != null) v.val = value ? 1 : 0;
		}

		public static bool GetBooleanValue (int id)
		{
			GVar v = GetVariable (id);
			return v != null && v.val == 1;
		}

		public static void SetStringValue (int id, string value)
		{
			GVar v = GetVariable (id);
			if (v != null) v.textVal = value;
		}
	}
}
