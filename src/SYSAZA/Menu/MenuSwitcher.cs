/*
 * Tracks the registered menus and which one is current and which previous. OpenMenu opens a menu
 * at once when none is open. Otherwise it closes every registered menu and calls OpenMenu again
 * after 0.5 s of real time, when the cleared flag lets it open. GoToPreviousMenu reopens the
 * previous menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SYSAZA.Menu
{
	public class MenuSwitcher : MonoBehaviour
	{
		List<Menu> _menus = new List<Menu> ();

		Menu _currentMenu;
		Menu _prevMenu;

		bool isAnyMenuOpen;

		IEnumerator DelayThenOpenMenu (Menu m)
		{
			yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (0.5f));
			OpenMenu (m);
		}

		public void AddMenu (Menu m)
		{
			_menus.Add (m);
		}

		public void OpenMenu (Menu m)
		{
			if (isAnyMenuOpen)
			{
				CloseAllMenus ();
				StartCoroutine ("DelayThenOpenMenu", m);
			}
			else
			{
				m.Open ();
				SetCurrentMenu (m);
				isAnyMenuOpen = true;
			}
		}

		/// <summary>
		/// Leaves isAnyMenuOpen untouched; only CloseAllMenus clears it.
		/// </summary>
		public void CloseMenu (Menu m)
		{
			m.Close ();
		}

		public Menu GetCurrentMenu ()
		{
			return _currentMenu;
		}

		public Menu GetPreviousMenu ()
		{
			return _prevMenu;
		}

		/// <summary>
		/// The reopened menu becomes current and the old current becomes previous, so repeated
		/// calls alternate between two menus.
		/// </summary>
		public void GoToPreviousMenu ()
		{
			if (_prevMenu != null)
			{
				OpenMenu (_prevMenu);
			}
		}

		public void CloseAllMenus ()
		{
			for (int i = 0; i < _menus.Count; i++)
			{
				CloseMenu (_menus [i]);
			}

			isAnyMenuOpen = false;
		}

		void SetCurrentMenu (Menu m)
		{
			_prevMenu = _currentMenu;
			_currentMenu = m;
		}

		void OnDestroy ()
		{
			_menus.Clear ();
		}
	}
}
