/*
 * Chooses one menu component by type name at Awake and attaches it to this GameObject. The
 * candidates are tried in the order ouya, demo, mobile, regular. The ouya and demo checks return
 * false, so a non-null, non-empty mobile name wins; otherwise the regular name is used.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class MenuMaker : MonoBehaviour
	{
		[SerializeField]
		string _regularMenu;

		[SerializeField]
		string _demoMenu;

		[SerializeField]
		string _ouyaMenu;

		[SerializeField]
		string _mobileMenu;

		void Awake ()
		{
			SetupMenu ();
		}

		void SetupMenu ()
		{
			if (ShouldUseOuyaMenu ())
			{
				Debug.Log ("ouya menu");
				AddMenuComponent (_ouyaMenu);
			}
			else if (ShouldUseDemoMenu ())
			{
				Debug.Log ("demo menu");
				AddMenuComponent (_demoMenu);
			}
			else if (ShouldUseMobileMenu ())
			{
				Debug.Log ("mobile menu");
				AddMenuComponent (_mobileMenu);
			}
			else
			{
				Debug.Log ("regular menu");
				AddMenuComponent (_regularMenu);
			}
		}

		bool ShouldUseOuyaMenu ()
		{
			return false;
		}

		bool ShouldUseDemoMenu ()
		{
			return false;
		}

		bool ShouldUseMobileMenu ()
		{
			if (_mobileMenu != null && _mobileMenu != string.Empty)
			{
				return true;
			}

			return false;
		}

		void AddMenuComponent (string component)
		{
			// A name "X" becomes the type SYSAZA.Menu.X, which Type.GetType then resolves.
			string path = "SYSAZA.Menu." + component;
			var c = gameObject.AddComponent (System.Type.GetType (path));
			(c as MonoBehaviour).enabled = true;
		}
	}
}
