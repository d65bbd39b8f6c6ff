// Stand-in for InControl's TouchManager (counts the engine's touches) and TouchControl (the on-screen control component).
using UnityEngine;

namespace InControl
{
	public class TouchManager : MonoBehaviour
	{
		public static int TouchCount { get { return Input.touchCount; } }
	}

	public class TouchControl : MonoBehaviour
	{
	}
}
