/*
 * Set methods change only the values held in memory. Save writes both keys and flushes
 * PlayerPrefs. Load reads them back, with sensitivity 1 and no inversion when a key is missing.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	// Look sensitivity and the inverted look, kept in PlayerPrefs (the first-person camera reads both).
	public class Controls : OptionCategory
	{
		public const string lookSensitivityKey = "Look Sensitivity";
		/// <summary>
		/// MouseLook reads this key from PlayerPrefs itself, so a change reaches it only after
		/// Save.
		/// </summary>
		public const string invertKey = "Invert Y-Axis";

		float _lookSensitivity = 1f;
		bool _invert;

		public override void Init ()
		{
			Load ();
		}

		protected override void Load ()
		{
			_lookSensitivity = PlayerPrefs.GetFloat (lookSensitivityKey, 1f);
			_invert = ConvertIntToBool (PlayerPrefs.GetInt (invertKey, 0));
		}

		public override void Save ()
		{
			PlayerPrefs.SetFloat (lookSensitivityKey, _lookSensitivity);
			PlayerPrefs.SetInt (invertKey, ConvertBoolToInt (_invert));
			PlayerPrefs.Save ();
		}

		public float GetLookSensitivity ()
		{
			return _lookSensitivity;
		}

		public void SetLookSensitivity (float value)
		{
			_lookSensitivity = value;
		}

		public bool IsYAxisInverted ()
		{
			return _invert;
		}

		public void SetInvert (bool value)
		{
			_invert = value;
		}
	}
}
