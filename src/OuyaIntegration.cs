/*
 * Static helpers fetch a single instance and map a button name to its InControl action. The two
 * Interaction buttons also answer mouse buttons. Update refreshes the touch and pad flags and
 * resets idleTime on any input. Otherwise it adds unscaled time.
 */
using UnityEngine;
using InControl;

// The game's logical input over keyboard and mouse, pad and touch: buttons "InteractionA/B", "PressA/B", "ToggleFPS"
// and axes "CursorHorizontal/Vertical", with the idle time since the last input.
public class OuyaIntegration : MonoBehaviour
{
	static OuyaIntegration instance;

	public bool isTouchUI;
	public bool isTouching;
	public bool isJoystickConnected;
	public float idleTime;

	PlayerActions _actions;

	/// <summary>
	/// Uses a scene instance if one exists, else creates a persistent object, so the helpers need
	/// no scene setup.
	/// </summary>
	public static OuyaIntegration GetInstance ()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<OuyaIntegration> ();
			if (instance == null)
			{
				GameObject go = new GameObject ("OuyaIntegration");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<OuyaIntegration> ();
			}
		}
		return instance;
	}

	/// <summary>
	/// Built once on first use: a key and a pad button for each button, the right stick for the
	/// four look directions.
	/// </summary>
	PlayerActions Actions
	{
		get
		{
			if (_actions == null)
			{
				_actions = new PlayerActions ();
				_actions.InteractionA.AddDefaultBinding (Key.E);
				_actions.InteractionA.AddDefaultBinding (InputControlType.Action1);
				_actions.InteractionB.AddDefaultBinding (Key.Q);
				_actions.InteractionB.AddDefaultBinding (InputControlType.Action2);
				_actions.PressA.AddDefaultBinding (Key.Space);
				_actions.PressA.AddDefaultBinding (InputControlType.Action3);
				_actions.PressB.AddDefaultBinding (Key.LeftShift);
				_actions.PressB.AddDefaultBinding (InputControlType.Action4);
				_actions.ToggleFPS.AddDefaultBinding (Key.F);
				_actions.LookLeft.AddDefaultBinding (InputControlType.RightStickLeft);
				_actions.LookRight.AddDefaultBinding (InputControlType.RightStickRight);
				_actions.LookUp.AddDefaultBinding (InputControlType.RightStickUp);
				_actions.LookDown.AddDefaultBinding (InputControlType.RightStickDown);
			}
			return _actions;
		}
	}

	/// <summary>
	/// An unknown name gives null. MouseButton also gives -1 for it, so GetButton and GetButtonDown
	/// report false.
	/// </summary>
	PlayerAction GetAction (string buttonName)
	{
		switch (buttonName)
		{
		case "InteractionA": return Actions.InteractionA;
		case "InteractionB": return Actions.InteractionB;
		case "PressA": return Actions.PressA;
		case "PressB": return Actions.PressB;
		case "ToggleFPS": return Actions.ToggleFPS;
		}
		return null;
	}

	static int MouseButton (string buttonName)
	{
		// InteractionA is the left mouse button (0) and InteractionB the right (1); the other
		// names have no mouse button.
		return buttonName == "InteractionA" ? 0 : buttonName == "InteractionB" ? 1 : -1;
	}

	public static bool GetButtonDown (string buttonName)
	{
		PlayerAction a = GetInstance ().GetAction (buttonName);
		int mouse = MouseButton (buttonName);
		return (a != null && a.WasPressed) || (mouse >= 0 && Input.GetMouseButtonDown (mouse));
	}

	public static bool GetButton (string buttonName)
	{
		PlayerAction a = GetInstance ().GetAction (buttonName);
		int mouse = MouseButton (buttonName);
		return (a != null && a.IsPressed) || (mouse >= 0 && Input.GetMouseButton (mouse));
	}

	public static float GetAxis (string axisName)
	{
		OuyaIntegration o = GetInstance ();
		if (axisName == "CursorHorizontal")
			return Mathf.Clamp (Input.GetAxis ("Mouse X") + o.Actions.Look.X, -1f, 1f);
		if (axisName == "CursorVertical")
			return Mathf.Clamp (Input.GetAxis ("Mouse Y") + o.Actions.Look.Y, -1f, 1f);
		return Input.GetAxis (axisName);
	}

	public void ResetIdleTimer ()
	{
		idleTime = 0f;
	}

	void Update ()
	{
		isTouchUI = Application.isMobilePlatform;
		isTouching = Input.touchCount > 0;
		isJoystickConnected = InputManager.Devices.Count > 0;
		// On a pad, only the Interaction buttons and the look stick count. Keys and mouse buttons
		// count through Input.anyKey.
		bool anyInput = Input.anyKey || isTouching || Input.GetAxis ("Mouse X") != 0f || Input.GetAxis ("Mouse Y") != 0f
			|| Actions.InteractionA.IsPressed || Actions.InteractionB.IsPressed || Actions.Look.IsPressed;
		if (anyInput)
			idleTime = 0f;
		else
			idleTime += Time.unscaledDeltaTime;
	}
}
