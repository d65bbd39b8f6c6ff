/*
 * Awake takes the object's MenuNavigation or adds a vertical one. It numbers every child
 * MenuButton in hierarchy order and passes them to it, then calls OnAwake for subclasses. Open
 * activates the menu and enables its buttons and navigation. Close turns navigation off and
 * deactivates the menu.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	// Base of the menus: collects its buttons for the navigation, opens and closes itself.
	public class Menu : MonoBehaviour
	{
		protected MenuNavigation _nav;

		MenuButton [] _buttons;

		public bool isOpen
		{
			// Follows the object's own active flag, not its parents'.
			get { return gameObject.activeSelf; }
		}

		void Awake ()
		{
			_nav = GetComponent <MenuNavigation> ();
			if (_nav == null)
			{
				_nav = gameObject.AddComponent <VerticalMenuNavigation> ();
			}

			// true also finds inactive buttons, so hidden ones still get an index.
			_buttons = GetComponentsInChildren <MenuButton> (true);
			for (int i = 0; i < _buttons.Length; i++)
			{
				_buttons [i].SetIndex (i);
			}
			_nav.SetButtons (_buttons);

			OnAwake ();
		}

		protected virtual void OnAwake ()
		{
		}

		public virtual void Open ()
		{
			gameObject.SetActive (true);
			SetInteractions (true);
			_nav.Enable ();
		}

		public virtual void Close ()
		{
			if (_nav != null)
			{
				_nav.Disable ();
			}
			gameObject.SetActive (false);
		}

		protected MenuButton GetButtonByName (string buttonName)
		{
			for (int i = 0; i < _buttons.Length; i++)
			{
				// The first button with that name wins; null if none matches.
				if (_buttons [i].gameObject.name == buttonName)
				{
					return _buttons [i];
				}
			}

			return null;
		}

		protected void DisableInteractions ()
		{
			_nav.Disable ();
			SetInteractions (false);
		}

		void SetInteractions (bool on)
		{
			for (int i = 0; i < _buttons.Length; i++)
			{
				if (on)
				{
					_buttons [i].Enable ();
				}
				else
				{
					_buttons [i].Disable ();
				}
			}
		}

		public static void GoToPreviousMenu ()
		{
			Events.instance.Raise (new MenuBackEvent ());
		}

		protected virtual void OnDestroy ()
		{
		}
	}
}
