using System;
using UnityEngine;

// The letters of one writer: their prefabs in order, the voice that reads them, and how many have been handed out.
[Serializable]
public class BottleGroup
{
	public enum BottlePerson
	{
		Family,
		Friend,
		Stranger,
		Nurse,
		Child
	}

	public BottlePerson person;
	public int currentMessage;
	public GameObject[] prefabs;
	public ManagedSound sound;
}
