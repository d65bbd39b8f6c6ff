using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AC;

public class JalmeraAndDogInteraction : MonoBehaviour
{
    public Animator jalmeraAnim;
    public Animator dogAnim;

    private bool dogEnabled = false;
    private bool dogIsWaiting = true;
    private float dogWaitingTimer; //counts the time dog waits before becoming idle
    public float dogWaitTimeBeforeIdle = 5.0f; //how long the dog should wait before becoming idle
    private bool dogIdling = false;
    private float dogIdleTimeout = 2.0f; //how long a certain idle animation clip will play before another starts
    public float dogIdleTime;
    private int dogLastIdleAction;
    private bool dogIsLaying = false;
    private bool dogWaitIndefinitely = false;

    public AC.Cutscene enableDogMainActions;
    public AC.Cutscene disableDogMainActions;
    public AC.Cutscene enableDogStandUp;
    public AC.Cutscene enableDogLayingAction;

    private bool jalmeraIsHappy = false;
    public enum JoelsNeed
    {
        LAY_AND_PET,
        STAND_AND_PET,
        LAY_AND_LICK,
        STAND_AND_LICK,
        THROW_BALL,
        UNDECIDED
    };
    public JoelsNeed joelsNeed = JoelsNeed.UNDECIDED;
    private JoelsNeed joelsLastNeed = JoelsNeed.UNDECIDED; //makes sure the next need Jalmera decides after his need is met is not the same need
    public float jalmeraShowsYouNeedTimer;
    public float howOftenJalmeraShowsHisNeed = 4.0f; //in seconds
    private bool dogInCorrectPositionForJoelsNeed = false;
    private bool jalmeraIsEncouragingYou = false;
    private bool jalmeraIsIneractingWithDog = false;
    public float jalmeraInteractWithDogTime = 4.0f;
    public float jalmeraNeedNotMetTimer; //counts the time Jalmera's need has not been met when the dog is in front of him
    public float howOftenJalmeraShowsDispleasure = 20.0f; //in seconds
    private bool jalmeraIsShowingDispleasure = false;
    private bool jalmeraIsShowingHappy = false;

    public void EnableDog(int enabled)
    {
        bool b = false;
        if(enabled == 1)
        {
            b = true;
        }
        dogEnabled = b;
        jalmeraAnim.SetInteger("Idle", 1);
        JalmeraDecideNeed(); //jalmera decides what he wants during a pack-holding session
    }

    void Update()
    {
        if(dogEnabled)
        {
            if(!jalmeraIsIneractingWithDog && !jalmeraIsEncouragingYou && !jalmeraIsShowingHappy)
            {
                jalmeraShowsYouNeedTimer += Time.deltaTime; //this is the timer that keeps track of when Jalmera should show you his need
            }
            else
            {
                jalmeraShowsYouNeedTimer = 0f;
            }
            if(!jalmeraIsIneractingWithDog && !jalmeraIsEncouragingYou && !jalmeraIsShowingHappy && jalmeraShowsYouNeedTimer >= howOftenJalmeraShowsHisNeed)
            {
                JalmeraShowsYouNeed();
            }

            if(joelsNeed != JoelsNeed.UNDECIDED && !jalmeraIsIneractingWithDog && !jalmeraIsEncouragingYou && !jalmeraIsShowingHappy)
            {
                jalmeraNeedNotMetTimer += Time.deltaTime;
            }
            else
            {
                jalmeraNeedNotMetTimer = 0f;
            }
            if(!jalmeraIsIneractingWithDog && !jalmeraIsEncouragingYou && !jalmeraIsShowingHappy && jalmeraNeedNotMetTimer >= howOftenJalmeraShowsDispleasure)
            {
                JalmeraShowsDispleasure();
            }

            if(dogIsWaiting && !dogIdling)
            {
                dogIdleTime += Time.deltaTime;
            }
            else
            {
                dogIdleTime = 0f;
            }
            if(dogIdleTime >= dogIdleTimeout && dogIsWaiting && !dogIdling)
            {
                DogIdleAction();
            }

            if(!dogIsWaiting && !dogWaitIndefinitely)
            {
                dogWaitingTimer += Time.deltaTime;
            }
            else
            {
                dogWaitingTimer = 0f;
            }
            if(dogWaitingTimer >= dogWaitTimeBeforeIdle && dogWaitIndefinitely == false)
            {
                dogIsWaiting = true; //dog starts waiting again after expected wait time for another dog idle action is expired
            }

            if(dogIsLaying)
            {
                if(jalmeraAnim.GetInteger("Idle") != 0)
                {
                    jalmeraAnim.SetInteger("Idle", 0); //places Jalmera next to the dog if the dog is laying down
                }
            }
            else
            {
                if(jalmeraAnim.GetInteger("Idle") == 0)
                {
                    jalmeraAnim.SetInteger("Idle", 1); //puts Jalmera back in the middle if the dog stands up
                }
            }

            //if the dog is waiting after being idle, reset the int "Standing" to 0
            if(!dogIdling && dogIsWaiting)
            {
                if(dogAnim.GetCurrentAnimatorStateInfo(0).IsName("StandIdle") && dogAnim.GetInteger("Standing") > 0)
                {
                    dogAnim.SetInteger("Standing", 0);
                    Debug.Log("detected Dog is back to StandIdle from an idle animation, reset Stanging int to 0");
                }
            }
        }
    }

