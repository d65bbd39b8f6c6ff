/*
 * Base class for an options page. It has empty virtual hooks for init, load, save and apply, and
 * helpers that store a bool as 1 or 0.
 */
using UnityEngine;

namespace SYSAZA.Menu
{
	public class OptionCategory : MonoBehaviour
	{
		public virtual void Init()
		{
		}
		
		protected virtual void Load()
		{
		}
		
		public virtual void Save()
		{
		}
		
		protected virtual void ApplySettings()
		{
		}
		
		protected virtual int ConvertBoolToInt(bool b)
		{
			return b == true ? 1 : 0;
		}
		
		protected virtual bool ConvertIntToBool(int i)
		{
			// Any stored value of 1 or more reads as true; 0 and negative values read as false.
			return i >= 1;
		}
	}
}
