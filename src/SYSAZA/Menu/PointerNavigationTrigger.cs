/*
 * Relays Unity EventSystem pointer enter and exit callbacks as events that carry the Button on the
 * same GameObject, so listeners know which button the pointer is over.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYSAZA.Menu
{
    public class PointerNavigationTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
    	Button _button;

		public event OnPointerHandler OnPointerEnterEvent;
		public event OnPointerHandler OnPointerExitEvent;
		public delegate void OnPointerHandler(Button b);

    	private void Awake()
    	{
			_button = gameObject.GetComponent<Button>();
    	}

    	public void OnPointerEnter(PointerEventData e)
    	{	
			// The null check skips raising the event when nothing has subscribed.
			if(OnPointerEnterEvent != null)
			{ OnPointerEnterEvent(_button); }
    	}

		public void OnPointerExit(PointerEventData e)
		{
			if(OnPointerExitEvent != null)
			{ OnPointerExitEvent(_button); }
		}
	}
}
