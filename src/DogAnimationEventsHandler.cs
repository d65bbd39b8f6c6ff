/*
 * Receives the dog's animation events and forwards them by name: lying and standing go to the
 * interaction controller, and sounds go to the sound controller.
 */
using UnityEngine;

public class DogAnimationEventsHandler : MonoBehaviour 
{
	public JalmeraAndDogInteraction animatorController;

	public void DogIsLaying()
	{
		// Missing controller only logs a warning rather than throwing.
		if(animatorController)
		{
			animatorController.DogIsLaying();	
		}
		else
		{
			Debug.LogWarning("DogAnimationEventsHandler: animatorController is missing");
		}
	}
	
	public void DogIsStanding()
	{
		if(animatorController)
		{
			animatorController.DogIsStanding();	
		}
		else
		{
			Debug.LogWarning("DogAnimationEventsHandler: animatorController is missing");
		}
	}

	public void TestEvent()
	{
		Debug.Log("DOG IS LAYING");
	}
	
	
	public DogSoundController dogSoundController;
	
	/// <summary>
	/// The sound relays have no null check, so an unassigned dogSoundController throws here.
	/// </summary>
	public void DogPantSound()
	{
		dogSoundController.DogPantSound();
	}
	public void DogChewSound()
	{
		dogSoundController.DogChewSound();
	}
	public void DogExcitedSound()
	{
		dogSoundController.DogExcitedSound();
	}
	public void DogWildSound()
	{
		dogSoundController.DogWildSound();
	}
}
