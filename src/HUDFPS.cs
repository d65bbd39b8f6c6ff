/*
    This was more straight forward in the old unity engine,
    the simplest way I see to get the FPS now is this.

    Note: script needs to be running on a game object in the scene for it work
    I placed it on the camera, but nothing is really made for the camera
*/
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    string counterText = string.Empty;
    // Use this for initialization
    void Start()
    {
        timeleft = updateInterval;

        Update();

    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            counterText = fps.ToString("F") + " FPS";
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

    void OnGUI()
    {
        float containerWidth = 200f;
        float containerHeight = 20f;

        GUI.color = Color.black;
        GUI.Label(new Rect(10.0f, 50.0f, containerWidth, containerHeight), counterText);
    }

}
