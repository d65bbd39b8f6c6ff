/*
 * Picks one of the step's outputs at random, each equally likely, and stops instead when there are
 * no outputs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AC
{
	[System.Serializable]
	public class ActionRandomCheck : ActionCheckMultiple
	{
		
		public ActionRandomCheck ()
		{
			this.isDisplayed = true;
			title = "Variable: Check random number";
		}
		
		
		override public ActionEnd End (List<AC.Action> actions)
		{
			if (numSockets <= 0)
			{
				Debug.LogWarning ("Could not compute Random check because no values were possible!");
				return (GenerateStopActionEnd ());
			}

			// The upper bound is exclusive, so three sockets give 0, 1 or 2.
			int result = Random.Range (0, numSockets);
			return (ProcessResult (result, actions));
		}
		
	}

}
