/*
 * Unity component offering a PlayScene method that takes a scene number.
 */
using UnityEngine;

namespace SYSAZA.Menu
{	
	public class SceneSelector : MonoBehaviour
	{

		public SceneSelector ()
		{
		}

		public void PlayScene(int sceneNum)
		{
		}
	}
}
