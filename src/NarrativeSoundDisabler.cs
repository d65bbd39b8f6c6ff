/*
 * Inspector-editable pairing of one narrative event with sounds to disable.
 */
using System;
using UnityEngine;

[Serializable]
public class NarrativeSoundDisabler 
{
	public NarrativeEvents narrativeEvent;
	public ManagedSound[] sounds;
}
