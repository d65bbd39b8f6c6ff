/*
 * Drives a shader noise parameter on several renderers from the loudness of this object's
 * AudioSource. OnAudioFilterRead runs on the audio thread and stores a level from 0 to 1 taken
 * from the mean absolute sample value. Update maps that level into the range from minNoise to
 * maxNoise and writes it as _NoiseAmount to the fixed targets and to any objects in
 * dynamicObjects.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SoundControlShaderNoise : MonoBehaviour
{
    private float sourceLevel;
    // material parameters: we link these in code to avoid objects sharing materials
    public GameObject[] targetObjects;
    public float minNoise;
    public float maxNoise = 2f;
    public List<GameObject> dynamicObjects;

    private float dataSum;
    private int audioi;

    // variables to be used in update. As we loop over several per frame, define the variables here
    public float targetNoise;
    private GameObject targetObject;
    private int i;

    void OnAudioFilterRead(float[] data, int channels)
    {
        dataSum = 0;
        audioi = 0;
        while (audioi < data.Length)
        {
            dataSum += data[audioi] > 0 ? data[audioi] : -data[audioi];
            audioi++;
        }

        // The level is twice the mean absolute sample, capped at 1. For example, 512 samples whose
        // absolute values sum to 128 give 128 * 2 / 512 = 0.5.
        sourceLevel = (dataSum * 2f) / data.Length;
        if (sourceLevel > 1f)
        {
            sourceLevel = 1f;
        }

    }

    void Start()
    {
        // This replaces any list set in the Inspector with an empty one, so dynamic objects must
        // be added after Start.
        dynamicObjects = new List<GameObject>();
    }

    void Update()
    {
        // set noise levels of the target object(s)
        // 0 = no noise, 1 = full noise
        targetNoise = minNoise + ((maxNoise - minNoise) * sourceLevel);

        if (targetObjects != null)
        {
            // With minNoise 0, maxNoise 2 and a level of 0.5, each target receives 1.
            for (i = 0; i < targetObjects.Length; i++)
            {
                targetObject = targetObjects[i];
                // Renderer.material returns a per-object material instance, so writing to it
                // changes only this renderer.
                targetObject.GetComponent<Renderer>().material.SetFloat("_NoiseAmount", targetNoise);
            }
        }

        // apply the same noise level to dynamically added objects
        if (dynamicObjects != null)
        {
            for (i = 0; i < dynamicObjects.Count; i++)
            {
                if (dynamicObjects[i] != null)
                {
                    dynamicObjects[i].GetComponent<Renderer>().material.SetFloat("_NoiseAmount", targetNoise);
                }
                else
                {
                    // Destroyed objects compare equal to null, so they are dropped from the list
                    // here.
                    dynamicObjects.RemoveAt(i--);
                }
            }
        }
    }
}