    //Jalmera will decide what he wants the dog to do or can do. the decision needs to be different from the last decision.
    public void JalmeraDecideNeed()
    {
        do
        {
            joelsNeed = (JoelsNeed)Random.Range(0, 4);
        } while (joelsNeed == joelsLastNeed);
        joelsLastNeed = joelsNeed;
        Debug.Log("jalmera just decided his need: " + joelsNeed);
        jalmeraNeedNotMetTimer = 0f; //resets timer to keep Jalmera from becoming displeased as soon as he decides his need while the dog stands in front of him
        JalmeraShowsYouNeed(); //after deciding what he needs still must show the dog that he needs this
    }
    private void JalmeraShowsYouNeed()
    {
        jalmeraIsEncouragingYou = true;
        StartCoroutine(DoJalmeraShowsYouNeed());
    }
    private IEnumerator DoJalmeraShowsYouNeed()
    {
        switch (joelsNeed) //this switch controls how Jalmera behaves based on what he needs the dog to do or where the dog must be for him to get what he needs
        {
            case JoelsNeed.LAY_AND_LICK:
                jalmeraAnim.SetBool("CouchPat", true);
                break;
            case JoelsNeed.LAY_AND_PET:
                jalmeraAnim.SetBool("CouchPat", true);
                break;
            case JoelsNeed.STAND_AND_LICK:
                jalmeraAnim.SetInteger("Want", Random.Range(1, 3));
                break;
            case JoelsNeed.STAND_AND_PET:
                jalmeraAnim.SetInteger("Want", Random.Range(1, 3));
                break;
            case JoelsNeed.THROW_BALL:
                jalmeraAnim.SetInteger("Want", Random.Range(1, 3));
                break;
        }
        yield return new WaitForSeconds(Random.Range(1.0f, 1.5f)); //wait some time at the end of encouragement
        jalmeraAnim.SetInteger("Want", 0);
        howOftenJalmeraShowsHisNeed = Random.Range(4.0f, 12.0f); //Jalmera shows his need yet again at random time intervals
        jalmeraIsEncouragingYou = false;
    }
    private void JalmeraShowsDispleasure()
    {
        jalmeraIsShowingDispleasure = true;
        jalmeraIsHappy = false;
        StartCoroutine(DoJalmeraShowsDispleasure());
    }
    private IEnumerator DoJalmeraShowsDispleasure()
    {
        yield return new WaitForSeconds(Random.Range(1.25f, 2.0f)); //wait some time after jalmera's displeasure timer expires
        jalmeraAnim.SetBool("No", true);
        yield return new WaitForSeconds(Random.Range(0.75f, 1.25f)); //wait some time before making a dog idle action
        DogIdleAction();
        jalmeraNeedNotMetTimer = 0f;
        howOftenJalmeraShowsDispleasure = Random.Range(15.0f, 25.0f);
        jalmeraIsShowingDispleasure = false;
    }
    private void JalmeraShowsHappy()
    {
        jalmeraIsShowingHappy = true;
        StartCoroutine(DoJalmeraShowsHappy());
    }
    private IEnumerator DoJalmeraShowsHappy()
    {
        int clapOrMore = Random.Range(0, 2);
        if(clapOrMore == 0)
                jalmeraAnim.SetBool("Clapping", true);
        else
                jalmeraAnim.SetBool("More", true);
        yield return new WaitForSeconds(4.0f);
        jalmeraIsShowingHappy = false;
    }
    private void JalmeraShowsEncouragement()
    {
        Debug.Log("Jalmera is showing encouragement, the dog is in the right position to meet his need");
        jalmeraIsEncouragingYou = true;
        StartCoroutine(DoJalmeraShowsEncouragement());
    }
    private IEnumerator DoJalmeraShowsEncouragement()
    {
        yield return null;
        jalmeraIsEncouragingYou = false;
    }
    private void JalmeraPetDogWhileLaying()
    {
        jalmeraIsIneractingWithDog = true;
        StartCoroutine(DoJalmeraPetDogWhileLaying());
    }
    private IEnumerator DoJalmeraPetDogWhileLaying()
    {
        if(jalmeraAnim.GetInteger("Idle") != 0)
        {
            jalmeraAnim.SetInteger("Idle", 0); //puts jalmera next to dog
            yield return null;
        }
        jalmeraAnim.SetInteger("Pet", -1); //jalmera pets dog
        jalmeraInteractWithDogTime = Random.Range(3.0f, 7.0f);
        yield return new WaitForSeconds(jalmeraInteractWithDogTime);
        jalmeraAnim.SetInteger("Pet", 0); //reset Jalmera's pet action
        DogLayOnCouch(); //dog just laid down so get him to lay down again
        yield return null;
        DogStand(); //dog gets up to meet Jalmera's need
        yield return null;
        StartCoroutine(MatchedNeed());
    }
    private void JalmeraPetDogWhileStanding()
    {
        jalmeraIsIneractingWithDog = true;
        StartCoroutine(DoJalmeraPetDogWhileStanding());
    }
    private IEnumerator DoJalmeraPetDogWhileStanding()
    {
        jalmeraAnim.SetInteger("Pet", 1); //jalmera stands and pets dog
        jalmeraInteractWithDogTime = Random.Range(3.0f, 7.0f);
        yield return new WaitForSeconds(jalmeraInteractWithDogTime);
        jalmeraAnim.SetInteger("Pet", 0); //reset Jalmera's pet action
        DogStand();
        yield return null;
        StartCoroutine(MatchedNeed());
    }
    private void JalmeraDogLickWhileLaying()
    {
        jalmeraIsIneractingWithDog = true;
        StartCoroutine(DoJalmeraDogLickWhileLaying());
    }
    private IEnumerator DoJalmeraDogLickWhileLaying()
    {
        if(jalmeraAnim.GetInteger("Idle") != 0)
        {
            jalmeraAnim.SetInteger("Idle", 0); //puts jalmera next to dog
            yield return null;
        }
        jalmeraAnim.SetInteger("Lick", -1); //put jalmera's face down
        DogLayingLickJalmera(); //sets dog's lying action to lick jalmera
        jalmeraInteractWithDogTime = Random.Range(3.0f, 7.0f);
        yield return new WaitForSeconds(jalmeraInteractWithDogTime); //wait some time before dog gets up
        jalmeraAnim.SetInteger("Lick", 0); //reset Jalmera's lick action
        DogLayOnCouch(); //dog just laid down so get him to lay down again
        yield return null;
        DogStand();
        yield return null;
        StartCoroutine(MatchedNeed());
    }
    private void JalmeraDogLickWhileStanding()
    {
        jalmeraIsIneractingWithDog = true;
        StartCoroutine(DoJalmeraDogLickWhileStanding());
    }
    private IEnumerator DoJalmeraDogLickWhileStanding()
    {
        jalmeraAnim.SetInteger("Lick", 1); //turn jalmera's back to dog
        DogStandLickJalmera(); //sets dog's standing action to lick jalmera
        jalmeraInteractWithDogTime = Random.Range(3.0f, 7.0f);
        yield return new WaitForSeconds(jalmeraInteractWithDogTime); //wait some time before dog stands up
        jalmeraAnim.SetInteger("Lick", 0); //reset Jalmera's lick action
        DogStand();
        yield return null;
        StartCoroutine(MatchedNeed());
    }
    private void ResetJalmera()
    {
        jalmeraAnim.SetInteger("Idle", 1); //move Jalmera back in the middle
        jalmeraAnim.SetInteger("Lick", 0);
        jalmeraAnim.SetInteger("Pet", 0);
        jalmeraAnim.SetInteger("Want", 0);
    }

