/*
 * CompleteEvent sets isComplete for the POEM and TOGGLE types, and EndSequence sets it only for
 * USEQUENCE; nothing here clears it.
 */
using UnityEngine;

public class EventCompletion : MonoBehaviour 
{
	public enum EventType
	{
		POEM,
		TOGGLE_ACTIVATE,
		TOGGLE_DEACTIVATE,
		USEQUENCE
	}
	
	public EventType eventType;
	
	public bool isComplete;
	
	public void CompleteEvent()
	{
		if(eventType == EventType.POEM)
		{
			isComplete = true;
		}
		else if(eventType == EventType.TOGGLE_ACTIVATE)
		{
			isComplete = true;
		}
		else if(eventType == EventType.TOGGLE_DEACTIVATE)
		{
			isComplete = true;
		}
	}
	
	public void EndSequence()
	{
		if(eventType == EventType.USEQUENCE)
		{
			isComplete = true;
		}
	}
}
