/*
 * Generates one organ note sample by sample. The audio thread calls Sound once per sample, which
 * moves the applied gain a small step toward an envelope level, mixes oscillators at the current
 * frequency and then filters the result. The envelope level is set on the main thread by
 * coroutines: NoteOn starts attack, decay and a timed sustain that ends in NoteOff, and NoteOff
 * starts Release, which fades the level to zero. noteHeld is the shared switch, and each envelope
 * loop exits as soon as it flips, so a new NoteOn cuts a release short.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OscillatorVoice : MonoBehaviour
{
    [HideInInspector]
    public double frequency = 440;
    [HideInInspector]
    public double increment;
    double phase;
    [HideInInspector]
    public double samplerate;
    [HideInInspector]
    public double gain;
    double gain_;
    [HideInInspector]
    public double gainTarget = 1.0;      //target gain after attack
    [HideInInspector]
    public double attack = 0.5;         //attack length in seconds
    [HideInInspector]
    public double decay = 0.5;        //decay length in seconds
    [HideInInspector]
    public double sustain = 1.0;        //sustain length in seconds
    [HideInInspector]
    public double release = 1.0;        //release length in seconds
    [HideInInspector]
    public double aDSRTimeFactor = 2;//sets the power to which the time percentage of the ADSR should be raised (i.e. linear vs exponential vs logarithmic curves)

    public bool noteHeld;

    public float autoReleaseTime = 0.5f;

    LowPass lowpass;

    double lastAudioTime;

    Coroutine attackDecaySustainRoutine;

    [HideInInspector]
    public double[] evenOrderPartialStrengths;
    [HideInInspector]
    public double[] evenOrderPartialPhases;

    [HideInInspector]
    public double subOscStrength = 0.5;
    [HideInInspector]
    public double subOscPhase;

    [HideInInspector]
    public OrganSynth.WaveForm waveForm;

    public double vibratoFreqFactor;
    
    public OscillatorVoice()
    {
        lowpass = new LowPass(3, samplerate);
        gain = 0;
        gain_ = 0;
        evenOrderPartialStrengths = new double[1];
        evenOrderPartialPhases = new double[1];
    }

    public double Sound(double bufferLength)
    {
        //ramp gain in bufferLength samples to gain_ to avoid clicks upon gain change
        double ramp = (gain_ + (gain_ * vibratoFreqFactor) - gain) / bufferLength;
        gain += ramp;

        // Values below Mathf.Epsilon snap to zero, and the result is then clamped to [0, 1].
        if(gain < Mathf.Epsilon)
            gain = 0;

        if (gain < 0)
            gain = 0;
        else if (gain > 1)
            gain = 1;

        double sh = 0;

        switch (waveForm)
        {
            case OrganSynth.WaveForm.Sine:

                // Main or fundamental oscillator
                increment = frequency * 2 * Mathf.PI / samplerate;
                phase += increment;
                if (phase > 2 * Math.PI)
                    phase = 0;

                sh = Math.Sin(phase);

                // Partial oscillators
                for (int i = 0, n = 2; i < evenOrderPartialStrengths.Length; i++, n += 2)
                {
                    increment = frequency * n * 2 * Mathf.PI / samplerate;
                    evenOrderPartialPhases[i] += increment;
                    if (evenOrderPartialPhases[i] > 2 * Math.PI)
                        evenOrderPartialPhases[i] = 0;

                    sh = (sh + (evenOrderPartialStrengths[i] * Math.Sin(evenOrderPartialPhases[i]))) / 2;
                }

                // Sub oscillator (two octaves below the fundamental)
                increment = frequency * 0.25 * 2 * Mathf.PI / samplerate;
                subOscPhase += increment;
                if (subOscPhase > 2 * Math.PI)
                    subOscPhase = 0;
                
                // With the four default partial strengths plus this sub-oscillator stage, the
                // fundamental ends up at 1/32 of its amplitude in the mix.
                sh = (sh + (subOscStrength * Math.Sin(subOscPhase))) / 2;

                // Apply gain to sine processing
                sh *= gain;

                break;
            case OrganSynth.WaveForm.Square:
                // Square wave
                increment = frequency * 2 * Mathf.PI / samplerate;
                phase = phase + increment;
                if (phase > 2 * Math.PI)
                    phase = 0;

                // Choose a value for the square wave based on the phase
                sh = (Math.Sin(phase) >= 0.0 ? gain : -gain);

                break;
        }

        // Process with lowpass
        if(lowpass != null)
            sh = lowpass.Process(sh);
        
        return sh;
    }

    double GetAudioDeltaTime()
    {
        // Zero marks a fresh timer, so the first call after a reset returns 0. Later calls return
        // the dspTime elapsed since the previous call, which can be 0 when no audio buffer has
        // passed.
        if (lastAudioTime == 0)
            lastAudioTime = AudioSettings.dspTime;

        double _dt = AudioSettings.dspTime - lastAudioTime;

        lastAudioTime = AudioSettings.dspTime;

        return _dt;
    }

    public void NoteOn(double _frequency)
    {
        // Ignored while a note is held; otherwise any running attack routine is replaced.
        if (!noteHeld)
        {
            frequency = _frequency;
            noteHeld = true;

            if (attackDecaySustainRoutine != null)
                StopCoroutine(attackDecaySustainRoutine);
            attackDecaySustainRoutine = StartCoroutine(AttackDecaySustain());
        }
    }

    public void NoteOff()
    {
        if (noteHeld)
        {
            noteHeld = false;
            StopCoroutine("Release");
            StartCoroutine(Release());
        }
    }

    IEnumerator AttackDecaySustain()
    {
        lastAudioTime = 0;

        // A
        double t = 0;
        // Attack starts from the current gain, so a retrigger during a release rises from where
        // the sound is instead of from zero.
        double _gainStart = gain;

        while (t < attack && noteHeld)
        {
            t += GetAudioDeltaTime();
            
            // Progress is raised to aDSRTimeFactor; with 2, half the attack time reaches 25% of
            // the way to gainTarget.
            gain_ = Interpolation.Lerp(_gainStart, gainTarget, Math.Pow(t / attack, aDSRTimeFactor));
            yield return 0;
        }

        // D
        _gainStart = gain_;
        lastAudioTime = 0;
        t = 0;

        // sustain acts here as a level: decay ends at sustain * gainTarget, so the default 1.0
        // keeps the attack level.
        double _gainTarget = sustain * gainTarget;

        while (t < decay && noteHeld)
        {
            t += GetAudioDeltaTime();
            
            // Decay uses the inverse power, so with 2, half the decay time covers about 71% of the
            // drop.
            gain_ = Interpolation.Lerp(_gainStart, _gainTarget, Math.Pow(t / decay, 1 / aDSRTimeFactor));
            yield return 0;
        }

        // Holds the decayed level for autoReleaseTime seconds, then releases on its own if the
        // note is still held.
        t = 0;

        // S
        while (t < autoReleaseTime && noteHeld)
        {
            t += GetAudioDeltaTime();
            yield return 0;
        }

        if (noteHeld)
            NoteOff();
    }

    IEnumerator Release()
    {
        lastAudioTime = 0;

        double t = 0;
        // Release fades from the current envelope level, so a release during attack falls from
        // that partial level and still takes the full release time.
        double _gainStart = gain_;

        while (t < release && !noteHeld)
        {
            t += GetAudioDeltaTime();
            gain_ = Interpolation.Lerp(_gainStart, 0, Math.Pow(t / release, 1 / aDSRTimeFactor));
            yield return 0;
        }
    }
}

public class Interpolation
{
    /// <summary>
    /// Unclamped: a time outside [0, 1] extrapolates past start or end.
    /// </summary>
    public static double Lerp(double start, double end, double time)
    {
        return start + (end - start) * time;
    }
}
