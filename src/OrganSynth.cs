/*
 * Turns key presses into organ notes. Update and other callers queue key ids with PlayKey and
 * ReleaseKey, and LateUpdate drains both queues once per frame. Each played id is mapped through
 * the current scale to a frequency and handed round-robin to a pool of OscillatorVoice components
 * added in Awake. The audio thread sums all voices in OnAudioFilterRead and scales left and right
 * by volume factors that Update derives from where the main camera looks relative to two pipe
 * transforms. A Vibrato coroutine refreshes a modulation value every frame, and Update copies it
 * into each voice.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class OrganSynth : MonoBehaviour
{
    private double samplerate;
    private OscillatorVoice[] voices;

    /// <summary>
    /// Maps a key id to the voice that last played it, so that ReleaseKey stops that same voice;
    /// its length also bounds the valid key ids in LateUpdate.
    /// </summary>
    private int[] voiceIndexes;
    private int nextVoiceNumber = 0;

    public int numberOfVoices = 8;

    private int scaleOffsetFromA440;
    public int octaveOffset;

    public KeyCenter keyCenter;

    public enum KeyCenter
    {
        A, Bb, B, C, Db, D, Eb, E, F, G, Gb
    }

    /// <summary>
    /// After SetScale this holds semitone offsets from A440, one per key id; Awake replaces the
    /// initial values.
    /// </summary>
    public int[] scaleSemitones = new int[] { 0, 2, 4, 5, 7, 9, 11, 12 };

    public Scale scale;

    public enum Scale
    {
        Major, Minor, Pentatonic, RelatedMelodicMinor
    }

    //eg: scales["Pentatonic"]
    public Dictionary<String, int[]> scales = new Dictionary<String, int[]>();

    //Dictionary to hold extended patterns
    //e.g. extendedPatterns["0,2,4"]
    public Dictionary<String, int[]> extendedPatterns = new Dictionary<String, int[]>();

    private double scaleFundamental = 440;
    private double scaleFactor;
    

    public SoundSampler choirSampler;
    public WaveForm waveForm;
    
    public double aDSRTimeFactor = 2;      //sets the power to which the time percentage of the ADSR should be raised (i.e. linear vs exponential vs logarithmic curves)
    public double gainTarget = 1.0;      //target gain after attack
    public double attack = 0.05;         //attack length in seconds
    public double decay = 0.05;        //decay length in seconds
    public double sustain = 1.0;        //sustain length in seconds
    public double release = 4.0;        //release length in seconds

    public bool autoKeyRelease = true;

    public float autoKeyReleaseSustainTime = 0.5f;

    public List<int> keysToPlay = new List<int>();
    public List<int> keysToRelease = new List<int>();

    public bool triggerChoir = true;

    public double[] evenOrderPartialStrengths = new double[] { 0.5, 0.3, 0.1, 0.05 };

    public double subOscStrength = 0.5;


    public enum WaveForm
    {
        Sine, Square, Triangle, Sawtooth
    }


    [Range(0.1f, 2f)]
    public float vibratoStrength = 0.1f;
    public double vibratoSpeed = 5;
    public double vibratoFreqFactor;
    

    private bool patternPlaying = false;

    // Pattern information arrays
    private int[] currentPattern = new int[3];
    private float patternTempo = 120;

    public Transform leftPipes;
    public Transform rightPipes;

    public float lookVolumeFactorL = 1;
    public float lookVolumeFactorR = 1;
    public float lookControlStrength = 0.5f;
    
    void Awake()
    {
        DefineExtendedPatterns();
        DefineScales();

        //frequency factor for 12 tone scale
        scaleFactor = Math.Pow(2, 1d / 12d);

        // CreateVoices copies this rate into every voice, so it has to be read first; SetScale in
        // turn needs the tables filled above.
        samplerate = AudioSettings.outputSampleRate;
        CreateVoices();

        SetScale();

        StartCoroutine(Vibrato());
    }

    void DefineExtendedPatterns()
    {
        // Populate extended patterns
        extendedPatterns.Add("0,2,4", new int[] { 0, 2, 4, 2, 2, 1, 4, -1, 4, 3, 1, 2, 0, -1, 4 });
        extendedPatterns.Add("0,4,2", new int[] { 0, 4, 2, 3, 5, 6, 4, -1, 4, 6, 5, 7, 8, 5, 0, -1 });
    }

    void DefineScales()
    {
        // Populate scales
        scales.Add("Major", new int[] { 0, 2, 4, 5, 7, 9, 11, 12 });
        scales.Add("Minor", new int[] { 0, 2, 3, 5, 7, 8, 10, 12 });
        scales.Add("Pentatonic", new int[] { 0, 2, 5, 7, 9, 12, 14, 17 });
        scales.Add("RelatedMelodicMinor", new int[] { 0, 1, 4, 5, 7, 8, 10, 12 });
    }

    void CreateVoices()
    {
        // Settings are copied into each voice once here, so later inspector edits to these fields
        // do not reach existing voices; the exception is evenOrderPartialStrengths, whose array is
        // shared by reference.
        voices = new OscillatorVoice[numberOfVoices];

        for (int i = 0; i < numberOfVoices; i++)
        {
            voices[i] = gameObject.AddComponent<OscillatorVoice>();
            voices[i].samplerate = samplerate;
            voices[i].waveForm = waveForm;
            voices[i].gainTarget = gainTarget;
            voices[i].attack = attack;
            voices[i].decay = decay;
            voices[i].sustain = sustain;
            voices[i].release = release;
            voices[i].aDSRTimeFactor = aDSRTimeFactor;
            voices[i].evenOrderPartialStrengths = evenOrderPartialStrengths;
            // Each voice gets its own phase array with one slot per partial strength, so the
            // voices' partials advance independently.
            voices[i].evenOrderPartialPhases = new double[evenOrderPartialStrengths.Length];
            voices[i].subOscStrength = subOscStrength;
            voices[i].autoReleaseTime = autoKeyReleaseSustainTime;
        }

        voiceIndexes = new int[numberOfVoices];
    }

    void SetScale()
    {
        // The key offset is the KeyCenter ordinal plus twelve semitones per octave. For example, D
        // (ordinal 5) with octaveOffset -1 gives -7, and Major becomes -7,-5,-3,-2,0,2,4,5.
        scaleOffsetFromA440 = (int)keyCenter + (octaveOffset * 12);
        // scaleSemitones refers to the same array stored in scales, so the offset is written into
        // that dictionary entry. Every scale starts at 0, so the loop adds the offset once to each
        // entry.
        scaleSemitones = scales[scale.ToString()];
        scaleSemitones[0] += scaleOffsetFromA440;

        for (int i = 1; i < scaleSemitones.Length; i++)
            scaleSemitones[i] = scaleSemitones[0] + scaleSemitones[i];
    }

    public void PlayKey(int id)
    {
        // Duplicate ids within one frame are ignored; LateUpdate consumes and clears the list.
        if(!keysToPlay.Contains(id))
            keysToPlay.Add(id);
    }

    /// <summary>
    /// Queues the release after autoKeyReleaseSustainTime seconds of scaled game time.
    /// </summary>
    IEnumerator AutoReleaseKey(int id)
    {
        yield return new WaitForSeconds(autoKeyReleaseSustainTime);

        ReleaseKey(id);
    }

    public void ReleaseKey(int id)
    {
        if (!keysToRelease.Contains(id))
            keysToRelease.Add(id);
    }

    void LateUpdate ()
    {
        // Plays run before releases each frame. An id queued for both in the same frame is not
        // played, but its release still goes to the voice it last used.
        if (keysToPlay.Count > 0)
        {
            foreach (int id in keysToPlay)
            {
                if (!keysToRelease.Contains(id))
                {
                    if (id >= 0 && id < voiceIndexes.Length)
                    {
                        // Example: keyCenter C (ordinal 3), octaveOffset 0, Major and id 0 give
                        // semitone 3, which becomes 440 * 2^(3/12) ≈ 523.25 Hz.
                        voiceIndexes[id] = NoteOn(ScaleDegreeToFrequency(scaleSemitones[id]));
                        
                        if (autoKeyRelease)
                            StartCoroutine(AutoReleaseKey(id));

                        if (triggerChoir && choirSampler != null)
                            choirSampler.PlayKey(id);
                    }
                    else Debug.LogWarning("PlayKey: id is out of range");
                }
            }
            
            keysToPlay.Clear();
        }

        if (keysToRelease.Count > 0)
        {
            foreach (int id in keysToRelease)
            {
                if (id >= 0 && id < voiceIndexes.Length)
                    NoteOff(voiceIndexes[id]);
                else Debug.LogWarning("ReleaseKey: id is out of range");
            }

            keysToRelease.Clear();
        }
    }

    public void PlayPattern(int[] pattern)
    {
        
    }

    public void StopPattern()
    {
        // RunPattern sees the cleared flag only after its current wait and step, and then releases
        // the entry it last played.
        if (patternPlaying)
            patternPlaying = false;
    }

    /// <summary>
    /// Steps through currentPattern at one entry per beat of patternTempo (120 gives 0.5 s). It
    /// releases the previous entry before playing the next and wraps to index 0 after the last; the
    /// flag keeps a second run from starting while one is active.
    /// </summary>
    private IEnumerator RunPattern()
    {
        if (!patternPlaying)
        {
            // Initialize the pattern
            patternPlaying = true;

            int nextNote = 0;

            // Wait time
            float timeForNextNote = 60 / patternTempo;
            
            // Loop through the pattern
            while (patternPlaying)
            {
                // Wait for next note time
                float t = 0;
                while (t < timeForNextNote)
                {
                    t += Time.deltaTime;
                    yield return 0;
                }

                // Release preceeding key
                if (nextNote >= 1)
                    ReleaseKey(currentPattern[nextNote - 1]);
                else ReleaseKey(currentPattern[currentPattern.Length - 1]);
                
                // Play next key
                PlayKey(currentPattern[nextNote]);

                // Increment next note (0 if pattern length reached
                nextNote = nextNote + 1;
                if (nextNote > currentPattern.Length-1)
                    nextNote = 0;

                yield return 0;
            }

            // Release preceeding key
            if (nextNote >= 1)
                ReleaseKey(currentPattern[nextNote - 1]);
            else ReleaseKey(currentPattern[currentPattern.Length - 1]);
        }
    }

    void Update()
    {
        // The keyboard row from z through comma plays key ids 0 to 7.
        if (Input.GetKeyDown("z"))
            PlayKey(0);

        if (Input.GetKeyDown("x"))
            PlayKey(1);

        if (Input.GetKeyDown("c"))
            PlayKey(2);

        if (Input.GetKeyDown("v"))
            PlayKey(3);

        if (Input.GetKeyDown("b"))
            PlayKey(4);

        if (Input.GetKeyDown("n"))
            PlayKey(5);

        if (Input.GetKeyDown("m"))
            PlayKey(6);

        if (Input.GetKeyDown(","))
            PlayKey(7);

        // With autoKeyRelease on, releases come only from AutoReleaseKey, so key-ups are ignored.
        if (!autoKeyRelease)
        {
            if (Input.GetKeyUp("z"))
                ReleaseKey(0);

            if (Input.GetKeyUp("x"))
                ReleaseKey(1);

            if (Input.GetKeyUp("c"))
                ReleaseKey(2);

            if (Input.GetKeyUp("v"))
                ReleaseKey(3);

            if (Input.GetKeyUp("b"))
                ReleaseKey(4);

            if (Input.GetKeyUp("n"))
                ReleaseKey(5);

            if (Input.GetKeyUp("m"))
                ReleaseKey(6);

            if (Input.GetKeyUp(","))
                ReleaseKey(7);
        }

        // Apply vibrato factor to all voices
        for (int i=0; i<voices.Length; i++)
            voices[i].vibratoFreqFactor = vibratoFreqFactor;

        // Camera.main is looked up every frame and must exist, as must both pipe transforms.
        Camera camera = Camera.main;
        Vector3 camTranslation = camera.transform.position;

        Vector3 dirToCamFromLeftPipe = (camTranslation - leftPipes.position).normalized;
        Vector3 dirToCamFromRightPipe = (camTranslation - rightPipes.position).normalized;

        // The dot is -1 when the camera looks straight at a pipe, because the pipe-to-camera
        // direction then points against the camera's forward, and +1 when it looks directly away.
        float leftPipeDot = Vector3.Dot(dirToCamFromLeftPipe, camera.transform.TransformDirection(Vector3.forward));
        float rightPipeDot = Vector3.Dot(dirToCamFromRightPipe, camera.transform.TransformDirection(Vector3.forward));

        // Maps the dot from [-1, 1] to [1, 0]: facing the pipe gives 1, facing away gives 0 and
        // side-on gives 0.5.
        float leftPipeDotOneZero = (1 + (leftPipeDot * -1)) / 2;
        float rightPipeDotOneZero = (1 + (rightPipeDot * -1)) / 2;

        // Blends between 1 - lookControlStrength and 1; with strength 0.5, a pipe behind the
        // camera plays at 0.5 and one straight ahead plays at 1.
        lookVolumeFactorL = 1 - lookControlStrength + (leftPipeDotOneZero * lookControlStrength);
        lookVolumeFactorR = 1 - lookControlStrength + (rightPipeDotOneZero * lookControlStrength);
    }

    IEnumerator Vibrato()
    {
        while (true)
        {
            // PingPong runs from 0 up to 2 * vibratoStrength and back, so subtracting it from
            // vibratoStrength gives a triangle wave in [-vibratoStrength, vibratoStrength]. With
            // 0.1, the voices' gain targets swing by ±10%.
            vibratoFreqFactor = (double)vibratoStrength - (double)Mathf.PingPong(Time.time * (float)vibratoSpeed, vibratoStrength * 2f);
            yield return 0;
        }
    }

    double ScaleDegreeToFrequency(int degree)
    {
        // Equal temperament from A440: each degree multiplies by 2^(1/12), so +12 doubles the
        // frequency and -12 halves it.
        return scaleFundamental * Math.Pow(scaleFactor, degree);
    }

    /// <summary>
    /// Voices are taken in strict rotation whether or not they are still sounding; a voice whose
    /// note is still held ignores the new NoteOn.
    /// </summary>
    int NoteOn(double frequency)
    {
        //set the next free voice to the new frequency and increment its gain to 1
        voices[nextVoiceNumber].NoteOn(frequency);

        // Set next voice
        if (nextVoiceNumber == numberOfVoices - 1)
            nextVoiceNumber = 0;
        else nextVoiceNumber++;

        // This is the index of the voice just triggered, recovered from the advanced counter. With
        // 8 voices, triggering voice 7 wraps the counter to 0 and returns 7.
        int releasingVoiceNumber = 0;

        if (nextVoiceNumber > 0)
            releasingVoiceNumber = nextVoiceNumber - 1;
        else
            releasingVoiceNumber = numberOfVoices - 1;

        return releasingVoiceNumber;
    }

    void NoteOff(int index)
    {
        voices[index].NoteOff();
    }

    /// <summary>
    /// Runs on the audio thread once per buffer; data interleaves the channels, so each step of i
    /// is one sample frame.
    /// </summary>
    void OnAudioFilterRead(float[] data, int channels)
    {
        for (int i = 0; i < data.Length; i += channels)
        {
            double sound = 0;

            // Each voice's Sound advances its oscillators by one sample and receives the whole
            // buffer length, counting all channels, as its gain-ramp divisor.
            for (int j = 0; j < voices.Length; j++)
                sound += voices[j].Sound(data.Length);
            
            // mix voices
            sound = sound / 2;

            //set mono
            data[i] = (float)sound * lookVolumeFactorL;

            // Only the first two channels are written; with mono, the single channel takes the
            // left factor.
            if (channels == 2)
                data[i + 1] = (float)sound * lookVolumeFactorR;
        }
    }
}
