/*
 * Replaces a hotspot's displayed name when the step runs; the hotspot may come from a parameter or
 * a constant ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AC
{
	[System.Serializable]
	public class ActionRename : Action
	{
		
		public int constantID;
		public int parameterID = -1;
		public Hotspot hotspot;
		public string newName;

		
		public ActionRename ()
		{ 
			this.isDisplayed = true;
			title = "Hotspot: Rename";
		}
		
		
		public override void AssignValues (List<ActionParameter> parameters)
		{
			hotspot = AssignFile <Hotspot> (parameters, parameterID, constantID, hotspot);
		}
		
		
		override public float Run ()
		{
			// An empty newName leaves the current name in place.
			if (hotspot && newName != string.Empty)
			{
				hotspot.hotspotName = newName;
			}
			
			return 0f;
		}
		
	}

}
