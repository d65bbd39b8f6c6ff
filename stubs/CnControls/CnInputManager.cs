// Stand-in for CnControls' CnInputManager: no on-screen controls exist here (the game names the library only under MULTIPLATFORM), so it reads the engine's Input.
using UnityEngine;

namespace CnControls
{
	public static class CnInputManager
	{
		public static float GetAxis(string name) { return Input.GetAxis(name); }
		public static bool GetButton(string name) { return Input.GetButton(name); }
		public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
		public static bool GetButtonUp(string name) { return Input.GetButtonUp(name); }
	}
}
