// Stand-in for UnityEngine.UI value controls: Toggle, ToggleGroup and Slider, raising onValueChanged as Unity does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None = 0, Fade = 1 }

		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		[SerializeField] ToggleGroup m_Group;
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;

		protected Toggle() { }

		public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); PlayEffect(true); } }
		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
			PlayEffect(true);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			if (setMemberValue) m_Group = newGroup;
			if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
			if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
		}

		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			// Unity also requires the group itself to be active and enabled before it applies the
			// group rules. This stub checks only that the toggle is active, so a disabled group
			// still forces the toggle on and turns the others off.
			if (m_Group != null && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			PlayEffect(toggleTransition == ToggleTransition.None);
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}

		void PlayEffect(bool instant)
		{
			if (graphic == null) return;
			graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
		}

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			InternalToggle();
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> m_Toggles = new List<Toggle>();

		protected ToggleGroup() { }

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		protected override void Start()
		{
			EnsureValidState();
			base.Start();
		}

		public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }

		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			if (toggle == null || !m_Toggles.Contains(toggle))
				throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", new object[] { toggle, this }));
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t == toggle) continue;
				if (sendCallback) t.isOn = false;
				else t.SetIsOnWithoutNotify(false);
			}
		}

		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }

		public void EnsureValidState()
		{
			// When more than one toggle is on, Unity's version also turns off every one after the
			// first. This stub only switches the first toggle on when none is on.
			if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
			{
				m_Toggles[0].isOn = true;
				NotifyToggleOn(m_Toggles[0]);
			}
		}

		public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.FindAll(t => t.isOn); }

		public void SetAllTogglesOff() { SetAllTogglesOff(true); }

		public void SetAllTogglesOff(bool sendCallback)
		{
			bool old = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (sendCallback) t.isOn = false;
				else t.SetIsOnWithoutNotify(false);
			}
			m_AllowSwitchOff = old;
		}
	}

	/// <summary>
	/// Unity's Slider also handles pointer presses and drags. This stub has no drag handling, so
	/// the value changes only through code, the value properties and OnMove.
	/// </summary>
	public class Slider : Selectable
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] RectTransform m_FillRect;
		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		protected Slider() { }

		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; UpdateVisuals(); } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }
		public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); UpdateVisuals(); } }
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); UpdateVisuals(); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); UpdateVisuals(); } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}

		float stepSize { get { return m_WholeNumbers ? 1f : (maxValue - minValue) * 0.1f; } }
		int axis { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1; } }
		bool reverseValue { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }

		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

		protected override void OnEnable()
		{
			base.OnEnable();
			Set(m_Value, false);
			UpdateVisuals();
		}

		float ClampValue(float input)
		{
			float v = Mathf.Clamp(input, minValue, maxValue);
			return m_WholeNumbers ? Mathf.Round(v) : v;
		}

		protected virtual void Set(float input) { Set(input, true); }

		protected virtual void Set(float input, bool sendCallback)
		{
			float v = ClampValue(input);
			if (m_Value == v) return;
			m_Value = v;
			UpdateVisuals();
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}

		void UpdateVisuals()
		{
			float n = normalizedValue;
			if (m_FillRect != null)
			{
				Vector2 min = Vector2.zero, max = Vector2.one;
				Image fill = m_FillRect.GetComponent<Image>();
				if (fill != null && fill.type == Image.Type.Filled) fill.fillAmount = n;
				else if (axis == 0) { if (reverseValue) min.x = 1f - n; else max.x = n; }
				else { if (reverseValue) min.y = 1f - n; else max.y = n; }
				m_FillRect.anchorMin = min;
				m_FillRect.anchorMax = max;
			}
			if (m_HandleRect != null)
			{
				Vector2 min = Vector2.zero, max = Vector2.one;
				float h = reverseValue ? 1f - n : n;
				if (axis == 0) min.x = max.x = h; else min.y = max.y = h;
				m_HandleRect.anchorMin = min;
				m_HandleRect.anchorMax = max;
			}
		}

		public override void OnMove(AxisEventData eventData)
		{
			MoveDirection d = eventData.moveDir;
			Selectable next = d == MoveDirection.Left ? FindSelectableOnLeft() : d == MoveDirection.Right ? FindSelectableOnRight()
				: d == MoveDirection.Up ? FindSelectableOnUp() : d == MoveDirection.Down ? FindSelectableOnDown() : null;
			bool onAxis = d != MoveDirection.None && (d == MoveDirection.Left || d == MoveDirection.Right) == (axis == 0);
			if (!IsActive() || !IsInteractable() || !onAxis || next != null)
			{
				base.OnMove(eventData);
				return;
			}
			bool up = d == MoveDirection.Right || d == MoveDirection.Up;
			if (reverseValue) up = !up;
			Set(up ? value + stepSize : value - stepSize);
		}

		public override Selectable FindSelectableOnLeft() { return navigation.mode == Navigation.Mode.Automatic && axis == 0 ? null : base.FindSelectableOnLeft(); }
		public override Selectable FindSelectableOnRight() { return navigation.mode == Navigation.Mode.Automatic && axis == 0 ? null : base.FindSelectableOnRight(); }
		public override Selectable FindSelectableOnUp() { return navigation.mode == Navigation.Mode.Automatic && axis == 1 ? null : base.FindSelectableOnUp(); }
		public override Selectable FindSelectableOnDown() { return navigation.mode == Navigation.Mode.Automatic && axis == 1 ? null : base.FindSelectableOnDown(); }
	}
}
