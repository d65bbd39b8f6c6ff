/*
 * Shows an averaged frames-per-second reading that the ToggleFPS button turns on and off. While it
 * is on, Update samples every frame and publishes a new average every updateInterval seconds;
 * OnGUI puts that text into the TextMesh found by Start, or draws a GUI box when there is none.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    public float updateInterval = 0.5f;
    
    private string counterText = string.Empty;
    
    private const float _labelWidth  = 80f;
    private const float _labelHeight = 20f;
    
    private float accum = 0;
    private int frames = 0;
    private float timeleft;
    public bool fpsOn = false;
    private TextMesh mesh;
    
    
    void Start()
    {
        timeleft = updateInterval;
        mesh = GetComponent<TextMesh>();
    }
    
    void Update()
    {
        if( OuyaIntegration.GetButtonDown( "ToggleFPS" ) ) {
            fpsOn = !fpsOn;
        }
        if (!fpsOn) {
            return;
        }
        timeleft -= Time.deltaTime;
        // Each sample is the instantaneous rate: at timeScale 1 a 1/60 s frame adds 60, so 30 such
        // frames give accum 1800 and an average of 60.00.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        
        // Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0 )
        {
            counterText = (accum/frames).ToString("F") + " FPS";
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
    
    void OnGUI()
    {
        if (!fpsOn) {
            return;
        }
        if( mesh != null ) {
            mesh.text = counterText;
        } else {
            GUI.color = Color.white;
            GUI.backgroundColor = Color.black;
            GUI.Box (new Rect (_labelWidth, _labelWidth, _labelWidth, _labelHeight), counterText);
        }
    }
}
