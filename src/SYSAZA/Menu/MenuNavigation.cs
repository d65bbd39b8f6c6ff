/*
 * Turns menu input into events and steps a UI selection through an ordered MenuButton array. Start
 * builds MenuActions, binds InControl keys and controls to it, then calls the OnStart hook. Update
 * does nothing until Enable is called; after that it raises a MenuNavDirectionEvent for the
 * dominant axis and a MenuNavButtonEvent for Confirm or Cancel through Events.instance. Stepping
 * clamps at the ends and skips inactive buttons, and _selectIndex is resynced from
 * EventSystem.current after every selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using InControl;

namespace SYSAZA.Menu
{
	public class MenuNavigation : MonoBehaviour
	{
		/// <summary>
		/// Assigned through SetButtons. Every selection method indexes into it, so it must be set
		/// before any stepping.
		/// </summary>
		protected MenuButton [] _menuButtons;

		protected MenuActions _menuActions;

		protected int _selectIndex = 0;
		protected bool _isEnabled = false;

		protected float _deadZone;
		float _x;
		float _y;
		
		public void SetButtons (MenuButton [] buttons)
		{
			_menuButtons = buttons;
		}

		/// <summary>
		/// Select runs first so that UpdateCurrentIndex can read the resulting EventSystem
		/// selection; if b did not become the selected object, _selectIndex keeps its old value.
		/// </summary>
		public virtual void SelectMenuButton (MenuButton b)
		{
			b.Select ();
			UpdateCurrentIndex ();
		}

		protected virtual void UpdateCurrentIndex ()
		{
			for (int i = 0; i < _menuButtons.Length; i++)
			{
				if (EventSystem.current.currentSelectedGameObject == _menuButtons [i].gameObject)
				{
					_selectIndex = i;
					return;
				}
			}
		}

		protected virtual void IncrementSelection ()
		{
			SetSelectionNumber (_selectIndex + 1);
		}

		protected virtual void DecrementSelection ()
		{
			SetSelectionNumber (_selectIndex - 1);
		}

		/// <summary>
		/// Clamps rather than wraps, so stepping past either end reselects the end button. Example
		/// with four buttons, index 2 and button 1 inactive: decrementing gives 1, which is below
		/// 2, so the lower search returns button 0.
		/// </summary>
		void SetSelectionNumber (int i)
		{
			int x = Mathf.Clamp (i, 0, _menuButtons.Length - 1);

			if (IsMenuButtonActive (_menuButtons [x]))
			{
				SelectMenuButton (_menuButtons [x]);
			}
			else
			{
				SelectMenuButton (GetNextActiveMenuButton (x));
			}
		}

		bool IsMenuButtonActive (MenuButton m)
		{
			return m.gameObject.activeSelf;
		}

		/// <summary>
		/// An index equal to the current one, as after clamping at the last button, searches
		/// upward.
		/// </summary>
		MenuButton GetNextActiveMenuButton (int i)
		{
			return i < _selectIndex ? GetLowerActiveMenuButton (i) : GetHigherActiveMenuButton (i);
		}

		MenuButton GetLowerActiveMenuButton (int startIndex)
		{
			for (int i = startIndex; i >= 0; i--)
			{
				if (IsMenuButtonActive (_menuButtons [i]))
				{
					return _menuButtons [i];
				}
			}

			return _menuButtons [_selectIndex];
		}

		MenuButton GetHigherActiveMenuButton (int startIndex)
		{
			for (int i = startIndex; i < _menuButtons.Length; i++)
			{
				if (IsMenuButtonActive (_menuButtons [i]))
				{
					return _menuButtons [i];
				}
			}

			// Both searches fall back to the current button when they find no active one.
			return _menuButtons [_selectIndex];
		}

		/// <summary>
		/// The actions exist before OnStart runs, and Unity runs Start before the first Update that
		/// reads them.
		/// </summary>
		void Start ()
		{
			_deadZone = 0.5f;
			SetupMenuActions ();
			OnStart ();
		}

		protected virtual void SetupMenuActions ()
		{
			_menuActions = new MenuActions ();
			BindInputActions ();
		}

		/// <summary>
		/// Each direction gets an arrow key, a WASD letter, the d-pad and both sticks. Confirm
		/// takes Return, Space or Action1, while Cancel has only the controller Action2 binding.
		/// </summary>
		protected virtual void BindInputActions ()
		{
			_menuActions.Up.AddDefaultBinding (Key.UpArrow);
			_menuActions.Up.AddDefaultBinding (Key.W);
			_menuActions.Up.AddDefaultBinding (InputControlType.DPadUp);
			_menuActions.Up.AddDefaultBinding (InputControlType.LeftStickUp);
			_menuActions.Up.AddDefaultBinding (InputControlType.RightStickUp);

			_menuActions.Down.AddDefaultBinding (Key.DownArrow);
			_menuActions.Down.AddDefaultBinding (Key.S);
			_menuActions.Down.AddDefaultBinding (InputControlType.DPadDown);
			_menuActions.Down.AddDefaultBinding (InputControlType.LeftStickDown);
			_menuActions.Down.AddDefaultBinding (InputControlType.RightStickDown);

			_menuActions.Left.AddDefaultBinding (Key.LeftArrow);
			_menuActions.Left.AddDefaultBinding (Key.A);
			_menuActions.Left.AddDefaultBinding (InputControlType.DPadLeft);
			_menuActions.Left.AddDefaultBinding (InputControlType.LeftStickLeft);
			_menuActions.Left.AddDefaultBinding (InputControlType.RightStickLeft);

			_menuActions.Right.AddDefaultBinding (Key.RightArrow);
			_menuActions.Right.AddDefaultBinding (Key.D);
			_menuActions.Right.AddDefaultBinding (InputControlType.DPadRight);
			_menuActions.Right.AddDefaultBinding (InputControlType.LeftStickRight);
			_menuActions.Right.AddDefaultBinding (InputControlType.RightStickRight);

			_menuActions.Confirm.AddDefaultBinding (Key.Return);
			_menuActions.Confirm.AddDefaultBinding (Key.Space);
			_menuActions.Confirm.AddDefaultBinding (InputControlType.Action1);

			_menuActions.Cancel.AddDefaultBinding (InputControlType.Action2);
		}

		protected virtual void OnStart ()
		{
		}

		void Update ()
		{
			if (!_isEnabled)
			{
		 		return;
			}

			// Only a strictly larger axis magnitude counts, so equal X and Y magnitudes raise no
			// direction event that frame.
			if (IntendedDirectionIsVertical ())
			{
				HandleVerticalDirection ();
			}
			else if (IntendedDirectionIsHorizontal ())
			{
				HandleHorizontalDirection ();
			}

			// Confirm wins over Cancel when both are pressed in the same frame.
			if (_menuActions.Confirm.WasPressed)
			{
				Events.instance.Raise (new MenuNavButtonEvent (NavButton.Confirm));			
			}
			else if (_menuActions.Cancel.WasPressed)
			{
				Events.instance.Raise (new MenuNavButtonEvent (NavButton.Cancel));			
			}
		}

		bool IntendedDirectionIsVertical ()
		{
			return Mathf.Abs (_menuActions.Y.Value) > Mathf.Abs (_menuActions.X.Value);
		}

		bool IntendedDirectionIsHorizontal ()
		{
			return Mathf.Abs (_menuActions.X.Value) > Mathf.Abs (_menuActions.Y.Value);
		}

		void HandleVerticalDirection ()
		{
			if (_menuActions.Up.WasPressed)
			{
				Events.instance.Raise (new MenuNavDirectionEvent (NavDirection.Up));			
			}
			else if (_menuActions.Down.WasPressed)
			{
				Events.instance.Raise (new MenuNavDirectionEvent (NavDirection.Down));			
			}
		}

		void HandleHorizontalDirection ()
		{
			if (_menuActions.Left.WasPressed)
			{
				Events.instance.Raise (new MenuNavDirectionEvent (NavDirection.Left));			
			}
			else if (_menuActions.Right.WasPressed)
			{
				Events.instance.Raise (new MenuNavDirectionEvent (NavDirection.Right));			
			}
		}

		public float GetInputX ()
		{
			return _menuActions.X.Value;
		}

		/// <summary>
		/// Enable and Disable only gate Update's input handling; SelectMenuButton and stepping
		/// still work while disabled.
		/// </summary>
		public void Enable ()
		{
			_isEnabled = true;
		}

		public void Disable ()
		{
			_isEnabled = false;
		}

		public bool IsEnabled ()
		{
			return _isEnabled;
		}
	}
}
