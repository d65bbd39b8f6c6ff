/*
 * Button that reports presses, hover and selection through its own events and, when an Animator is
 * attached, drives its pressed and highlighted parameters. A press comes from a submit, from a
 * pointer released inside the button while it is active and interactable, or from a SUBMIT
 * navigation event while this button is the selected object. Awake caches the animator, turns off
 * built-in navigation, runs the subclass hook and then subscribes to navigation events, which are
 * unsubscribed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace SYSAZA.Menu {
public class MenuButton : Button, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler, ISubmitHandler {
	public delegate void ButtonDelegate(MenuButton b); 
	public event ButtonDelegate OnPressed; 
	public event ButtonDelegate OnHoverEnter;
	public event ButtonDelegate OnHoverExit;
	public event ButtonDelegate OnSelected; 
	public event ButtonDelegate OnDeSelected; 
	
	private int _index;
	
	protected Animator _animator;
	protected int _animPressed;
	protected int _animHighlighted;
	protected int _animDisabled;
	protected int _animNormal;	

	public virtual void Press() {		
		if (OnPressed != null) {
			OnPressed(this);
		}
	}		
	
	public void Enable() {
		this.interactable = true;
	}
	
	public void Disable() {
		this.interactable = false;
	}
		
	public void SetIndex(int i) {
		_index = i;
	}
	
	public int GetIndex() {
		return _index;
	}
	
	public bool IsSelected() {
		if (this.gameObject == null) {
			return false;
		}
		return (this.gameObject == EventSystem.current.currentSelectedGameObject);
	}
		
	/// <summary>
	/// Unity's base submit invokes onClick, then Press raises OnPressed, so a submit fires both.
	/// </summary>
	public override void OnSubmit(BaseEventData e) {
		base.OnSubmit(e);
		Press();
	}

	public override void OnPointerEnter(PointerEventData e) {
		// Hovering makes this the selected object, so OnSelect also fires and hover shares the
		// keyboard or pad highlight.
		EventSystem.current.SetSelectedGameObject(this.gameObject);
		if (OnHoverEnter != null) {
			OnHoverEnter(this);
		}				
	}
	
	public override void OnPointerExit(PointerEventData e) {
		if (OnHoverExit != null) {
			OnHoverExit(this);
		}				
		// Runs deselect handling directly; the EventSystem selection itself is not cleared.
		OnDeselect(e);
	}
	
	public override void OnPointerDown(PointerEventData e) {
		if (_animator != null) {
			SetAnimatorPressedBool(true);
		}
	}
	
	public override void OnPointerUp(PointerEventData e) {
		if (_animator != null) {
			SetAnimatorPressedBool(false);
			_animator.SetBool(_animHighlighted, true);
		}
		// Releasing outside the rectangle, or while inactive or non-interactable, ends the press
		// animation without pressing.
		if (!IsActive() || !IsInteractable() || !RectTransformUtility.RectangleContainsScreenPoint(this.transform as RectTransform, e.position, e.pressEventCamera)) {
			return;
		}
		Press();
	}
	
	public override void OnSelect(BaseEventData e) {				
		base.OnSelect(e);
		SelectedEvent();
	}
	
	protected virtual void SelectedEvent() {				
		if (OnSelected != null) {
			OnSelected(this);
		}				
	}

	public override void OnDeselect(BaseEventData e) {
		base.OnDeselect(e);
		DeselectedEvent();
	}

	protected virtual void DeselectedEvent() {				
		if (OnDeSelected != null) {
			OnDeSelected(this);
		}		
	}
	
	void SetAnimatorPressedBool(bool b) {
		_animator.SetBool(_animPressed, b);
	}
	
	void SetAnimatorHighlightedBool(bool b) {
		_animator.SetBool(_animHighlighted, b);
	}
	
	protected override void Awake() {
		CacheComponents();
		SetNavigationMode();
		// Runs after caching and navigation setup, so subclasses can rely on _animator.
		OnAwake();
		AddListeners();
	}		
	
	protected virtual void AddListeners() {
		Events.instance.AddListener<MenuNavButtonEvent>(OnNavButton);
	}	
	
	protected virtual void CacheComponents() {
		_animator = this.gameObject.GetComponent<Animator>();	
		if (_animator != null) {
			HashAnimatorIds();
		}
	}
	
	// animator param ids via hash is faster than Strings apparently
	void HashAnimatorIds() {
		_animPressed = Animator.StringToHash("Pressed");
		_animHighlighted = Animator.StringToHash("Highlighted");
		_animNormal = Animator.StringToHash("Normal");
		_animDisabled = Animator.StringToHash("Disabled");
	}	
	
	protected virtual void SetNavigationMode() {
		// force no navigation so when touch control is set we don't have buttons semi-highlighted	
		Navigation nav = this.navigation;
		nav.mode = Navigation.Mode.None;
		this.navigation = nav;
	}
	
	protected virtual void OnAwake() {

	}
	
	protected virtual void OnNavButton(MenuNavButtonEvent e) {
		if (!this.interactable || !IsSelected()) {
			return;
		}
		if (e.button == MenuNavEnums.NavButton.SUBMIT) {
			// OnPressed subscribers take precedence: onClick runs only when nobody has subscribed
			// to OnPressed.
			if (OnPressed != null) {
				OnPressed(this);
			} else if (this.onClick != null) {
				this.onClick.Invoke();
			}
		}
	}
	
	protected virtual void OnDestroy() { 
		RemoveListeners();
	}
	
	protected virtual void RemoveListeners() {
		Events.instance.RemoveListener<MenuNavButtonEvent>(OnNavButton);
	}
}
}
