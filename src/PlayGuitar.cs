using UnityEngine;
using System;

public class PlayGuitar : MonoBehaviour
{
    // Strumming stuff
    bool waitingToStrum;
    public float tempoBPM = 120.0f;
    public int numBeatsPerBar = 4;
    public int gapToWaitingToStrumBeatCount = 8;

    private StrummingStyle strummingStyle = StrummingStyle.WAIT;
    private StrummingStyle _strummingStyle = StrummingStyle.WAIT;

    // Audio sources and Instrument stuff
    private AudioSource audioSource1;
    private AudioSource audioSource2;
    private AudioSource[] sources;
    public AudioClip[] clips;

    // Tune arrays
    public String[] tune;
    private int tuneBarLength;

    public int nextBarNumber;

    float timeSinceLastStrum;
    float avg_timeSinceLastStrum;
    float[] strumAveraging = new float[4];
    int strumAverageIndex;

    // Audio timings
    private double barTime;
    public double nextBarTime;
    public double nextEventTime;
    public double currentEventTimeValue;
    private int flip;

    private float loadBufferTime = 0.25f;
    
    enum StrummingStyle
    {
        QUARTER_STRUM,
        BAR_STRUM,
        WAIT
    }

    void Start()
    {
        // Cache and set audio sources
        sources = gameObject.GetComponentsInChildren<AudioSource>();
        
        // Tune bar setup
        tuneBarLength = tune.Length;
        nextBarNumber = 1;

        // Set tempo and related times
        SetTempo(tempoBPM);
        
        // Timings
        nextBarTime = AudioSettings.dspTime;
        nextEventTime = nextBarTime;

        // Strum timings and values
        timeSinceLastStrum = Mathf.Infinity;
        avg_timeSinceLastStrum = (60.0f / tempoBPM) * numBeatsPerBar;
        currentEventTimeValue = NoteValue();

        waitingToStrum = true;
    }

    public void SetTempo(float tempo)
    {
        tempoBPM = tempo;
        barTime = (60.0 / tempoBPM) * numBeatsPerBar;
    }

    void Update()
    {
        if (Input.GetKeyDown("s"))
            Strum();

        timeSinceLastStrum += Time.deltaTime;
        if (timeSinceLastStrum > (60f / tempoBPM) * gapToWaitingToStrumBeatCount)
        {
            strummingStyle = StrummingStyle.WAIT;
            waitingToStrum = true;
        }
        
        if (waitingToStrum)
        {
            // Reset timings to current dsp time
            nextBarTime = AudioSettings.dspTime;
            nextEventTime = nextBarTime;
        }
        
        // If dsp time has surpassed the next bar time - bar load buffer time, play the next bar
        else if(AudioSettings.dspTime + loadBufferTime > nextBarTime)
        {
            // Play next
            sources[flip].clip = SelectClip();
            sources[flip].PlayScheduled(nextBarTime);

            nextBarTime += barTime;
            flip = 1 - flip;

            // Increment stuff
            if (nextBarNumber < tuneBarLength)
                nextBarNumber++;
            else nextBarNumber = 1;
        }
    }

    AudioClip SelectClip()
    {
        AudioClip newClip = sources[1 - flip].clip;

        if (strummingStyle == StrummingStyle.BAR_STRUM)
            newClip = LoadClip("Sustain_" + tune[nextBarNumber - 1]);
        else if (strummingStyle == StrummingStyle.QUARTER_STRUM)
            newClip = LoadClip("Strumming_" + tune[nextBarNumber - 1]);

        if (newClip == null)
            Debug.LogWarning("PlayGuitar: SelectClip() is returning null, no clip will play at the next scheduled interval.");

        return newClip;
    }

    AudioClip LoadClip(string clipName)
    {
        AudioClip returnClip = null;

        // Iterate through clips
        foreach (AudioClip clip in clips)
        {
            // Check the clip name equals that passed into the method
            if (clip.name == clipName)
                returnClip = clip;
        }

        return returnClip;
    }

    void Strum()
    {
        // Set waitingToStrum to false if this is the first strum event; the wait before it is no tempo,
        // so it and the older slots count as one bar each, as the average starts out in Start
        if (waitingToStrum)
        {
            waitingToStrum = false;
            timeSinceLastStrum = (float)barTime;
            for (int i = 0; i < strumAveraging.Length; i++)
                strumAveraging[i] = timeSinceLastStrum;
        }
        
        // Evaluate strum time
        StrumAverage();

        // Increment average strum table
        if (strumAverageIndex < strumAveraging.Length - 1)
            strumAverageIndex++;
        else strumAverageIndex = 0;
    }
    
    void StrumAverage()
    {
        // Set the current slot in the strum averaging array to the time given by last strum
        strumAveraging.SetValue(timeSinceLastStrum, strumAverageIndex);

        // Add time since last strum value, divide by number of values in averaging table and calculate average time
        timeSinceLastStrum = 0;
        avg_timeSinceLastStrum = 0;
        foreach (float time in strumAveraging)
            avg_timeSinceLastStrum += time;
        avg_timeSinceLastStrum /= strumAveraging.Length;

        // Set NoteValue for strum value
        currentEventTimeValue = NoteValue();

        // Reset strumming method choice
        if (currentEventTimeValue >= ((60f / tempoBPM) * numBeatsPerBar))
        {
            strummingStyle = StrummingStyle.BAR_STRUM;
            waitingToStrum = false;
        }
        else if (currentEventTimeValue < ((60f / tempoBPM) * numBeatsPerBar))
        {
            strummingStyle = StrummingStyle.QUARTER_STRUM;
            waitingToStrum = false;
        }
    }

    double NoteValue()
    {
        int eventNoteValue = Mathf.RoundToInt((float)barTime / avg_timeSinceLastStrum);

        if (eventNoteValue >= 4)
            eventNoteValue = 4;
        else if (eventNoteValue > 2)
            eventNoteValue = 2;
        else if (eventNoteValue < 1)
            eventNoteValue = 1;

        return (barTime / eventNoteValue);
    }
}
