/*
 * Captures a Player-tagged collider's SwimmingPlayer to this transform on entering the trigger and
 * frees it on exit.
 */
using UnityEngine;

public class BubbleLevel : MonoBehaviour
{

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			SwimmingPlayer player = other.GetComponent<SwimmingPlayer>();
			player.Capture(transform);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			SwimmingPlayer player = other.GetComponent<SwimmingPlayer>();
			player.Free();
		}
	}

}
