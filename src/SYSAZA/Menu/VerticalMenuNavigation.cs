/*
 * Moves the menu selection from Up and Down navigation events: Up goes to the previous item and
 * Down to the next. Events are ignored while navigation is disabled, and the listener is removed
 * when the object is destroyed.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class VerticalMenuNavigation : MenuNavigation
	{
		protected override void OnStart()
		{
			Events.instance.AddListener<MenuNavDirectionEvent>( OnMenuNav );
		}

		private void OnDestroy()
		{
			Events.instance.RemoveListener<MenuNavDirectionEvent>( OnMenuNav );
		}

		private void OnMenuNav(MenuNavDirectionEvent e)
		{
			if(!_isEnabled) return;
			
			if(e.direction == NavDirection.Up)
			{
				DecrementSelection();
			}
			else if(e.direction == NavDirection.Down)
			{
				IncrementSelection();
			}
		}
		
	}
}
