// Stand-in for InControl's PlayerActionSet, PlayerAction, PlayerOneAxisAction and PlayerTwoAxisAction: actions read their key bindings from the engine's Input and their control bindings from InputManager.ActiveDevice.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		public bool Enabled = true;
		readonly List<PlayerAction> actions = new List<PlayerAction>();

		protected PlayerAction CreatePlayerAction(string name)
		{
			PlayerAction a = new PlayerAction(name, this);
			actions.Add(a);
			return a;
		}

		protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction)
		{
			return new PlayerOneAxisAction(this, negativeAction, positiveAction);
		}

		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			return new PlayerTwoAxisAction(this, negativeX, positiveX, negativeY, positiveY);
		}

		public void Destroy()
		{
			Enabled = false;
			foreach (PlayerAction a in actions) a.ClearBindings();
		}
	}

	public class PlayerAction : OneAxisInputControl
	{
		public readonly string Name;
		public readonly PlayerActionSet Owner;
		readonly List<Key[]> keyBindings = new List<Key[]>();
		readonly List<InputControlType> controlBindings = new List<InputControlType>();
		static readonly Dictionary<Key, KeyCode> keyCodes = new Dictionary<Key, KeyCode>();

		public PlayerAction(string name, PlayerActionSet owner)
		{
			Name = name;
			Owner = owner;
		}

		// Several keys make one combination: all of them must be held.
		public void AddDefaultBinding(params Key[] keys)
		{
			if (keys.Length > 0) keyBindings.Add(keys);
		}

		public void AddDefaultBinding(InputControlType control)
		{
			if (!controlBindings.Contains(control)) controlBindings.Add(control);
		}

		public void ClearBindings()
		{
			keyBindings.Clear();
			controlBindings.Clear();
		}

		protected override float Read(bool lastFrame)
		{
			if (Owner != null && !Owner.Enabled) return 0f;
			float v = 0f;
			foreach (Key[] combo in keyBindings)
			{
				bool held = true;
				foreach (Key k in combo) held &= KeyHeld(k, lastFrame);
				if (held) v = 1f;
			}
			InputDevice device = InputManager.ActiveDevice;
			foreach (InputControlType t in controlBindings)
			{
				InputControl c = device.GetControl(t);
				v = Mathf.Max(v, Mathf.Clamp01(lastFrame ? c.LastValue : c.Value));
			}
			return v;
		}

		static bool KeyHeld(Key key, bool lastFrame)
		{
			KeyCode code;
			if (!keyCodes.TryGetValue(key, out code))
			{
				if (!Enum.TryParse<KeyCode>(key.ToString(), out code)) code = KeyCode.None;
				keyCodes[key] = code;
			}
			if (code == KeyCode.None) return false;
			if (!lastFrame) return Input.GetKey(code);
			// Last frame's state is inferred from this frame's key events (held but not just
			// pressed, or just released); InControl keeps the value it read on its previous update
			// instead.
			return (Input.GetKey(code) && !Input.GetKeyDown(code)) || Input.GetKeyUp(code);
		}
	}

	// Positive action minus negative action.
	public class PlayerOneAxisAction : OneAxisInputControl
	{
		readonly PlayerActionSet owner;
		readonly PlayerAction negative, positive;

		internal PlayerOneAxisAction(PlayerActionSet owner, PlayerAction negativeAction, PlayerAction positiveAction)
		{
			this.owner = owner;
			negative = negativeAction;
			positive = positiveAction;
		}

		protected override float Read(bool lastFrame)
		{
			if (!owner.Enabled) return 0f;
			return lastFrame ? positive.LastValue - negative.LastValue : positive.Value - negative.Value;
		}
	}

	public class PlayerTwoAxisAction : TwoAxisInputControl
	{
		readonly PlayerActionSet owner;
		readonly PlayerAction left, right, down, up;

		internal PlayerTwoAxisAction(PlayerActionSet owner, PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			this.owner = owner;
			left = negativeX;
			right = positiveX;
			down = negativeY;
			up = positiveY;
		}

		protected override Vector2 Read(bool lastFrame)
		{
			if (!owner.Enabled) return Vector2.zero;
			if (lastFrame) return new Vector2(right.LastValue - left.LastValue, up.LastValue - down.LastValue);
			return new Vector2(right.Value - left.Value, up.Value - down.Value);
		}
	}
}
