// Stand-in for InControl's InputDevice and InputManager: devices hold controls set by the host or a test; the active one is the last moved.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice("None");
		internal static long changeCounter;

		public string Name;
		internal long LastChangeOrder;
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public InputDevice(string name)
		{
			Name = name;
		}

		/// <summary>
		/// Asking for a control the device lacks creates a new one and keeps it, so every control
		/// type gives a control that can be set. InControl instead returns its shared null control
		/// for a control a device does not have.
		/// </summary>
		public InputControl GetControl(InputControlType type)
		{
			InputControl c;
			if (!controls.TryGetValue(type, out c))
			{
				c = new InputControl(this, type);
				controls[type] = c;
			}
			return c;
		}

		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
		public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
		public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
		public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }
		public InputControl Command { get { return GetControl(InputControlType.Command); } }
		public InputControl DPadUp { get { return GetControl(InputControlType.DPadUp); } }
		public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }
		public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }
		public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }
		public InputControl LeftStickUp { get { return GetControl(InputControlType.LeftStickUp); } }
		public InputControl LeftStickDown { get { return GetControl(InputControlType.LeftStickDown); } }
		public InputControl LeftStickLeft { get { return GetControl(InputControlType.LeftStickLeft); } }
		public InputControl LeftStickRight { get { return GetControl(InputControlType.LeftStickRight); } }
	}

	public static class InputManager
	{
		static readonly List<InputDevice> devices = new List<InputDevice>();

		public static ReadOnlyCollection<InputDevice> Devices { get { return devices.AsReadOnly(); } }

		// The attached device moved most recently (the last attached on a tie); the Null device when none is attached.
		public static InputDevice ActiveDevice
		{
			get
			{
				InputDevice best = null;
				foreach (InputDevice d in devices)
				{
					if (best == null || d.LastChangeOrder >= best.LastChangeOrder) best = d;
				}
				return best ?? InputDevice.Null;
			}
		}

		public static void AttachDevice(InputDevice device)
		{
			if (!devices.Contains(device)) devices.Add(device);
		}

		public static void DetachDevice(InputDevice device)
		{
			devices.Remove(device);
		}
	}
}
