/*
 * Switches a dog between panting, chewing, excited, wild and barking sound loops, one at a time.
 * The pant, chew, excited and wild methods fade out whichever other sounds are playing and start
 * their own sound. They then record the new state and start a coroutine that briefly blocks
 * further state changes. Barking skips both the state check and that lockout.
 */
using UnityEngine;

using System.Collections;


public class DogSoundController : MonoBehaviour

{



    /// <summary>
    /// Master switch: while false, every public sound method returns without doing anything.
    /// </summary>
    public bool dogEnabled = false;



	public enum DogState {PANT, CHEW, EXCITED, WILD, DEFAULT, BARKING}

    /// <summary>
    /// Starts as DEFAULT, which no method sets again, so the first call to any state method passes
    /// the "not already in this state" check.
    /// </summary>
    public DogState dogState = DogState.DEFAULT;

    public ManagedSound dogPant;

    public ManagedSound dogChew;

    public ManagedSound dogExcited;

    public ManagedSound dogWild;

    public ManagedSound dogBark;



    

    /// <summary>
    /// Used both as the fade duration and as the lockout length in DogChangingStates. For example,
    /// with 0.5, a pant, chew, excited or wild request made within half a second of a change is
    /// ignored.
    /// </summary>
    public float soundTransitionTime = .5f;

    /// <summary>
    /// Set only by DogChangingStates; while true, the pant, chew, excited and wild methods do
    /// nothing.
    /// </summary>
    private bool changingStates = false;

   



    public void DogPantSound()

    {

        if(dogEnabled && dogState!=DogState.PANT && !changingStates)

        {

            if(dogExcited.source.isPlaying)

                dogExcited.FadeAndStop(soundTransitionTime);

			if(dogWild.source.isPlaying)
				
				dogWild.FadeAndStop(soundTransitionTime);

			if(dogChew.source.isPlaying)
				
				dogChew.FadeAndStop(soundTransitionTime);
			
			// Starts the target sound only if its source is not already playing.
			if(!dogPant.source.isPlaying)

                dogPant.PlayAndFade(soundTransitionTime);

            dogState = DogState.PANT;

            StartCoroutine(DogChangingStates());



        }

    }



    public void DogChewSound()

    {

        if (dogEnabled && dogState != DogState.CHEW && !changingStates)

        {

			if(dogExcited.source.isPlaying)
				
				dogExcited.FadeAndStop(soundTransitionTime);

			if(dogWild.source.isPlaying)
				
				dogWild.FadeAndStop(soundTransitionTime);

			if(dogPant.source.isPlaying)
				
				dogPant.FadeAndStop(soundTransitionTime);

			if(!dogChew.source.isPlaying)

                dogChew.PlayAndFade(soundTransitionTime);

            dogState = DogState.CHEW;

            StartCoroutine(DogChangingStates());

        }

    }

	
	/// <summary>
	/// Unlike the other state methods, this one ignores changingStates and the current state and
	/// starts no lockout. It can therefore cut into a transition or run again while already
	/// BARKING. No method fades out dogBark.
	/// </summary>
	public void DogBarkSound()
		
	{

		
		if (dogEnabled)
			
		{

			
			if(dogChew.source.isPlaying)
				
				dogChew.FadeAndStop(soundTransitionTime);
			
			if(dogWild.source.isPlaying)
				
				dogWild.FadeAndStop(soundTransitionTime);
			
			if(dogPant.source.isPlaying)
				
				dogPant.FadeAndStop(soundTransitionTime);

			if(dogExcited.source.isPlaying)
				
				dogExcited.FadeAndStop(soundTransitionTime);
			
			
			// Passes a fade time of 0, unlike the other sounds, which use soundTransitionTime.
			dogBark.PlayAndFade(0);
			
			// BARKING differs from every other state, so the next pant, chew, excited or wild call
			// is accepted unless a lockout is running.
			dogState = DogState.BARKING;


		}

		
	}

	
	
    public void DogExcitedSound()

    {

        //if excited not currently playing play excited, setup fade, and change dog state

        if (dogEnabled && dogState != DogState.EXCITED && !changingStates)

        {

			if(dogChew.source.isPlaying)
				
				dogChew.FadeAndStop(soundTransitionTime);
			
			if(dogWild.source.isPlaying)
				
				dogWild.FadeAndStop(soundTransitionTime);
			
			if(dogPant.source.isPlaying)
				
				dogPant.FadeAndStop(soundTransitionTime);

			if(!dogExcited.source.isPlaying)

                dogExcited.PlayAndFade(soundTransitionTime);

            dogState = DogState.EXCITED;

            StartCoroutine(DogChangingStates());



        }

    }





    public void DogWildSound()

    {

        if (dogEnabled && dogState != DogState.WILD && !changingStates)

        {

			if(dogExcited.source.isPlaying)
				
				dogExcited.FadeAndStop(soundTransitionTime);
			
			if(dogPant.source.isPlaying)
				
				dogPant.FadeAndStop(soundTransitionTime);
			
			if(dogChew.source.isPlaying)
				
				dogChew.FadeAndStop(soundTransitionTime);
			
			if(!dogWild.source.isPlaying)

                dogWild.PlayAndFade(soundTransitionTime);

            dogState = DogState.WILD;

            StartCoroutine(DogChangingStates());



        }

    }



    /// <summary>
    /// Callers start this only when changingStates is false, so at most one instance runs at a
    /// time. The flag clears after soundTransitionTime seconds of scaled game time.
    /// </summary>
    IEnumerator DogChangingStates()

    {

        changingStates = true;

        yield return new WaitForSeconds(soundTransitionTime);

        changingStates = false;

    }

}
