using UnityEngine;

namespace SYSAZA.Menu
{
	public class RestartDemoListener : MonoBehaviour
	{
		private bool _isRestarting;
		
		private void Update()
		{
			// The flag stops repeated load requests while the scene is loading.
			if(_isRestarting) return;
			
			if(Input.GetKeyDown(KeyCode.I))
			{
				_isRestarting = true;
				Application.LoadLevel(0);
			}
		}
	}
}
