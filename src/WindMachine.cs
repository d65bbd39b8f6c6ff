using UnityEngine;

using System.Collections.Generic;
#if MULTIPLATFORM
using CnControls;
#endif

public class WindMachine : MonoBehaviour 
{
    public float windIntensity = 0f;

    private float target_windIntensity;
    private float currentTimer;
    private float old_windIntensity;
    private bool delay;

    public float minLerpValueChangeTime = 10f;
    public float maxLerpValueChangeTime = 30f;
    private float windLerpValueTimer = 5f;

	public float minIntensity = 0.2f;
	public float maxIntensity = 0.8f;
	
	public float delayToFirstChange = 15f;

    void Start ()
    {
		if(delayToFirstChange>0.0f)
		{
        	delay = true;
        	Invoke("DelayChange", delayToFirstChange);
		}

        currentTimer = 4f;
        windIntensity = minIntensity;
    }

    void Update ()
    {
		if(!delay)
		{
			if (windLerpValueTimer < currentTimer)
			{
				windLerpValueTimer += Time.deltaTime;
				windIntensity = Mathf.Lerp(old_windIntensity, target_windIntensity, windLerpValueTimer / currentTimer);
			}
			else
			{
				target_windIntensity = NewWindLerpValue();

				old_windIntensity = windIntensity;
				ResetLerpChangeTimer();
			}
		}
    }
	
	void DelayChange()
	{
		delay = false;
	}

    void ResetLerpChangeTimer()
    {
        currentTimer = Random.Range(minLerpValueChangeTime, maxLerpValueChangeTime);
        windLerpValueTimer = 0f;
    }
    
    float NewWindLerpValue()
    {
        // calculate probability
        List<int> weightedSteps = new List<int>
        {
            1, 1, 1, 1, 1, 1, 1,
            2, 2, 2, 2, 2,
            3, 3, 3, 3,
            4, 4, 4,
            5, 5, 5,
            6, 6,
            7, 7,
            8,
            9,
            10
        };

        float chance = weightedSteps[Random.Range(0, weightedSteps.Count)] / 10f;
		
		return minIntensity + ((maxIntensity-minIntensity) * chance);
    }
}
