/*
 * A menu row wrapping a UI Slider whose value can be set by the pointer or nudged by horizontal
 * navigation input each frame while the row is selected. Every value change, from either source,
 * reaches OnValueChange through the slider's onValueChanged callback. SetNavigationInput must
 * supply the MenuNavigation before the row is selected, because Update reads input from it.
 */
using UnityEngine;
using UnityEngine.UI;
using EventSystems = UnityEngine.EventSystems;

namespace SYSAZA.Menu
{
	public class SliderOption : MenuButton
	{
		public delegate void SliderDelegate(float f);
		public event SliderDelegate OnValueChange;
		
		private MenuNavigation _nav;
		private Slider _slider;
		/// <summary>
		/// _minValue and _maxValue are read once in SetupSlider, so later changes to the slider's
		/// range are not picked up here.
		/// </summary>
		private float _sliderValue;
		private float _maxValue;
		private float _minValue;
		private bool _isPointerOverButton = false;
		private bool _listeningForEvents = false;
		private float _inputX;
		
		protected override void Awake()
		{
			SetupSlider();
			CacheComponents();
			SetNavigationMode();
			AddListeners();
		}
		
		private void SetupSlider()
		{
			_slider = gameObject.GetComponentInChildren<Slider>();

			_sliderValue = _slider.value;
			_maxValue = _slider.maxValue;
			_minValue = _slider.minValue;
		}
		
		protected override void AddListeners()
		{
			base.AddListeners();
			_slider.onValueChanged.AddListener( OnSliderValueChange );
		}
		
		private void OnSliderValueChange(float value)
		{
			_sliderValue = value;
			
			if(OnValueChange != null)
			{
				OnValueChange( value );
			}
		}
		
		public void SetNavigationInput(MenuNavigation nav)
		{
			_nav = nav;
		}

		private void Update()
		{
			if(!_listeningForEvents || !IsSelected()) return;
			
			_inputX = _nav.GetInputX();
			
			// The step is 0.015 per frame, so the rate of change depends on frame rate; any
			// non-zero horizontal input counts, however small.
			if(ShouldIncreaseValue())
			{
				SetValue(_sliderValue + 0.015f);
			}
			else if(ShouldDecreaseValue())
			{
				SetValue(_sliderValue - 0.015f);
			}
		}
		
		bool ShouldIncreaseValue()
		{
			return (_inputX > 0);
		}
		
		bool ShouldDecreaseValue()
		{
			return (_inputX < 0);
		}

		public void SetValue(float value)
		{
			// Example: range 0 to 1 and value 0.99 plus 0.015 gives 1.005, which is clamped to 1.
			_sliderValue = Mathf.Clamp(value, _minValue, _maxValue);
			// Writing the slider's value makes Unity's Slider raise onValueChanged when the value
			// actually changes, which is how navigation nudges reach OnValueChange.
			_slider.value = _sliderValue;
		}
		
		public float GetValue()
		{
			return _sliderValue;
		}

		public override void OnSelect(EventSystems.BaseEventData e)
		{
			base.OnSelect(e);
			
			_listeningForEvents = true;
			_slider.OnSelect(e);
		}
		
		public override void OnDeselect(EventSystems.BaseEventData e)
		{
			if(_isPointerOverButton) return; // If this object is the selected object, don't deselect
			
			_listeningForEvents = false;
			
			base.OnDeselect(e);
			
			_slider.OnDeselect(e);
		}
		
		public override void OnPointerEnter(EventSystems.PointerEventData e)
		{
			_isPointerOverButton = true;
			// Hovering alone enables listening, but Update also checks IsSelected, so input still
			// needs the row to be selected.
			_listeningForEvents = true;
			base.OnPointerEnter(e);
		}
		
		public override void OnPointerExit(EventSystems.PointerEventData e)
		{
			_isPointerOverButton = false;
			_listeningForEvents = false;
			base.OnPointerExit(e);
		}
		
		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			_slider.onValueChanged.RemoveListener( OnSliderValueChange );
		}
	}
}
