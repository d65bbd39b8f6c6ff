/*
 * Pulses a float shader property on this object's shared material between minValue and maxValue
 * with a sine wave. The same property on the floor renderer's shared material starts at 0, is set
 * to 1 by EnableFloorLight and then pulses too. On quit the floor property is set back to 1, so
 * the shared material is left at full value after play.
 */
using UnityEngine;

public class RadiationTubing : MonoBehaviour {
    public float lerp;
    public string shaderPropertyName = "_Light1Dimmer";
    public float minValue = 0.8f;
    public float maxValue = 1.0f;
    public float frequency = 3;

    public Renderer radFloorRend;
    public bool isFloorLightEnabled = false;

	// Use this for initialization
	void Start () {
        radFloorRend.sharedMaterial.SetFloat(shaderPropertyName, 0);
	}
	
	// Update is called once per frame
	void Update () {
        // Maps the sine into 0..1; with frequency 3 rad/s one pulse takes about 2.1 s.
        lerp = Mathf.Sin(Time.time * frequency) * 0.5f + 0.5f;
        this.GetComponent<Renderer>().sharedMaterial.SetFloat(shaderPropertyName, Mathf.Lerp(minValue, maxValue, lerp));
        if (isFloorLightEnabled)
        {
            radFloorRend.sharedMaterial.SetFloat(shaderPropertyName, Mathf.Lerp(minValue, maxValue, lerp));
        }
    }

    public void EnableFloorLight() {
        radFloorRend.sharedMaterial.SetFloat(shaderPropertyName, 1.0f);
        isFloorLightEnabled = true;
    }

    void OnApplicationQuit() {
        radFloorRend.sharedMaterial.SetFloat(shaderPropertyName, 1.0f);
    }
}
