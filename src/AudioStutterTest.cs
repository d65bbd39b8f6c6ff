/*
 * Test harness: PressB adds a copy of the sound with its index at 0. PressA plays every copy at
 * its own index and then advances that index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioStutterTest : MonoBehaviour
{
	public ManagedSound sound;
	public int i;
	
	public List<ManagedSound> instances;
	public List<int> indices;

	private void Start()
	{
	}

	private void OnGUI()
	{
		GUI.Label(new Rect(10f, 10f, 100f, 20f), "Count: " + instances.Count);
	}

	private void Update()
	{
		if (OuyaIntegration.GetButtonDown("PressA"))
		{
			for (int i = 0; i < instances.Count; i++)
			{
				instances[i].PlayAtIndex(indices[i]);
				indices[i]++;
				// The index wraps at the clip count, so with 3 clips an instance plays 0, 1, 2, 0.
				if (indices[i] >= instances[i].audioClipNames.Count)
				{
					indices[i] = 0;
				}
			}
		}
		else if (OuyaIntegration.GetButtonDown("PressB"))
		{
			ManagedSound managedSound = UnityEngine.Object.Instantiate<ManagedSound>(this.sound);
			this.instances.Add(managedSound);
			this.indices.Add(0);
		}
	}
}
