// Stand-in for UnityEngine.UI selectables: Navigation, ColorBlock, Selectable (state transitions, navigation search), Button.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		[Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		public Mode mode;
		public bool wrapAround;
		public Selectable selectOnUp;
		public Selectable selectOnDown;
		public Selectable selectOnLeft;
		public Selectable selectOnRight;

		public static Navigation defaultNavigation { get { Navigation n = new Navigation(); n.mode = Mode.Automatic; return n; } }
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color selectedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.normalColor = new Color(1f, 1f, 1f, 1f);
				c.highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
				c.pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f);
				c.selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
				c.disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f);
				c.colorMultiplier = 1f;
				c.fadeDuration = 0.1f;
				return c;
			}
		}
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite;
		public Sprite pressedSprite;
		public Sprite selectedSprite;
		public Sprite disabledSprite;
	}

	[Serializable]
	public class AnimationTriggers
	{
		public string normalTrigger = "Normal";
		public string highlightedTrigger = "Highlighted";
		public string pressedTrigger = "Pressed";
		public string selectedTrigger = "Selected";
		public string disabledTrigger = "Disabled";
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
		protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Selected = 3, Disabled = 4 }

		static readonly List<Selectable> s_Selectables = new List<Selectable>();
		public static Selectable[] allSelectablesArray { get { return s_Selectables.ToArray(); } }
		public static List<Selectable> allSelectables { get { return s_Selectables; } }
		public static int allSelectableCount { get { return s_Selectables.Count; } }

		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		bool isPointerInside, isPointerDown, hasSelection;

		protected Selectable() { }

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
		public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; OnSetProperty(); } }
		// Unset, the target is the object's own Graphic, as the editor assigns when a Selectable is added to a scene.
		public Graphic targetGraphic { get { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
		public Image image { get { return targetGraphic as Image; } set { m_TargetGraphic = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
				OnSetProperty();
			}
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable && CanvasGroup.GroupsAllowInteraction(gameObject);
		}

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable()) return SelectionState.Disabled;
				if (isPointerDown) return SelectionState.Pressed;
				if (hasSelection) return SelectionState.Selected;
				if (isPointerInside) return SelectionState.Highlighted;
				return SelectionState.Normal;
			}
		}

		protected override void Awake()
		{
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_Selectables.Add(this);
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) hasSelection = true;
			isPointerDown = false;
			DoStateTransition(currentSelectionState, true);
		}

		protected override void OnDisable()
		{
			s_Selectables.Remove(this);
			InstantClearState();
			base.OnDisable();
		}

		void OnSetProperty()
		{
			if (isActiveAndEnabled) DoStateTransition(currentSelectionState, false);
		}

		protected virtual void InstantClearState()
		{
			isPointerInside = isPointerDown = hasSelection = false;
			// Unity's Selectable also fires the normal animation trigger here when the transition
			// is Animation, but this stub clears only tint and sprite and leaves the Animator
			// untouched.
			if (m_Transition == Transition.ColorTint) StartColorTween(Color.white, true);
			else if (m_Transition == Transition.SpriteSwap) DoSpriteSwap(null);
		}

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (!gameObject.activeInHierarchy) return;
			Color tint;
			Sprite sprite;
			string trigger;
			switch (state)
			{
				case SelectionState.Highlighted: tint = m_Colors.highlightedColor; sprite = m_SpriteState.highlightedSprite; trigger = m_AnimationTriggers.highlightedTrigger; break;
				case SelectionState.Pressed: tint = m_Colors.pressedColor; sprite = m_SpriteState.pressedSprite; trigger = m_AnimationTriggers.pressedTrigger; break;
				case SelectionState.Selected: tint = m_Colors.selectedColor; sprite = m_SpriteState.selectedSprite; trigger = m_AnimationTriggers.selectedTrigger; break;
				case SelectionState.Disabled: tint = m_Colors.disabledColor; sprite = m_SpriteState.disabledSprite; trigger = m_AnimationTriggers.disabledTrigger; break;
				default: tint = m_Colors.normalColor; sprite = null; trigger = m_AnimationTriggers.normalTrigger; break;
			}
			if (m_Transition == Transition.ColorTint) StartColorTween(tint * m_Colors.colorMultiplier, instant);
			else if (m_Transition == Transition.SpriteSwap) DoSpriteSwap(sprite);
			else if (m_Transition == Transition.Animation) TriggerAnimation(trigger);
		}

		void StartColorTween(Color target, bool instant)
		{
			if (targetGraphic == null) return;
			m_TargetGraphic.CrossFadeColor(target, instant ? 0f : m_Colors.fadeDuration, true, true);
		}

		void DoSpriteSwap(Sprite newSprite)
		{
			if (image == null) return;
			image.overrideSprite = newSprite;
		}

		void TriggerAnimation(string trigger)
		{
			Animator a = animator;
			// Unity also skips when the Animator has no bound playables. This stub does not check
			// that, so it fires triggers on any active Animator.
			if (a == null || !a.isActiveAndEnabled || string.IsNullOrEmpty(trigger)) return;
			a.ResetTrigger(m_AnimationTriggers.normalTrigger);
			a.ResetTrigger(m_AnimationTriggers.highlightedTrigger);
			a.ResetTrigger(m_AnimationTriggers.pressedTrigger);
			a.ResetTrigger(m_AnimationTriggers.selectedTrigger);
			a.ResetTrigger(m_AnimationTriggers.disabledTrigger);
			a.SetTrigger(trigger);
		}

		void EvaluateAndTransitionToSelectionState()
		{
			if (IsActive() && IsInteractable()) DoStateTransition(currentSelectionState, false);
		}

		protected bool IsHighlighted() { return IsActive() && IsInteractable() && isPointerInside && !isPointerDown && !hasSelection; }
		protected bool IsPressed() { return IsActive() && IsInteractable() && isPointerDown; }

		// Picks the best interactable, navigable selectable in a direction, scored like Unity: alignment over squared distance.
		public Selectable FindSelectable(Vector3 dir)
		{
			// Distances here run between the two transforms' positions. Unity measures from the
			// point on this rect's edge facing the direction to each candidate rect's centre, so
			// picks can differ for large or off-pivot rects.
			dir = dir.normalized;
			Vector3 pos = transform.position;
			float best = float.NegativeInfinity;
			Selectable pick = null;
			foreach (Selectable s in s_Selectables)
			{
				if (s == this || s == null || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
				Vector3 v = s.transform.position - pos;
				float dot = Vector3.Dot(dir, v);
				if (dot <= 0f) continue;
				float score = dot / v.sqrMagnitude;
				if (score > best) { best = score; pick = s; }
			}
			return pick;
		}

		Selectable FindAlong(Vector3 dir, Navigation.Mode axis, Selectable explicitTarget)
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
			if ((m_Navigation.mode & axis) != 0) return FindSelectable(transform.rotation * dir);
			return null;
		}

		public virtual Selectable FindSelectableOnLeft() { return FindAlong(Vector3.left, Navigation.Mode.Horizontal, m_Navigation.selectOnLeft); }
		public virtual Selectable FindSelectableOnRight() { return FindAlong(Vector3.right, Navigation.Mode.Horizontal, m_Navigation.selectOnRight); }
		public virtual Selectable FindSelectableOnUp() { return FindAlong(Vector3.up, Navigation.Mode.Vertical, m_Navigation.selectOnUp); }
		public virtual Selectable FindSelectableOnDown() { return FindAlong(Vector3.down, Navigation.Mode.Vertical, m_Navigation.selectOnDown); }

		void Navigate(AxisEventData eventData, Selectable sel)
		{
			if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
				case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
				case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
				case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			isPointerDown = false;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			isPointerInside = true;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			isPointerInside = false;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			hasSelection = true;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			hasSelection = false;
			EvaluateAndTransitionToSelectionState();
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		protected Button() { }

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
			if (!IsActive() || !IsInteractable()) return;
			DoStateTransition(SelectionState.Pressed, false);
			StartCoroutine(OnFinishSubmit());
		}

		System.Collections.IEnumerator OnFinishSubmit()
		{
			for (float t = 0f; t < colors.fadeDuration; t += Time.unscaledDeltaTime) yield return null;
			DoStateTransition(currentSelectionState, false);
		}
	}
}
