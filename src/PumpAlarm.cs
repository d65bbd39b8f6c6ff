/*
 * Tints the pump screen by the loudness of this object's AudioSource. The audio thread measures
 * the mean absolute sample level into sourceLevel. Update maps that level between minSourceLevel
 * and maxSourceLevel to blend from the normal to the alarm colour while the source plays, and
 * resets to normal otherwise. sourceLevel is the value handed from the audio callback to the main
 * thread.
 */
using UnityEngine;
using Holoville.HOTween;

[RequireComponent(typeof(AudioSource))]
public class PumpAlarm : MonoBehaviour {

    public Renderer pumpRenderer;
    public Color normalScreenColor;
    public Color alarmScreenColor;
    public Color currentScreenColor;
    public string dimmerPropertyName = "_Light2Dimmer";
    public string colorPropertyName = "_Light2Color";
    public float alarmDuration = 0.5f;
    public EaseType alarmEasing;
    public float minSourceLevel = 0;
    public float maxSourceLevel = 1;

    private AudioSource audioSource;
    public bool isAlarmActive;

    public float sourceLevel = 0;

    public void Awake()
    {
        SetScreenColor(normalScreenColor);
        audioSource = GetComponent<AudioSource>();
    }

    public void SetScreenColor(Color color) {
        currentScreenColor = color;
        // sharedMaterial, so every renderer using this material changes colour with it.
        pumpRenderer.sharedMaterial.SetColor(colorPropertyName,currentScreenColor);
    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        float sum = 0;

        for (int i = 0; i < data.Length; i++)
        {
            sum += Mathf.Abs(data[i]);
        }
            AvgLevel(sum, data.Length);
        
        
    }

    void AvgLevel(float sum, int dataLength)
    {
        // Mean absolute amplitude, doubled and clamped to 0..1; e.g. a sum of 256 over 1024
        // samples gives 0.5.
        sourceLevel = Mathf.Clamp(sum * 2 / dataLength, 00, 1);
    }

	// Update is called once per frame
	public void Update () {
        if (audioSource.isPlaying)
        {
            SetScreenColor(Color.Lerp(normalScreenColor, alarmScreenColor, Mathf.InverseLerp(minSourceLevel, maxSourceLevel, sourceLevel)));
        }
        else {
            SetScreenColor(normalScreenColor);
        }
        isAlarmActive = audioSource.isPlaying;

    }
}
