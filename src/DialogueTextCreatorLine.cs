/*
 * Holds one subtitle line: its start and end times in the clip, its text and an optional hotspot
 * and cutscene. LineSorter orders lines by startTime, and any object that is not a
 * DialogueTextCreatorLine makes its cast throw.
 */
using UnityEngine;
using System.Collections;
using AC;

public class LineSorter : IComparer
{ 
    int IComparer.Compare(object x, object y) 
    {
		return new CaseInsensitiveComparer().Compare(((DialogueTextCreatorLine)x).startTime, ((DialogueTextCreatorLine)y).startTime);
    } 
}

public class DialogueTextCreatorLine : MonoBehaviour 
{
	public float startTime;
	public float endTime;
	
	[SerializeField] public bool textBeingEdited;
	[SerializeField] public bool positionedIn3D;
	[SerializeField] public Hotspot inViewHotspot;
	[SerializeField] public Cutscene cutsceneOnComplete;
	
	public string lineText = "Dialogue text goes here.";	
}
