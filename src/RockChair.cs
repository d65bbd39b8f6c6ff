/*
 * Rocks a chair by pushing its Rigidbody along z, and plays one or two Animators at a frame set by
 * that position. When rocking is on, the first InteractionA press starts ten timed pushes, and
 * each later press pushes once. FixedUpdate maps the position to animation time and counts
 * rockTime while a push is recent. Update fires the timeout cutscene once, either when rockTime
 * passes rockTimeMax or when rockedTimeout seconds have passed since the first rock.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using AC;

public class RockChair : MonoBehaviour {

	private PlayerInput playerInput;
	public float rockForce;

	public Animator chairAnimator;
    public Animator chairAnimator2;
	public string animationStateName;

	public float minRockDistance;
	public float maxRockDistance;
	public float maxNormalizedTime = 0.9f;
	public Transform pin;
	public float minNormalizedTime;	

	public float rockTimeMax = 10f;
	public float rockValue;

	public bool isRocking;
	public bool hasRocked;
	/// <summary>
	/// Blocks further pushes until the button is released.
	/// </summary>
	private bool wasPressed = false;
	public bool hasRockedOut = false;

	public float rockTimeoutTimer = 1f;
	public float currentRockedTimeout;
	public float rockedTimeout = 20f;
    public float rockTime;
    /// <summary>
    /// Reset to rockTimeoutTimer by each push and counted down in FixedUpdate. rockTime grows only
    /// while this value is positive.
    /// </summary>
    public float currentTimeout;
    public AC.Cutscene cutsceneTimeout;
    public float rockCount = 0;

	void Start () {
		isRocking = false;
		hasRocked = false;
		hasRockedOut = false;
        rockCount = 0;
		playerInput = GameObject.FindWithTag("GameEngine").GetComponent<PlayerInput>();
	}
	
	public void TurnOn()
	{
		isRocking = true;
		hasRocked = false;
	}
	
	public void TurnOff()
	{
		isRocking = false;
	}

	public void TurnRyanOn()
	{
		chairAnimator.Play ("CouchIdle");
	}

    public void SendRockCount()
    {
        Analytics.CustomEvent("HospitalTime", new Dictionary<string, object>
        {
            { "RockCount", rockCount },
            { "Time", Time.timeSinceLevelLoad }
        });
    }

    void Update()
    {
    	if (KickStarter.playerInput.InputGetButtonDown ("InteractionA")) 
    	{
			if (!wasPressed && isRocking)
			{
				if(!hasRocked)
				{
					hasRocked = true;
					StartCoroutine("DoApplyRockForce");
				}
				else
				{
					ApplyRockForce ();
				}
			}				
			wasPressed = true;
		}
		if(KickStarter.playerInput.InputGetButtonUp("InteractionA"))
        {
            // Counts every release, whether or not rocking is on. SendRockCount reports this count
            // together with the time since level load.
            rockCount++;
			wasPressed = false;
		}

        // hasRockedOut makes the cutscene fire only once, from whichever limit is reached first.
        if (rockTime > rockTimeMax && !hasRockedOut)
        {
            hasRockedOut = true;
			if(cutsceneTimeout != null)
			{
				cutsceneTimeout.Interact();
			}
        }

        if(hasRocked)
        {            
            currentRockedTimeout += Time.deltaTime;
            if (currentRockedTimeout > rockedTimeout && !hasRockedOut)
            {
                hasRockedOut = true;
				if(cutsceneTimeout != null)
				{
					cutsceneTimeout.Interact();
				}
            }
        }
    }
	
	void FixedUpdate()
	{		
		if(isRocking)
		{
			UpdateAnimation();		
		}
	}
	
	void UpdateAnimation()
	{
		// Down is at the pin.z + max, up is at pin.z - min
		
		float max = pin.position.z + maxRockDistance;
		float min = pin.position.z - minRockDistance;
		
		// Maps pin.z+max to 0 and pin.z-min to 1. With the pin at 0, both distances at 1 and the
		// chair at 0.5, val is 0.25 and the frame is 0.75 before clamping.
		float val = Mathf.InverseLerp(max,min,transform.position.z);
		rockValue = Mathf.Round(val*1000)/1000;
		
		if(chairAnimator != null)
		{
			chairAnimator.Play(animationStateName,0,Mathf.Clamp(1f-rockValue,minNormalizedTime,maxNormalizedTime));
			chairAnimator.StopPlayback();
		}		
		if(chairAnimator2 != null)
		{
			chairAnimator2.Play(animationStateName,0,Mathf.Clamp(1f-rockValue,minNormalizedTime,maxNormalizedTime));
			chairAnimator2.StopPlayback();
		}
		
		currentTimeout -= Time.deltaTime;
		
		if(currentTimeout > 0)
			rockTime += Time.deltaTime;	
	}

    private IEnumerator DoApplyRockForce()
    {
		int count = 0;
		// The first push is immediate, and the tenth comes at 4.05 seconds.
		while(count < 10)
		{
        	count++;
			ApplyRockForce();
			yield return new WaitForSeconds(0.45f);
		}
    }
	
	private void ApplyRockForce()
	{
		// Pushes along the current z motion to add to the swing. Mathf.Sign gives 1 at zero
		// velocity, so a chair at rest is pushed forward.
		GetComponent<Rigidbody>().AddForce(Mathf.Sign(GetComponent<Rigidbody>().velocity.z)*Vector3.forward*rockForce,ForceMode.Acceleration);
		currentTimeout = rockTimeoutTimer;
		hasRocked = true;
	}
}
