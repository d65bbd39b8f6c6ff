/*
 * A menu row that offers its child buttons as mutually exclusive choices and reports the picked
 * index through OnValueChange. The child buttons and their CanvasGroups are cached first. Clicks,
 * and left/right navigation events while the row is selected, both go through SelectChoice, which
 * clamps the index, dims the other choices and raises the event. Selecting or deselecting the row
 * forwards the same call to every child button. SetChoiceLabels can shrink the choice list, hiding
 * surplus buttons along with the spacer to the left of each one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace SYSAZA.Menu
{
	public class MultiChoiceOption : MenuButton
	{
		public delegate void MultiChoiceDelegate(int choice);
		public event MultiChoiceDelegate OnValueChange;
		
		private Button[] _buttons;
		private CanvasGroup[] _buttonGroups;
		private int _currentChoice = 0;
		private bool _listeningForEvents = false;
		private bool _isPointerOverButton = false;
		
		protected override void CacheComponents()
		{
			// Only child Buttons are gathered, not one on this object; a button's position in this
			// array is the choice number that listeners receive.
			_buttons = gameObject.GetComponentsInChildrenOnly<Button>();
			_buttonGroups =  new CanvasGroup[_buttons.Length];
			
			for(int i = 0; i < _buttons.Length; i++)
			{
				// Index i of _buttonGroups pairs with index i of _buttons, and UpdateChoiceAlphas
				// relies on that pairing.
				_buttonGroups[i] = _buttons[i].gameObject.GetComponentInChildren<CanvasGroup>();
			}
		}
		
		protected override void AddListeners()
		{
			Events.instance.AddListener<MenuNavDirectionEvent>( OnNavDirection );
			
			for(int i = 0; i < _buttons.Length; i++)
			{
				Button button = _buttons[i];
				// Copying into a local gives each lambda its own button; capturing i directly
				// would make every closure see the loop's final value.
				_buttons[i].onClick.AddListener( () => { OnButtonClick(button); } );
			}
		}

		protected override void RemoveListeners()
		{
			Events.instance.RemoveListener<MenuNavDirectionEvent>( OnNavDirection );
			
			for(int i = 0; i < _buttons.Length; i++)
			{
				_buttons[i].onClick.RemoveAllListeners();
			}
		}

		private void OnNavDirection(MenuNavDirectionEvent e)
		{
			if(IsSelected() && _listeningForEvents)
			{
				if(e.direction == NavDirection.Left)
				{
					SelectChoice (_currentChoice - 1);
				}
				else if(e.direction == NavDirection.Right)
				{
					SelectChoice (_currentChoice + 1);
				}
			}
		}
		
		private void SelectChoice(int c)
		{
			// Out-of-range input is clamped, not wrapped: pressing Left on choice 0 asks for -1,
			// which clamps to 0, and the event still fires with 0.
			_currentChoice = Mathf.Clamp(c, 0, _buttons.Length - 1);
			UpdateChoiceAlphas();

			if(OnValueChange != null)
			{
				OnValueChange(_currentChoice);
			}
		}

		public void SetValue(int v)
		{
			SelectChoice(v);
		}
		
		private void UpdateChoiceAlphas()
		{
			for(int i = 0; i < _buttonGroups.Length; i++)
			{
				// The selected choice is fully opaque and every other choice is drawn at half
				// alpha.
				_buttonGroups[i].alpha = i == _currentChoice ? 1f : 0.5f;
			}
		}
		
		private void OnButtonClick(Button b)
		{
			SelectChoice(GetIndex(b));
		}
		
		private int GetIndex(Button b)
		{
			for(int i = 0; i < _buttons.Length; i++)
			{
				if(b == _buttons[i])
				{
					return i;
				}
			}
			
			// A button that is not in the array maps to choice 0.
			return 0;
		}

		public override void OnSelect(BaseEventData e)
		{
			base.OnSelect(e);
			_listeningForEvents = true;
			SelectSubButtons(e);
		}

		private void SelectSubButtons(BaseEventData e)
		{
			for(int i = 0; i < _buttons.Length; i++)
			{
				_buttons[i].OnSelect (e);
			}
		}
		
		public override void OnDeselect(BaseEventData e)
		{
			if(_isPointerOverButton) return; // If this object is the selected object, don't deselect
			_listeningForEvents = false;
			base.OnDeselect(e);
			DeselectSubButtons (e);
		}
		
		private void DeselectSubButtons(BaseEventData e)
		{
			for(int i = 0; i < _buttons.Length; i++)
			{
				_buttons[i].OnDeselect(e);
			}
		}

		public override void OnPointerEnter(PointerEventData e)
		{
			_isPointerOverButton = true;
			base.OnPointerEnter(e);
		}
		
		public override void OnPointerExit(PointerEventData e)
		{
			_isPointerOverButton = false;
			base.OnPointerExit(e);
		}

		public void SetChoiceLabels(string[] labels)
		{
			// Labels are applied by position, so the array is expected to hold no more entries
			// than there are buttons.
			int numLabels = labels.Length;
			
			for(int i = 0; i < numLabels; i++)
			{
				_buttons[i].GetComponentInChildren<TextMeshProUGUI>().text = labels[i];
			}
			
			if(LabelsAreLessThanChoices(numLabels))
			{
				HideUnusedButtons(numLabels);
			}
		}
		
		bool LabelsAreLessThanChoices(int i)
		{
			return i < _buttons.Length;
		}
		
		private void HideUnusedButtons(int index)
		{
			// Listeners are removed before the array shrinks so that RemoveAllListeners still
			// reaches the buttons being hidden; AddListeners then rewires only the buttons that
			// remain.
			RemoveListeners();
			
			for(int i = index; i < _buttons.Length; i++)
			{
				_buttons[i].gameObject.SetActive(false);
				
				// The first button has no spacer on its left, so index 0 skips the spacer search.
				if(i > 0)
				{
					HideSpacer(_buttons[i].transform);
				}
			}
			
			// For example, four buttons and two labels leave _buttons with two entries, so later
			// clamping in SelectChoice stays within the visible choices.
			System.Array.Resize<Button>(ref _buttons, index);
			
			AddListeners();
		}
		
		private void HideSpacer(Transform trans)
		{
			// The search covers the whole scene by tag and is then narrowed to active spacers
			// under this object and left of the hidden button. It keeps the one with the largest
			// x, which is the nearest spacer on the left. At most one spacer is turned off per
			// hidden button.
			GameObject[] spacers = GameObject.FindGameObjectsWithTag("Spacer");

			GameObject nearest = null;

			for(int i = spacers.Length - 1; i >= 0; i--)
			{
			    if(spacers[i].transform.IsChildOf(transform) && spacers[i].transform.position.x < trans.position.x && spacers[i].gameObject.active
				   && (nearest == null || spacers[i].transform.position.x > nearest.transform.position.x))
				{
					nearest = spacers[i];
				}
			}

			if(nearest != null)
			{
				nearest.SetActive(false);
			}
		}
		
	}
}
