/*
 * Keeps a bool in step with a child Toggle, whose value-changed callback stores the value and
 * raises OnValueChange; SetValue and confirm presses write to the Toggle and reach listeners
 * through that same callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYSAZA.Menu {
	public class ToggleOption : MenuButton {
		public delegate void ToggleDelegate( bool b );
		public event ToggleDelegate OnValueChange;

		private Toggle _toggle;
		
		private bool _isDefaultOn;
		private bool _isOn;
		
		
		public ToggleOption() {}
		
		
		protected override void CacheComponents() {
			base.CacheComponents();
			// The first Toggle on this object or its children is used, and later calls assume one
			// exists.
			_toggle = gameObject.GetComponentInChildren<Toggle>();
			_isDefaultOn = _toggle.isOn;
			_isOn        = _isDefaultOn;
		}
		
		
		protected override void AddListeners() {
			base.AddListeners();
			_toggle.onValueChanged.AddListener( OnToggleValueChange );
		}
		
		
		/// <summary>
		/// Setting Toggle.isOn to a different value raises onValueChanged, so SetValue also lands
		/// here.
		/// </summary>
		private void OnToggleValueChange( bool value ) {
			_isOn = value;
			if ( OnValueChange != null ) OnValueChange( _isOn );
		}
		
		
		protected override void OnNavButton( MenuNavButtonEvent e ) {
			// Only the interactable, selected entry reacts to a nav press.
			if ( !interactable || !IsSelected() ) return;
			
			if( e.button == NavButtonType.CONFIRM ) {
				SetValue( !_isOn );
			}
		}
		
		
		public void SetValue( bool b ) {
			_isOn          = b;
			_toggle.isOn = _isOn;
		}
		
		
		public bool GetValue() {
			return _isOn;
		}
		
		
		public override void OnSelect( BaseEventData e ) {
			base.OnSelect(e);
			_toggle.OnSelect(e);
		}
		
		
		public override void OnDeselect( BaseEventData e ) {
			base.OnDeselect(e);
			_toggle.OnDeselect(e);
		}
		
		
		/// <summary>
		/// Unhooks before base cleanup, the reverse of AddListeners.
		/// </summary>
		protected override void RemoveListeners() {
			_toggle.onValueChanged.RemoveListener( OnToggleValueChange );
			base.RemoveListeners();
		}
	}
}
