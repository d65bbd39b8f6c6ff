/*
 * Drives the kart's engine, tyre, crowd and effect sounds from motion measured on the kart's
 * transform. FixedUpdate turns movement between physics steps into a smoothed speed that sets
 * engine volume and pitch, and Update only acts between SoundsIgnition and CrashCar. Tyre volume
 * follows sideways acceleration from LinearAcceleration, whose sample buffers are static and so
 * shared by every instance.
 */
using UnityEngine;

public class GoKartSounds : MonoBehaviour {

	private GoKart goKart;
	private Transform goKartTransform;

	public ManagedSound engineIdle;
	
	public ManagedSound engineStart;
	
	public ManagedSound engineRun;
	
	public ManagedSound tires;
	
	public ManagedSound brakes;

	public ManagedSound raceCheer;

	public ManagedSound crashSound;

    public ManagedSound raceGasp;

    public ManagedSound carBoostSound;

    bool autoPilot = false;

	/// <summary>
	/// World-X acceleration range mapped to tyre volume 0 to 1.
	/// </summary>
	public float maxSideToSideAccel = 3f;
	public float minSideToSideAccel = 1f;


	/// <summary>
	/// Smoothed speed in units per second, clamped to 0 to maxSpeed by FixedUpdate.
	/// </summary>
	private float currentSpeed = 0f;
	private float currentVelocity = 0f;
	private Vector3 _lastPosition;
	private Vector3 currentAccel;

	public float maxSpeed = 8;

	private bool crashCar;

	Vector3 previousPosition;

	float frameTime;

	void Start()
	{
		goKart = GetComponent<GoKart>();
		
		if(goKart != null)
		{
			goKartTransform = goKart.transform;
			_lastPosition = goKartTransform.position;
		}
	}
	
	/// <summary>
	/// Set by SoundsIgnition and cleared by CrashCar; Update does nothing while false.
	/// </summary>
	bool goKartActive = false;
	
	void Update()
	{
		if(goKartActive)
		{
            // The power 0.7 flattens the curve, so at speed 8 with maxSpeed 8 the volume is only
            // about 0.54.
            engineRun.externalVolumeFactor = Mathf.Clamp01(Mathf.Pow(currentSpeed,0.7f)/maxSpeed);
            // Squaring makes pitch reach its 1.1 maximum early, at about 2.83 with maxSpeed 8.
            engineRun.source.pitch = Mathf.Lerp(0.8f, 1.1f, Mathf.Clamp01(Mathf.Pow(currentSpeed, 2)/maxSpeed));
		    engineIdle.source.pitch = Mathf.Lerp(1f, 1.2f, Mathf.Clamp(currentSpeed, 0, maxSpeed) / maxSpeed);
			
			raceCheer.externalVolumeFactor = engineRun.externalVolumeFactor;

            // With a maximum boost of 2 this fires while boost stays above 1.6, the first 0.2
            // seconds after a chevron.
            if(currentSpeed > 0f && goKart.speedBoost > goKart.maxSpeedBoost * 0.8f && !carBoostSound.source.isPlaying)
            {
                carBoostSound.Play();
            }

            // The isPlaying check keeps the laugh from restarting every frame of a spin-out.
            if(goKart.spinningOut && !jalmeraLaugh.source.isPlaying)
            {
                JalmeraLaugh(0.3f);
            }

            // On failure the out value is zero, so the tyres fade out below.
            if(LinearAcceleration(out currentAccel, goKartTransform.position, 50))
            {
                currentAccel.x = Mathf.Abs(currentAccel.x);
            }

            // Example: acceleration 2 with limits 1 and 3 gives tyre volume 0.5.
            if(currentAccel.x > minSideToSideAccel)
            {
                tires.externalVolumeFactor = Mathf.Clamp01(Mathf.InverseLerp(minSideToSideAccel, maxSideToSideAccel, currentAccel.x));
            }
            else if(tires.externalVolumeFactor > 0)
            {
                // Below the threshold, tyre volume fades by one per second rather than cutting
                // off.
                tires.externalVolumeFactor -= Time.deltaTime;
            }
            else
            {
                tires.externalVolumeFactor = 0;
            }
		}
	}
	