    //this checks the dog's action after coming out of a menu action to see if he matches Jalmera's current need
    private void CompareJoelsNeedToDogAction()
    {
        Debug.Log("comparing Jalmera's need to current dog action");
        bool isInCorrectPosition = false;
        bool interactivePosition = false;
        switch (joelsNeed)
        {
            case JoelsNeed.LAY_AND_LICK:
                if(dogAnim.GetInteger("Laying") == 1 || dogAnim.GetInteger("Laying") == 2) //if dog is laying down on couch
                {
                    isInCorrectPosition = true;
                }
                break;
            case JoelsNeed.LAY_AND_PET:
                if(dogAnim.GetInteger("Laying") == 1 || dogAnim.GetInteger("Laying") == 2) //if dog is laying down on couch
                {
                    isInCorrectPosition = true;
                }
                else if(dogAnim.GetInteger("Laying") == 4) //if dog is in lying on couch position and leaning in on Jalmera to pet
                {
                    JalmeraPetDogWhileLaying(); //Jalmera pets dog only when dog is in lean in position
                    interactivePosition = true;
                }
                break;
            case JoelsNeed.STAND_AND_LICK:
                if(dogAnim.GetInteger("Standing") < 2 && dogAnim.GetInteger("Laying") == 0) //if dog is sitting or standing normally and not on couch
                {
                    isInCorrectPosition = true;
                }
                break;
            case JoelsNeed.STAND_AND_PET:
                if(dogAnim.GetInteger("Standing") < 2 && dogAnim.GetInteger("Laying") == 0) //if dog is sitting or standing normally and not on couch
                {
                    isInCorrectPosition = true;
                }
                else if(dogAnim.GetInteger("Standing") == 6) //if dog is in standing and leaning in on jalmera to pet
                {
                    JalmeraPetDogWhileStanding(); //Jalmera pets dog only when dog is in lean in position
                    interactivePosition = true;
                }
                break;
            case JoelsNeed.THROW_BALL:
                break;
        }
        if (interactivePosition == true) //if the dog is in an interactive position set to "true", stop dog idle actions and stop displeasure and encouragement
        {
            jalmeraIsIneractingWithDog = true;
            dogWaitIndefinitely = true; //stop dog idle actions
        }
        else if (isInCorrectPosition == true) //if the dog is in a certain position to meet Jalmera's need, show encouragement
        {
            JalmeraShowsEncouragement();
        }
        else //if the dog stops in a position and Jalmera doesn't get what he needs, show displeasure
        {
            if(!jalmeraIsIneractingWithDog && !jalmeraIsEncouragingYou && !jalmeraIsShowingHappy)
            {
                JalmeraShowsDispleasure();
            }
        }
    }
    private IEnumerator MatchedNeed() //stops interacting flow if Jalmera gets what he needs
    {
        JalmeraShowsHappy();
        jalmeraIsHappy = true; //usually on if jalmera gets exactly what he needs
        yield return null;
        DogGetsExcited();
        yield return new WaitForSeconds(4.0f);
        jalmeraIsIneractingWithDog = false; //positive reaction for Jalmera is done
        JalmeraDecideNeed(); //new need for Jalmera!
    }
    private void DogGetsExcited()
    {
        dogIsWaiting = true;
        StartCoroutine(DoDogGetsExcited());
    }
    private IEnumerator DoDogGetsExcited()
    {
        do
        {
            yield return null; //wait for dog to finish idling before you excite
        } while(dogIdling);
        dogAnim.SetInteger("Sitting", 0);
        dogAnim.SetInteger("Grabing", 0);
        dogAnim.SetInteger("Laying", 0);
        if(dogAnim.GetInteger("Standing") > 1)
        {
            dogAnim.SetInteger("Standing", 0); //sets dog to normal standing before excitement
            yield return null;
        }
        int excitedOrNot = Random.Range(0, 2);
        if(excitedOrNot > 0)
        {
            dogIdling = true;
            int excitedAction = Random.Range(10, 12); //sets the dog to a random idle excited animation
            dogAnim.SetInteger("Standing", excitedAction);
            dogLastIdleAction = excitedAction;
            yield return null;
        }
        dogIdling = false;
    }
    public void DogSit()
    {
        dogWaitIndefinitely = false;
        disableDogMainActions.Interact();
        enableDogStandUp.Interact();
        dogIsWaiting = false;
        StartCoroutine(DoDogSit());
    }
    private IEnumerator DoDogSit()
    {
        do
        {
            yield return null; //wait for dog to finish idling before you sit him down
        } while(dogIdling);
        int standingInt = dogAnim.GetInteger("Standing"); //check if the dog is leaning in while standing or has just returned from an idle action
        if(standingInt > 1)
        {
            dogAnim.SetInteger("Standing", 0); //if dog is here, dog isn't playing an idle action and is not in the normal stand position
        }
        dogAnim.SetInteger("Laying", 0);
        dogAnim.SetInteger("Grabing", 0);
        yield return null;
        dogAnim.SetInteger("Sitting", 1);
        yield return new WaitForSeconds(0.5f);
        CompareJoelsNeedToDogAction();
    }
    public void DogStand()
    {
        dogWaitIndefinitely = false;
        dogIsWaiting = false;
        StartCoroutine(DoDogStand());
    }
    private IEnumerator DoDogStand()
    {
        dogAnim.SetInteger("Sitting", 0);
        dogAnim.SetInteger("Grabing", 0);
        dogAnim.SetInteger("Laying", 0);
        yield return null;
        dogAnim.SetInteger("Standing", 0);
        yield return null;
        CompareJoelsNeedToDogAction();
        enableDogMainActions.Interact();
    }
    public void DogStandActionChoice()
    {
        if(joelsNeed == JoelsNeed.STAND_AND_LICK)
        {
            JalmeraDogLickWhileStanding();
        }
        else if(joelsNeed == JoelsNeed.STAND_AND_PET)
        {
            DogStandLeanInOnJalmera();
        }
        else
        {
            DogLeanInWrongAction();
        }
    }
    public void DogLayOnCouch()
    {
        dogWaitIndefinitely = true;
        disableDogMainActions.Interact();
        dogIsWaiting = false;
        dogIdling = false;
        StartCoroutine(DoDogLayOnCouch());
    }
    private IEnumerator DoDogLayOnCouch()
    {
        dogAnim.SetInteger("Standing", 0);
        dogAnim.SetInteger("Sitting", 0);
        dogAnim.SetInteger("Grabing", 0);
        dogAnim.SetInteger("Laying", 1);
        yield return null;
        enableDogLayingAction.Interact();
        enableDogStandUp.Interact();
        CompareJoelsNeedToDogAction();
        int dogGetsHappy = Random.Range(0, 2); //dog sometimes gets happy while laying
        if(dogGetsHappy == 1)
        {
            dogAnim.SetInteger("Laying", 2);
        }
    }
    public void DogIsLaying()
    {
        Debug.Log("DogIsLaying called from animation clip");
        dogIsLaying = true;
    }
    public void DogIsStanding()
    {
        Debug.Log("DogIsStanding called from animation clip");
        dogIsLaying = false;
    }
    public void DogLayingActionChoice()
    {
        if(joelsNeed == JoelsNeed.LAY_AND_LICK)
        {
            if(dogAnim.GetInteger("Laying") == 1 || dogAnim.GetInteger("Laying") == 2)
            {
                JalmeraDogLickWhileLaying();
            }
            else
            {
                DogLayingLeanInOnJalmera();
            }
        }
        else
        {
            DogLayingLeanInOnJalmera();
        }
    }
    public void DogLayingLickJalmera()
    {
        dogWaitIndefinitely = true;
        dogIsWaiting = false;
        StartCoroutine(DoDogLayingLickJalmera());
    }
    private IEnumerator DoDogLayingLickJalmera()
    {
        do
        {
            yield return null;
        } while(dogIdling);
        int layingInt = dogAnim.GetInteger("Laying");
        if(layingInt > 1)
        {
            int dogLayChoice = Random.Range(1, 3); //choose a laying position at random
            dogAnim.SetInteger("Laying", dogLayChoice);
            yield return null;
        }
        dogAnim.SetInteger("Laying", 3);
    }
    public void DogLayingLeanInOnJalmera()
    {
        dogIsWaiting = false;
        StartCoroutine(DoDogLayingLeanInOnJalmera());
    }
    private IEnumerator DoDogLayingLeanInOnJalmera()
    {
        do
        {
            yield return null;
        } while(dogIdling);
        int layingInt = dogAnim.GetInteger("Laying");
        if(layingInt > 1)
        {
            int dogLayChoice = Random.Range(1, 3); //choose a laying position at random
            dogAnim.SetInteger("Laying", dogLayChoice);
            yield return null;
        }
        dogAnim.SetInteger("Laying", 4);
        yield return null;
        CompareJoelsNeedToDogAction();
    }
    private void DogStandLickJalmera()
    {
        Debug.Log("DogStandLickJalmera called");
        disableDogMainActions.Interact();
        dogIsWaiting = false;
        dogWaitIndefinitely = true;
        dogIdling = false;
        StartCoroutine(DoDogStandLickJalmera());
    }
    private IEnumerator DoDogStandLickJalmera()
    {
        dogAnim.SetInteger("Standing", 0);
        yield return null;
        dogAnim.SetInteger("Standing", 7);
    }
    private void DogStandLeanInOnJalmera()
    {
        disableDogMainActions.Interact();
        dogIsWaiting = false;
        StartCoroutine(DoDogStandLeanInOnJalmera());
    }
    private IEnumerator DoDogStandLeanInOnJalmera()
    {
        dogAnim.SetInteger("Laying", 0);
        dogAnim.SetInteger("Sitting", 0);
        dogAnim.SetInteger("Grabing", 0);
        if(dogAnim.GetInteger("Standing") > 0)
        {
            dogAnim.SetInteger("Standing", 0);
            yield return null;
        }
        dogAnim.SetInteger("Standing", 6);
        yield return null;
        CompareJoelsNeedToDogAction();
    }
    private void DogLeanInWrongAction()
    {
        disableDogMainActions.Interact();
        dogIsWaiting = false;
        StartCoroutine(DoDogLeanInWrongAction());
    }
    private IEnumerator DoDogLeanInWrongAction()
    {
        dogAnim.SetInteger("Laying", 0);
        dogAnim.SetInteger("Sitting", 0);
        dogAnim.SetInteger("Grabing", 0);
        if(dogAnim.GetInteger("Standing") > 0)
        {
            dogAnim.SetInteger("Standing", 0);
            yield return null;
        }
        dogAnim.SetInteger("Standing", 6);
        yield return null;
        CompareJoelsNeedToDogAction();
    }
    private void DogIdleAction()
    {
        dogIdleTime = 0;
        if(dogIsWaiting) //only do idle action if dog is still waiting
        {
            dogIdling = true;
            enableDogMainActions.Interact();
            StartCoroutine(StartDogIdleAction());
        }
    }
    private IEnumerator StartDogIdleAction()
    {
        dogAnim.SetInteger("Laying", 0);
        dogAnim.SetInteger("Sitting", 0);
        dogAnim.SetInteger("Grabing", 0);
        if(dogIsWaiting) //if the dog is not waiting, motions will be going to the dog anim from main menu choices and will screw with the dog
        {
            yield return null;
        }
        int dogIdleAction = 0;
        int lookOrOtherIdleAction = Random.Range(0, 2); //0 for plays that end looking at player 1 for others (bury manual input and head down)
        int minActionInt;
        int maxActionInt;
        if(lookOrOtherIdleAction == 0)
        {
            minActionInt = 2;
            maxActionInt = 6;
        }
        else
        {
            minActionInt = 8;
            maxActionInt = 12;
        }
        do
        {
            dogIdleAction = Random.Range(minActionInt, maxActionInt); //pick a random idle normal standing number
        } while (dogIdleAction == dogLastIdleAction); //keep picking random idle action until it is different from the last one
        dogLastIdleAction = dogIdleAction;
        if(dogIsWaiting) //if dog is still waiting set his idle animation
        {
            dogAnim.SetInteger("Standing", dogIdleAction);
        }
        yield return new WaitForSeconds(2.0f); //make sure idle animation is playing before making dog able to idle.
        dogIdling = false; //just finished idling
    }
    private void ResetDog()
    {
        dogAnim.SetInteger("Standing", 0);
        dogAnim.SetInteger("Laying", 0);
        dogAnim.SetInteger("Sitting", 0);
        dogAnim.SetInteger("Grabing", 0);
    }
}
