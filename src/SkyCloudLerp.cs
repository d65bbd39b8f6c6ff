/*
 * Shows a sky cloud only while the referenced moon reports it is growing. While it is shown, a
 * coroutine keeps fading the alpha of the cloud's material tint between a bright and a dim random
 * band. Update starts and stops that coroutine by following the moon's growing flag, and also
 * scales and spins the cloud while it is on. The current alpha is kept in value, so each fade
 * starts from where the last one stopped.
 */
using UnityEngine;
using System.Collections;

public class SkyCloudLerp : MonoBehaviour
{
    public MoonGrow moon;

    public float waitOnFlicker = 1;
    public float minSeconds = 0.3f;
    public float maxSeconds = 1;

    public float minOnDim = 0.9f;
    public float maxOnDim = 1;

    public float minOffDim = 0.5f;
    public float maxOffDim = 0.6f;


    /// <summary>
    /// Counts fades; its parity picks the bright or the dim band for the next target.
    /// </summary>
    public int frame = 0;

    public bool isOn = false;
    public float targetValue;
    public float value;


    public bool doGrow;
    public float growInSeconds = 10;
    public Vector3 minGrow = Vector3.one;
    public Vector3 maxGrow = Vector3.one * 4;
    /// <summary>
    /// Runs from 0 upward at 1 per growInSeconds seconds and is reset each time the cloud turns on.
    /// </summary>
    private float growTime = 0;

    public bool doRotate;
    public float rotateSpeed = 1f;

    public int growDirection = 1;

    // Use this for initialization
    void Start()
    {
        UpdateMaterials( 0 );

        
        GetComponent<Renderer>().enabled = false;

    }

    public void TurnOn()
    {
        // Stops a Flicker that is already running and resets it, so calling TurnOn twice never
        // leaves two coroutines running.
        TurnOff();
        StartCoroutine("Flicker");
    }

    public void TurnOff()
    {
        if (isOn)
        {
            isOn = false;
            // The coroutine is stopped by its string name, so it must also be started by name.
            StopCoroutine("Flicker");
            UpdateMaterials( 0 );
            GetComponent<Renderer>().enabled = false;
        }
    }

    IEnumerator Flicker()
    {
        isOn = true;
        growTime = 0;
        UpdateMaterials( 0 );
        GetComponent<Renderer>().enabled = true;

        yield return new WaitForSeconds(waitOnFlicker);

        while (isOn)
        {
            float seconds = Random.Range(minSeconds, maxSeconds);
            float time = 0f;
            float fromValue = value;
            
            frame++;
            // Starting from frame 0, the first fade goes to the dim band (0.5 to 0.6), the next to
            // the bright band (0.9 to 1), and so on.
            if (frame % 2 == 0)
            {
                targetValue = Random.Range(minOnDim, maxOnDim);
            }
            else
            {
                targetValue = Random.Range(minOffDim, maxOffDim);
            }

            while (time < 1f)
            {
                // Scales progress by the chosen duration. For example, with seconds = 0.5 and 0.02
                // s frames, time reaches 1 after 25 frames.
                time += Time.deltaTime / (seconds);
                UpdateMaterials(Mathf.Lerp(fromValue, targetValue, time));
                yield return null;
            }
        }
    }
    void UpdateMaterials(float val)
    {
        value = val;
        // These are shared materials, so the alpha change also shows on any other renderer that
        // uses the same materials.
        Material[] mats = GetComponent<Renderer>().sharedMaterials;
        foreach (Material m in mats)
        {
            if (m != null)
            {
                Color c = m.GetColor("_TintColor");
                c.a = val;
                m.SetColor("_TintColor", c);
            }
            
        }

    }

    // Update is called once per frame
    void Update()
    {

        // moon must be assigned, because a null reference throws here every frame.
        if (!isOn && moon.growing)
        {
            TurnOn();

        }
        else if (!moon.growing)
        {
            TurnOff();
        }

        if (isOn)
        {
            if (doGrow)
            {
           
                growTime += Time.deltaTime * growDirection / growInSeconds;
                // Lerp clamps growTime to the range 0 to 1, so the scale reaches maxGrow after
                // growInSeconds seconds.
                transform.localScale = Vector3.Lerp(minGrow, maxGrow, growTime);

                if (growTime > 1 || growTime < 0)
                {
                    growDirection = -growDirection;
                    growTime = Mathf.Clamp01(growTime);
                }
            }


            if (doRotate)
            {
                transform.RotateAround(transform.forward, rotateSpeed * Time.deltaTime);
            }


        }


    }
}
