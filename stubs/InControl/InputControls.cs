// Stand-in for InControl's OneAxisInputControl, TwoAxisInputControl and InputControl: a value this frame and last frame, and the pressed state they give.
using UnityEngine;

namespace InControl
{
	public abstract class OneAxisInputControl
	{
		public float StateThreshold = 0f;

		protected abstract float Read(bool lastFrame);

		public float Value { get { return Read(false); } }
		public float LastValue { get { return Read(true); } }
		public bool IsPressed { get { return Mathf.Abs(Value) > StateThreshold; } }
		public bool WasPressed { get { return IsPressed && !(Mathf.Abs(LastValue) > StateThreshold); } }
		public bool WasReleased { get { return !IsPressed && Mathf.Abs(LastValue) > StateThreshold; } }
	}

	public abstract class TwoAxisInputControl
	{
		protected abstract Vector2 Read(bool lastFrame);

		public Vector2 Value { get { return Read(false); } }
		public Vector2 LastValue { get { return Read(true); } }
		public float X { get { return Value.x; } }
		public float Y { get { return Value.y; } }
		public bool IsPressed { get { return Value != Vector2.zero; } }
		public bool WasPressed { get { return IsPressed && LastValue == Vector2.zero; } }
		public bool WasReleased { get { return !IsPressed && LastValue != Vector2.zero; } }
	}

	// One control of a device (a button, or one direction of a stick or pad, 0..1).
	public class InputControl : OneAxisInputControl
	{
		public readonly InputControlType Target;
		internal readonly InputDevice Device;
		float value, previous;
		int changedFrame = int.MinValue / 2;

		internal InputControl(InputDevice device, InputControlType target)
		{
			Device = device;
			Target = target;
		}

		// Stand-in only: the host or a test moves the control; as with the engine's keys, the next frame sees the old value as LastValue.
		public void SetValue(float v)
		{
			if (v == value) return;
			if (Time.frameCount != changedFrame) previous = value;
			value = v;
			changedFrame = Time.frameCount;
			Device.LastChangeOrder = ++InputDevice.changeCounter;
		}

		protected override float Read(bool lastFrame)
		{
			return lastFrame && Time.frameCount == changedFrame + 1 ? previous : value;
		}
	}
}
