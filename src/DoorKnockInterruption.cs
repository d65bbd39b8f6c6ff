/*
 * After StartInterruptions, counts a timer down each frame. When it runs out, it plays a knock,
 * enables the door exit, plays the voice 1 to 2 seconds later, picks the next knock time between
 * the min and max, and schedules the exit to be disabled after respondToDoorKnockTimeout. The
 * timer starts at 0, so the first knock comes on the first frame.
 */
using UnityEngine;
using AC;

public class DoorKnockInterruption : MonoBehaviour 
{
	public ManagedSound doorKnock;
	public ManagedSound interruptVoice;
	public Cutscene enableDoorExitCutscene;
	public Cutscene disableDoorExitCutscene;
	public float minTimeBetweenKnocks = 30f;
	public float maxTimeBetweenKnocks = 120f;
	public float respondToDoorKnockTimeout = 10f;
	
	private bool interrupt;
	private float interruptTimer;
	
	private void Start()
	{
	}
	
	private void Update()
	{
		if(interrupt)
		{
			interruptTimer -= Time.deltaTime;
			if(interruptTimer <= 0f) Interrupt();
		}
	}
	
	public void StartInterruptions()
	{
		interrupt = true;
	}
	
	public void LastInterruption()
	{
		interrupt = false;
		if(interruptVoice != null && interruptVoice.source.isPlaying)
		{
			// Retries after the rest of the clip plus one second: an 8-second clip at 5 seconds
			// waits 4 seconds.
			Invoke("LastInterruption", interruptVoice.source.clip.length - interruptVoice.source.time + 1f);
			return;
		}		
		if(interruptVoice != null) interruptVoice.Play();
	}
	
	private void Interrupt()
	{
		if(doorKnock != null)
		{
			doorKnock.Play();
		}
		enableDoorExitCutscene.Interact();
		if(interruptVoice != null) 
		{ 
			interruptVoice.PlayDelayed(Random.Range(1f, 2f)); 
		}
		// Reschedules only while interruptions are on, so no new knock is set after
		// LastInterruption.
		if(interrupt) interruptTimer = Random.Range(minTimeBetweenKnocks, maxTimeBetweenKnocks);
		Invoke("DisableDoorExit", respondToDoorKnockTimeout);
	}
	
	private void DisableDoorExit()
	{
		Debug.Log("Disable Exit");
		disableDoorExitCutscene.Interact();
	}
}
