/*
 * Plays the dog trainer's voice lines for a run of tricks, each fading in over one second through
 * ManagedSound. Some calls first fade out the line they replace, over 0.5 or 1 second. The flags
 * playedTrick1, playedTrick2Intro and playedTreat make those three lines play once. Only the treat
 * flag has a reset method here.
 */
using UnityEngine;

public class DogTrainerController : MonoBehaviour
{
	public ManagedSound dogTrainerTrick1;
	public ManagedSound dogTrainerTrick1Up;
	public ManagedSound dogTrainerTrick1HeThinks;
	
	public bool playedTrick1;
	
	public ManagedSound dogTrainerTrick2;
	public ManagedSound dogTrainerTrick3;
	public ManagedSound dogTrainerTreat;
	public ManagedSound dogTrainerTrick3Speak;
	public ManagedSound dogTrainerGetDown;
	public ManagedSound dogTrainerTrick2Go;
	public ManagedSound dogTrainerTrick2CaughtIt;
	public ManagedSound dogTrainerTrick2Intro;
	public ManagedSound dogTrainerTrick2DroppedIt;
	public bool playedTrick2Intro;
	
	public bool playedTreat;
	
	public void PlayDogTrainerGetDown()
	{
		dogTrainerGetDown.PlayAndFade(1f);		
	}
	
	public void ResetDogTrainerTreat()
	{
		playedTreat = false;
	}
	
	/// <summary>
	/// Plays at most once until ResetDogTrainerTreat clears the flag.
	/// </summary>
	public void PlayDogTrainerTreat()
	{
		if(!playedTreat)
		{
			Debug.Log("Play Dog Trainer Treat");
			dogTrainerTreat.PlayAndFade(1f);
			playedTreat = true;
		}
	}
	
	public void PlayDogTrainerTrick1()
	{
		if(!playedTrick1)
		{
			Debug.Log("Play Dog Trainer Trick 1");
			// Trick 1 and the trick 2 intro each fade the other out, so the two lines never
			// overlap.
			dogTrainerTrick2Intro.FadeAndStop(1f);
			dogTrainerTrick1.PlayAndFade(1f);	
			playedTrick1 = true;
		}		
	}
	
	public void PlayDogTrainerTrick1Up()
	{
		dogTrainerTrick1Up.PlayAndFade(1f);
	}
	
	public void PlayDogTrainerTrick1HeThinks()
	{
		dogTrainerTrick1HeThinks.PlayAndFade(1f);
	}
	
	public void PlayDogTrainerTrick2Intro()
	{
		if(!playedTrick2Intro)
		{
			dogTrainerTrick1.FadeAndStop(1f);
			dogTrainerTrick2Intro.PlayAndFade(1f);	
			playedTrick2Intro = true;
		}
	}
	
	public void PlayDogTrainerTrick2()
	{
		dogTrainerTrick2.PlayAndFade(1f);	
	}	
	
	/// <summary>
	/// Go, CaughtIt and DroppedIt all cut the trick 2 line short with a 0.5-second fade before
	/// their own line.
	/// </summary>
	public void PlayDogTrainerTrick2Go()
	{
		dogTrainerTrick2.FadeAndStop(0.5f);
		dogTrainerTrick2Go.PlayAndFade(1f);		
	}	
	
	public void PlayDogTrainerTrick2CaughtIt()
	{	
		dogTrainerTrick2.FadeAndStop(0.5f);
		dogTrainerTrick2CaughtIt.PlayAndFade(1f);		
	}	
	
	public void PlayDogTrainerTrick2DroppedIt()
	{			
		dogTrainerTrick2.FadeAndStop(0.5f);
		dogTrainerTrick2DroppedIt.PlayAndFade(1f);	
	}
	
	public void PlayDogTrainerTrick3()
	{
		// Trick 3 replaces the trick 2 intro rather than trick 2 itself.
		dogTrainerTrick2Intro.FadeAndStop(0.5f);
		dogTrainerTrick3.PlayAndFade(1f);		
	}
	
	public void PlayDogTrainerTrick3Speak()
	{
		dogTrainerTrick3Speak.PlayAndFade(1f);		
	}
}
