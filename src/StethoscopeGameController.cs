/*
 * Runs a scene where x, one position between 0 and 1, drives a stethoscope blend along the dog.
 * Outside stethoscope mode, an Idle coroutine loops through random idle actions for the man and
 * the dog. Inside the mode, Update reads horizontal aim input into x every frame. From x the code
 * derives each memory sound's volume, a loudness that brightens the stethoscope material and the
 * bloom, the movement sounds, and when the exit hotspot appears. SetupInteraction starts idling,
 * EnterStethoscope switches into the mode, and ExitStethoscope tweens everything back and resumes
 * idling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYSAZA.Menu;
using AC;
using DigitalOpus.MB.Core;

public class StethoscopeGameController : MonoBehaviour
{
    public Animator jalmeraAnim;
    public Animator dogAnim;
    public Animator stethoscopeAnim;

    [Header("Hotspots")]
    public Hotspot hotspotEnterStethoscope;
    public Hotspot hotspotExitStethoscope;
    public Hotspot hotspotExitStethoscopeMobile;

    /// The number of seconds to wait before using a new "idle action"
    public float pauseBeforeIdle = 1f;
    /// The number of seconds to wait between idle actions
    public float idleActionTime = 5f;

    /// <summary>
    /// Set by EnableStethoscopeMode and cleared by DisableStethoscopeMode; both Update and Idle
    /// branch on it.
    /// </summary>
    private bool isInStethoscopeMode;

    /// <summary>
    /// 0 is none, 1 laying, 2 petting and 3 licking, as dispatched in ChooseAndPerformIdleAction.
    /// </summary>
    private int idleAction;
    /// <summary>
    /// Set to startingPosition when the mode is entered, after which input clamps it to
    /// zoneStart..zoneEnd + 0.02; the exit checks, memory volumes and animator blend all read it.
    /// </summary>
    private float x = 3f; // between 0 and 1
    private float startingPosition = 0.5f;
    
    public float freeAimPower = 1f;
    public float freeAimYPower = 1f;
    public float yRaiseLowerThreshold = 0.5f;
    
    /// <summary>
    /// Half-width of each memory zone: a memory is heard only within this distance of its center.
    /// </summary>
    public float zoneRadius = 0.166666666f;

    /// <summary>
    /// Spacing of memory zone centers: sound i is centered at (i + 1) / 6.
    /// </summary>
    private const float zoneBaseline = 1f / 6f;
    /// <summary>
    /// Set in Start to 1/6 and 5/6; reaching either end counts as being at an exit point.
    /// </summary>
    private float zoneStart;
    private float zoneEnd;

    private float lastStethoscopePos;
    /// <summary>
    /// Latches true once x has passed zoneStart + zoneRadius; the desktop exit requires it.
    /// </summary>
    private bool hasMoved;
    private bool canExitStethoscope;

    public BezierPath stethoscopeToExitPath;
    
    public ManagedSound dogPanting;
    public ManagedSound dogLicking;
    public ManagedSound dogSnuggle;
    public ManagedSound jalmeraBreath;
    public ManagedSound jalmeraLaugh;
    public ManagedSound lullabyMemoryMusic;
    public ManagedSound radioMusic;
    public ManagedSound[] memorySounds;

    public ManagedSound stethoscopeMoveSound;
    public Transform stethoscopeBottomTransform;
    public float stethoscopeMoveSoundThreshold = 0.01f;
    private Vector3 lastPosition;
    private float lastVelocity;

    public ManagedSound dogBodySound;

    public GameObject stethoscopeObject;
    private Material stethoscopeMaterial;
    public FastBloom bloom;
    public float stethoscopeHighlightAmt = 2f;
    public float memoryBloomIntensity = 2.5f;
    public float memoryBloomThreshold = 0.3f;
    /// <summary>
    /// Bloom values captured in Start, used as the resting look to return to.
    /// </summary>
    private float _bloomIntensity;
    private float _bloomThreshold;

    private bool takeUserInput;

    public float exitHotspotVisibleTimer = 3f;
    /// <summary>
    /// Seconds the desktop exit hotspot has been shown, compared against exitHotspotVisibleTimer.
    /// </summary>
    private float canExitTimer;

    private int _previousIdleAction;

    void Start()
    {
        _bloomIntensity = bloom.intensity;
        _bloomThreshold = bloom.threshhold;
        // Renderer.material gives this renderer its own material instance, so the _Exposure
        // changes stay on the stethoscope.
        stethoscopeMaterial = stethoscopeObject.GetComponent<Renderer>().material;
        zoneStart = 1f / 6f;
        zoneEnd = 5f / 6f;
        AddEventListeners();
    }

    private void AddEventListeners()
    {
        Events.instance.AddListener<GamePauseEvent>(OnPause);
        Events.instance.AddListener<GameResumeEvent>(OnResume);
    }

    /// <summary>
    /// Only Update reads this flag; the coroutines keep running while the game is paused.
    /// </summary>
    private bool _isPaused;

    private void OnPause(GamePauseEvent e)
    {
        _isPaused = true;
    }

    private void OnResume(GameResumeEvent e)
    {
        _isPaused = false;
    }

    /// <summary>
    /// Over two seconds, blends the music, bloom and exposure from their current values back to
    /// rest: lullaby 0.4, radio 1, bloom as captured in Start, exposure 1. Mathf.Lerp clamps _t, so
    /// a last frame that overshoots still lands exactly on the targets.
    /// </summary>
    IEnumerator TweenBackVolumesAndMaterials()
    {
        float t = 0f;
        float time = 2f;

        float startBloomIntensity = bloom.intensity;
        float startBloomThreshold = bloom.threshhold;
        float startMaterialHighlightAmt = stethoscopeMaterial.GetFloat("_Exposure");

        float radioMusicVolume = radioMusic.externalVolumeFactor;
        float lullabyMusicVolume = lullabyMemoryMusic.externalVolumeFactor;
        
        while (t < time)
        {
            t += Time.deltaTime;
            float _t = t / time;
            lullabyMemoryMusic.externalVolumeFactor = Mathf.Lerp(lullabyMusicVolume, 0.4f, _t);
			radioMusic.externalVolumeFactor = Mathf.Lerp(radioMusicVolume, 1f, _t);
            
            bloom.intensity = Mathf.Lerp(startBloomIntensity, _bloomIntensity, _t);
            bloom.threshhold = Mathf.Lerp(startBloomThreshold, _bloomThreshold, _t);
            stethoscopeMaterial.SetFloat("_Exposure", Mathf.Lerp(startMaterialHighlightAmt, 1f, _t));
            yield return 0;
        }
    }

    public void MoveStethoscope (int v)
    {
        stethoscopeAnim.SetInteger("Raised", v);
    }

    public void FadeUpLullabyMemoryMusic (int time)
    {
        StartCoroutine(DoFadeUpLullabyMemoryMusic(time));
    }

    /// <summary>
    /// Raises the lullaby volume to 1 over time seconds; with a time of 0 the loop never runs and
    /// the volume stays as it was.
    /// </summary>
    IEnumerator DoFadeUpLullabyMemoryMusic(float time)
    {
        float t = 0f;
        float start = lullabyMemoryMusic.externalVolumeFactor;
        while (t < time)
        {
            t += Time.deltaTime;
            lullabyMemoryMusic.externalVolumeFactor = Mathf.Lerp(start, 1f, t / time);
            yield return 0;
        }
    }

    void Update ()
    {
        // Once ExitStethoscope clears the mode, this return stops the per-frame writes, so
        // TweenBackVolumesAndMaterials can move the bloom and volumes without being overwritten.
        if (_isPaused || !isInStethoscopeMode) return;

        PerformStethoscopeModeUpdate();
    }

    private void PerformStethoscopeModeUpdate()
    {
        // The exit check runs before input, so it sees x from the previous frame.
        CheckIfPlayerCanExit();

        if (takeUserInput)
        {
            BlendTreeControls();
            ControlStethoscopePosition();

            hasMoved = CheckDistance();
        }
        
        float stethMemoryActivity = HandleMemorySounds();
        // The square root lifts quiet values: a memory factor of 0.25 gives a loudness of 0.5,
        // which then drives sound, exposure and bloom together.
        float loudness = Mathf.Pow(stethMemoryActivity, 0.5f);
        SetMoveVolumes(loudness);
        stethoscopeMaterial.SetFloat("_Exposure", Mathf.Lerp(1f, stethoscopeHighlightAmt, loudness));
        bloom.intensity = Mathf.Lerp(_bloomIntensity, memoryBloomIntensity, loudness);
        bloom.threshhold = Mathf.Lerp(_bloomThreshold, memoryBloomThreshold, loudness);
    }

    private void CheckIfPlayerCanExit()
    {
        if (Singleton<GameSettings>.Instance.IsMobile())
        {
            CheckMobileExit();
        }
        else
        {
            CheckDesktopExit();
        }
    }

    /// <summary>
    /// Shows the mobile exit hotspot whenever x sits at either end of its range, with no need to
    /// have moved first; only ExitStethoscope turns it off.
    /// </summary>
    private void CheckMobileExit()
    {
        if (x <= zoneStart || x >= zoneEnd)
        {
            hotspotExitStethoscopeMobile.TurnOn();
        }
    }

    private void CheckDesktopExit()
    {
        // While the hotspot is not yet shown, reaching an end shows it with a fresh timer, and
        // pressing InteractionA shows it at any x, with the timer starting at one frame.
        if (hasMoved && !canExitStethoscope)
        {
            if (x <= zoneStart || x >= zoneEnd)
            {
                hotspotExitStethoscope.TurnOn();
                canExitStethoscope = true;
                canExitTimer = 0;
            }
            else if (OuyaIntegration.GetButtonDown ("InteractionA")) // we can exit if we hit A
            {
                canExitStethoscope = true;
                hotspotExitStethoscope.TurnOn();
                canExitTimer = Time.deltaTime;
            }
        }
        else if (canExitStethoscope)
        {
            // While the hotspot is shown, a second InteractionA press exits. Otherwise the timer
            // grows, and after exitHotspotVisibleTimer seconds the hotspot hides and
            // canExitStethoscope clears, so the first branch can show it again.
            if (OuyaIntegration.GetButtonDown ("InteractionA")) // we can exit if we hit A
            {
                ExitStethoscope();
                canExitStethoscope = false;
            }
            else
            {
                if (x > zoneStart + zoneRadius && // go away from the exit zone but keep inreasing our timer until we go away, or hit a button lol
                   x < zoneEnd - zoneRadius)
                {
                    canExitTimer += Time.deltaTime;
                    if (canExitTimer > exitHotspotVisibleTimer)
                    {
                        hotspotExitStethoscope.TurnOff();
                        canExitStethoscope = false;
                    }
                } else if (x <= zoneStart || x >= zoneEnd) // reset our timer if we are there
                {
                    canExitTimer = 0;
                }
            }
        }
    }

    private void BlendTreeControls()
    {
        // x modulo zoneStart is how far x lies past the last multiple of 1/6, capped at
        // zoneRadius. Power runs from half of freeAimPower at distance 0 up to full power at
        // zoneRadius. For example, x = 0.25 gives a distance of 1/12 and a ratio of 0.5, so power
        // = freeAimPower * (1 - 0.5 * 0.75) = 0.625 * freeAimPower.
        float distanceToZone = x % zoneStart;
        if (distanceToZone > 0.5f) distanceToZone = zoneStart - distanceToZone;
        if (distanceToZone > zoneRadius) distanceToZone = zoneRadius;

        float power = freeAimPower * (1 - 0.5f * (1-Mathf.Pow(distanceToZone / zoneRadius, 2)));

        // The move is scaled by deltaTime and clamped to zoneStart..zoneEnd + 0.02, so the lower
        // exit test x <= zoneStart is met exactly at the floor, and the top can go slightly past
        // zoneEnd.
        x = Mathf.Clamp(x + KickStarter.playerInput.freeAim.x * power * Time.deltaTime, zoneStart, zoneEnd + 0.02f);
    }

    private void ControlStethoscopePosition()
    {
        stethoscopeAnim.SetFloat("NeckLeg", Mathf.Clamp01(x));
    }

    private bool CheckDistance ()
    {
        // Sticky: returns true once x reaches zoneStart + zoneRadius (1/3 with the defaults), then
        // keeps returning the stored hasMoved until EnableStethoscopeMode resets it.
        return x < zoneStart + zoneRadius ? hasMoved : true;
    }

    /// <summary>
    /// Gives each memory sound a triangular volume around its center, peaking at 1 and reaching 0
    /// at zoneRadius away, raised to the power 1.5 to sharpen the peak; returns the largest factor.
    /// At x = 0.25 with the defaults, sound 0 (center 1/6) and sound 1 (center 1/3) are each
    /// halfway, so each gets 0.5^1.5 ≈ 0.354.
    /// </summary>
    private float HandleMemorySounds()
    {
        float zoneCenter = zoneBaseline;

        float greatestMemory = 0f;

        for (int i = 0; i < memorySounds.Length; i++)
        {
            // Restarts any memory sound that has stopped, so all of them keep playing in the mode
            // and only their volumes change.
            if (!memorySounds[i].source.isPlaying)
            {
                memorySounds[i].PlayAndFade(2f);
            }

            float memoryFactor = 0f;

            if (x > zoneCenter && x <= Mathf.Clamp01(zoneCenter + zoneRadius))
            {
                memoryFactor = Mathf.Pow(Mathf.Lerp(1f, 0f, Mathf.Clamp01((x - zoneCenter) / zoneRadius)),1.5f);
            }
            else if (x >= Mathf.Clamp01(zoneCenter - zoneRadius) && x <= zoneCenter)
            {
                memoryFactor = Mathf.Pow(Mathf.Lerp(0f, 1f, Mathf.Clamp01((x + zoneRadius - zoneCenter ) / zoneRadius)),1.5f);
            }

            memorySounds[i].externalVolumeFactor = memoryFactor;
            if (memoryFactor > greatestMemory)
                greatestMemory = memoryFactor;

            zoneCenter += zoneBaseline;
        }

        return greatestMemory;
    }

    private void SetMoveVolumes (float factor)
    {
        // Once faded in, the dog body sound plays at 1 minus the memory loudness, so it dips as a
        // memory swells; below zoneStart it is silent.
        if (dogBodySound.fadeVolumeFactor < 1f)
        {
            dogBodySound.FadeIn(1f);
        }

        // faint movement of stethoscope when we are making memories
        if (x >= zoneStart) dogBodySound.externalVolumeFactor = Mathf.Clamp01(1f - factor);
        else dogBodySound.externalVolumeFactor = 0f;

        if (stethoscopeMoveSound.fadeVolumeFactor < 1f)
        {
            stethoscopeMoveSound.FadeIn(1f);
        }

        Vector3 thisPosition = stethoscopeBottomTransform.position;
        // Speed of the stethoscope tip in world units per second, averaged with the previous
        // frame's speed to smooth jitter.
        float thisVelocity = (((thisPosition - lastPosition).magnitude / Time.deltaTime) + lastVelocity)/2;

        if (x >= zoneStart && x <= zoneEnd && thisVelocity > stethoscopeMoveSoundThreshold) // add movement if we are moving beyond the threshold
        {
            // Raw speed is added every frame without deltaTime, so the sound swells quickly while
            // moving; the result is clamped to 1.
            stethoscopeMoveSound.externalVolumeFactor = Mathf.Clamp01(stethoscopeMoveSound.externalVolumeFactor + thisVelocity);
        }
        else // fade out if we are outside the threshold
        {
            // Falls by 4 per second, so a full volume fades to silence in a quarter second.
            stethoscopeMoveSound.externalVolumeFactor = Mathf.Clamp01(stethoscopeMoveSound.externalVolumeFactor - 4f*Time.deltaTime);
        }

        lastVelocity = thisVelocity;
        lastPosition = thisPosition;
    }
    
    /// <summary>
    /// Puts the man, dog and stethoscope into the laying pose and starts idling. Idle is started by
    /// name so that StopCoroutine("Idle") elsewhere can stop it.
    /// </summary>
    public void SetupInteraction ()
    {
        jalmeraAnim.SetInteger("Laying", 1);
        dogAnim.SetInteger("Laying", 1);
        stethoscopeAnim.SetInteger("Raised", 0);
        
        stethoscopeMoveSound.externalVolumeFactor = 0f;
        
        StartCoroutine("Idle", Random.Range(pauseBeforeIdle, pauseBeforeIdle*1.3f));
    }

    /// <summary>
    /// Idling is stopped and its pose reset before the mode flag is set. The memory sounds then
    /// fade in and the music tweens over 2.5 seconds; the tween's first step, run at once, also
    /// moves x to startingPosition.
    /// </summary>
    public void EnterStethoscope ()
    {
        KickStarter.playerInput.LockIconVisibility();
        float tweenTime = 2.5f;
        takeUserInput = true;

        StopCoroutine("Idle");
        CancelIdleActions();
        EnableStethoscopeMode ();
        StartStethoscopeSounds(tweenTime);
        StartCoroutine(TweenIntoStethoscopeMode(tweenTime));
    }

    /// <summary>
    /// Returns to the neutral pose: breath and panting start only if silent, snuggle and licking
    /// fade out, and all six animator integers and idleAction go to 0.
    /// </summary>
    private void CancelIdleActions()
    {
        if (!jalmeraBreath.source.isPlaying)
        {
            jalmeraBreath.PlayAndFade(1f);
        }
    
        if (!dogPanting.source.isPlaying)
        {
            dogPanting.PlayAndFade(0.5f);
        }
        
        dogSnuggle.FadeAndStop(0.5f);
        dogLicking.FadeAndStop(0.5f);
    
        SetAnimationIntegers("0 0 0 0 0 0");
    
        idleAction = 0;
    }
    
    /// <summary>
    /// Expects six space-separated integers in this order: man Laying, Pet, Licking, then dog
    /// Laying, Leaning, Licking. Fewer tokens throw IndexOutOfRangeException; a non-integer token
    /// throws FormatException.
    /// </summary>
    private void SetAnimationIntegers(string flags)
    {
        var splitFlags = flags.Split(' ');
        jalmeraAnim.SetInteger("Laying", int.Parse(splitFlags[0]));
        jalmeraAnim.SetInteger("Pet", int.Parse(splitFlags[1]));
        jalmeraAnim.SetInteger("Licking", int.Parse(splitFlags[2]));
        dogAnim.SetInteger("Laying", int.Parse(splitFlags[3]));
        dogAnim.SetInteger("Leaning", int.Parse(splitFlags[4]));
        dogAnim.SetInteger("Licking", int.Parse(splitFlags[5]));
    }
    
    private void StartStethoscopeSounds(float time)
    {
        for (int i = 0; i < memorySounds.Length; i++)
        {
            memorySounds[i].PlayAndFade(time);
        }
        dogBodySound.FadeIn(time);
        stethoscopeMoveSound.FadeIn(time);
    }
    
    IEnumerator TweenIntoStethoscopeMode(float time)
    {
        float t = 0f;
        float lullabyMusicVolume = lullabyMemoryMusic.externalVolumeFactor;
        float radioMusicVolume = radioMusic.externalVolumeFactor;

        x = startingPosition;

        while (t < time)
        {
            t += Time.deltaTime;
            lullabyMemoryMusic.externalVolumeFactor = Mathf.Lerp(lullabyMusicVolume, 1f, t / time);
            radioMusic.externalVolumeFactor = Mathf.Lerp(radioMusicVolume, 0.5f, t / time);

            yield return 0;
        }
    }

    public void EnableStethoscopeMode ()
    {
        StopCoroutine("Idle");

        hotspotEnterStethoscope.TurnOff();

        isInStethoscopeMode = true;
        hasMoved = false;
    }

    public void DisableStethoscopeMode ()
    {
        // With idleAction 0, the next cycle performs no action unless the previous pick was also
        // 0, in which case it picks 1 to 3.
        takeUserInput = false;
    	idleAction = 0;
        isInStethoscopeMode = false;
        StartCoroutine ("Idle", Random.Range (0.3f, 0.7f));
        KickStarter.playerInput.UnlockIconVisibility();
    }

    /// <summary>
    /// Memory volumes are zeroed at once as well as faded, while bloom and music return through
    /// TweenBackVolumesAndMaterials; DisableStethoscopeMode then ends Update's mode work and
    /// resumes idling.
    /// </summary>
    public void ExitStethoscope ()
    {
        canExitStethoscope = false;
        hotspotEnterStethoscope.TurnOn();
        hotspotExitStethoscope.TurnOff();
        hotspotExitStethoscopeMobile.TurnOff();
        takeUserInput = false;
        StartCoroutine("TweenBackVolumesAndMaterials");
        for (int i = 0; i < memorySounds.Length; i++)
        {
            memorySounds[i].FadeAndStop(1f);
            memorySounds[i].externalVolumeFactor = 0f;
        }
        dogBodySound.FadeOut(1f);
        stethoscopeMoveSound.FadeOut(1f);
        DisableStethoscopeMode();
        jalmeraLaugh.Play();
    }

    /// <summary>
    /// One idle cycle: perform an action, wait the given delay plus a random time, play the
    /// follow-up audio and chain the next cycle. In stethoscope mode it only resets the pose and
    /// ends without rescheduling.
    /// </summary>
    IEnumerator Idle (float waitTime)
    {
        if (isInStethoscopeMode) // no idle action in the stethoscope room
        {
            PerformNoIdleAction ();
            yield break;
        }

        ChooseAndPerformIdleAction();
        yield return new WaitForSeconds (waitTime + DetermineWaitTime());
        PerformIdleAudio();
        DoIdleAgain();
    }
    
    private void ChooseAndPerformIdleAction()
    {
    	PreventDuplicateIdleAction ();
    	if (idleAction == 1) PerformLayingIdleAction ();
    	else if (idleAction == 2) PerformPettingIdleAction ();
    	else if (idleAction == 3) PerformLickingIdleAction ();
    	else PerformNoIdleAction ();
    }
    
    /// <summary>
    /// Random between idleActionTime and 1.5 times that (5 to 7.5 seconds by default), halved when
    /// no action was chosen.
    /// </summary>
    private float DetermineWaitTime()
    {
        var waitTime = Random.Range(idleActionTime, idleActionTime * 1.5f);
        if (idleAction == 0) waitTime *= 0.5f;

        return waitTime;
    }
    
    /// <summary>
    /// Makes the pick differ from the last one: 0 moves to 1..3, 1 to 0, 2 to 0 or 1, and 3 to 0 or
    /// 2. A value that already differs is kept. Because both values start at 0, the first cycle
    /// always picks 1, 2 or 3.
    /// </summary>
    private void PreventDuplicateIdleAction()
    {
    	while (_previousIdleAction == idleAction)
        {
            if (idleAction == 0) idleAction = Random.Range(1, 4); // random range returns an integer from 1..3 inclusive
            else if (idleAction == 1) idleAction = 0;
            else if (idleAction == 2) idleAction = Random.Range(0, 2); // random range returns an integer from 0..1 inclusive
            else if (idleAction == 3) idleAction = 2 * Random.Range(0, 2);
        }
        _previousIdleAction = idleAction;
    }
    
    private void PerformLayingIdleAction()
    {
        SetAnimationIntegers("1 0 0 1 0 0");

        if (!jalmeraBreath.source.isPlaying)
		{
			jalmeraBreath.PlayAndFade(2f);
		}
		dogLicking.FadeAndStop (0.5f);
		dogPanting.FadeAndStop (0.5f);
    }
    
    private void PerformPettingIdleAction()
    {
        SetAnimationIntegers ("0 1 0 0 1 0");

		dogLicking.FadeAndStop (0.5f);
		dogPanting.PlayAndFade (0.5f);
		dogSnuggle.FadeAndStop (0.5f);
    }
    
    private void PerformLickingIdleAction()
    {
       SetAnimationIntegers ("0 0 1 0 0 1");

		dogLicking.PlayAndFade (0.5f);
		dogPanting.FadeAndStop (0.5f);
		dogSnuggle.FadeAndStop (0.5f);
    }
    
    private void PerformNoIdleAction()
    {
        SetAnimationIntegers ("0 0 0 0 0 0");

		dogLicking.FadeAndStop (0.5f);
		dogPanting.PlayAndFade (0.5f);
		dogSnuggle.FadeAndStop (0.5f);
    }
    
    /// <summary>
    /// Follow-up sounds played after the wait; action 0 adds none.
    /// </summary>
    private void PerformIdleAudio()
    {
        if (idleAction == 1)
		{
			dogPanting.PlayAndFade (0.5f);
		} 
		else if (idleAction == 2)
		{
			jalmeraLaugh.Play ();
			jalmeraBreath.FadeAndStop (0.3f);
		}
		else if (idleAction == 3)
		{
			jalmeraLaugh.Play ();
			jalmeraBreath.FadeAndStop (0.3f);
			dogPanting.PlayAndFade (0.5f);
		}
    }
    
    /// <summary>
    /// Chains the next cycle with a fresh pause; stopping by name first ends any other Idle started
    /// by name, leaving a single loop.
    /// </summary>
    private void DoIdleAgain()
    {
        StopCoroutine ("Idle");
		StartCoroutine ("Idle", Random.Range (pauseBeforeIdle, pauseBeforeIdle*1.3f));
    }

    private void OnDestroy()
    {
        RemoveEventListeners();
    }

    /// <summary>
    /// Removes the same handlers that AddEventListeners registered.
    /// </summary>
    private void RemoveEventListeners()
    {
        Events.instance.RemoveListener<GamePauseEvent>(OnPause);
        Events.instance.RemoveListener<GameResumeEvent>(OnResume);
    }
}