	/// <summary>
	/// Starts the one-shot ignition sound, fades in the looping ones, then enables Update.
	/// </summary>
	public void SoundsIgnition()
	{
		if(engineStart)
		{
			engineStart.Play();
		}
		
		if(engineIdle)
		{
			engineIdle.PlayAndFade(0.7f);
		}
		
		if(engineRun)
		{
			engineRun.PlayAndFade(0.7f);
		}
		
		if(tires)
		{
			tires.PlayAndFade(0.7f);
		}

		if(raceCheer)
		{
			raceCheer.PlayAndFade(0.7f);
		}
		
		goKartActive = true;
	}


	
	/// <summary>
	/// Disables Update first, so the fades below are not overridden by speed-based volumes.
	/// </summary>
	public void CrashCar()
	{
		crashCar = true;
		
		goKartActive = false;
		
		if(crashSound)
		{
			crashSound.Play();
		}

		if(raceGasp)
		{
			raceGasp.Play();
		}
			
		if(engineIdle)
		{
			engineIdle.FadeAndStop(1);
		}
		
		if(tires)
		{
			tires.FadeAndStop(1);
		}
		
		if(engineRun)
		{
			engineRun.FadeAndStop(1);
		}

        carBoostSound.FadeAndStop(1);
	}

    /// <summary>
    /// Speed is movement since the last physics step divided by the step length, eased toward with
    /// a factor of fixedDeltaTime so changes are heavily smoothed.
    /// </summary>
    void FixedUpdate()
    {
        if(Time.fixedDeltaTime > 0)
        {
            currentVelocity = (goKartTransform.position - _lastPosition).magnitude / Time.fixedDeltaTime;

            currentSpeed = Mathf.Clamp(Mathf.Lerp(currentSpeed, currentVelocity, Time.fixedDeltaTime), 0, maxSpeed);

            _lastPosition = goKartTransform.position;
        }
    }

    public ManagedSound jalmeraLaugh;
    
    /// <summary>
    /// Static buffers are sized on the first call and shared by all callers; later sample counts do
    /// not resize them.
    /// </summary>
    private static Vector3[] positionRegister = null;
    static float[] posTimeRegister;
    static int positionSamplesTaken = 0;

    public void JalmeraLaugh(float delay)
    {
        jalmeraLaugh.PlayDelayed(delay);
    }

    /// <summary>
    /// Averages the change between consecutive velocities across the buffer and divides it by the
    /// mean time step; returns true only once the buffer has filled.
    /// </summary>
    public static bool LinearAcceleration(out Vector3 vector, Vector3 position, int samples)
    {


        Vector3 result = Vector3.zero;

        vector = Vector3.zero;

        if (samples < 3)
        {
            samples = 3;
        }

        if (positionRegister == null)
        {
            positionRegister = new Vector3[samples];
            posTimeRegister = new float[samples];
        }

        // Shifts the oldest sample out so the newest position and time go in the last slot.
        for (int i = 0; i < positionRegister.Length - 1; i++)
        {
            positionRegister[i] = positionRegister[i + 1];
            posTimeRegister[i] = posTimeRegister[i + 1];
        }

        positionRegister[positionRegister.Length - 1] = position;
        posTimeRegister[posTimeRegister.Length - 1] = Time.time;

        positionSamplesTaken++;

        // Only continue if we have enough data
        if (positionSamplesTaken >= samples)
        {

            // With 50 samples, 49 velocities give 48 differences, and their average is divided by
            // the mean interval.
            Vector3 a;
            Vector3 b;
            Vector3 c;
            Vector3 d;

            float dA;
            float dB;

            for (int i = 0; i < positionRegister.Length - 2; i++)
            {

                a = positionRegister[i + 1] - positionRegister[i];
                dA = (posTimeRegister[i + 1] - posTimeRegister[i]);

                // Two samples with the same timestamp, as when called twice in one frame, stop the
                // calculation with no result.
                if (dA == 0)
                {
                    return false;
                }

                c = a / dA;

                b = positionRegister[i + 2] - positionRegister[i + 1];
                dB = (posTimeRegister[i + 2] - posTimeRegister[i + 1]);

                if (dB == 0)
                {
                    return false;
                }

                d = b / dB;

                result = result + (d - c);

            }

            result = result / (positionRegister.Length - 2);

            float totalTime = (posTimeRegister[posTimeRegister.Length - 1] - posTimeRegister[0]);
            
            // Dividing by the mean interval turns the average velocity change per step into a
            // change per second.
            vector = result / (totalTime / (posTimeRegister.Length - 1));
            
            return true;
        }

        return false;
       
    }

}
