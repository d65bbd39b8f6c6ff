/*
 * Runs the radiation machine. While radiationOn it rotates this object about the world up axis,
 * swings radiationMachine on its x angle, scales the glow planes and keeps the hum playing. TurnOn
 * sets up and starts each child RadiationChandelierControl and the drone sounds, then runs
 * StartUp, which sets radiationOn at once and ramps rotation speed, glow-plane scale and
 * chandelier parent position before setting startedUp. TurnOff clears startedUp and starts
 * ShutDown; radiationOn stays true until ShutDown's ramp ends. GlowPlaneLerp runs while
 * radiationOn and feeds the z glow plane from the chandeliers' aperture values.
 */
using UnityEngine;
using System.Collections;

public class RadiationRotatorControl : MonoBehaviour {

    /// <summary>
    /// Peak tilt in degrees on either side of the machine's starting x angle.
    /// </summary>
    public float maxRadiationMachineAngle = 80f;
    public float rotationSpeed = 5;
    public float chandelierMoveSpeed = 5;
    public float upDownMovementDistanceMax = 5;
    public float leftRightMovementDistanceMin = 2f;
    public float leftRightMovementDistanceMax = 5;
    public RadiationChandelierControl[] chandeliers;
    public GameObject radiationMachine;

    public bool radiationOn;
    private ManagedSound machineHum;
    /// <summary>
    /// Configured rotation speed, saved in Start because rotationSpeed itself is zeroed while off
    /// and ramped by StartUp and ShutDown.
    /// </summary>
    private float _rotationSpeed;

    /// <summary>
    /// Defaults of 1 are overwritten in Start with the Inspector scale, and again after StartUp
    /// with the scale actually reached.
    /// </summary>
    private float glowPlaneZStartScaleX = 1;
    private float glowPlaneZStartScaleY = 1;
    private float glowPlaneYStartScaleX = 1;
    private float glowPlaneYStartScaleY = 1;
    public float glowPlaneTimer = 1;
    public Transform glowPlaneZ;
    private float glowPlaneZPower;
    public Transform glowPlaneY;
    private float glowPlaneYPower;
    private float _glowPlaneTimer;
    public ManagedSound primaryMachineDrone;
    public ManagedSound[] secondaryMachineDrones;
    public ManagedSound rotatingSound;

    public Transform chandeliersParent;
    private Vector3 chandeliersParentOriginalPosition;
    public bool comeOutOfCeiling = false;

    private float elapsedTimeForMachine;
    private float startX;

    private bool startedUp = false;

    private bool planeTimerStarted = false;

	// Use this for initialization
	void Awake () {
        // Replaces any Inspector array with the chandeliers found under this object, so TurnOn and
        // TurnOff reach those.
        chandeliers = GetComponentsInChildren<RadiationChandelierControl>();

        if (radiationMachine)
        {
            // Base x angle around which Update swings the machine.
            startX = radiationMachine.transform.localRotation.eulerAngles.x;
        }
        machineHum = this.GetComponent<ManagedSound>();
    }

    void Start() {
        _rotationSpeed = rotationSpeed;
        // Starting off: hold speed at zero and collapse the glow planes until StartUp ramps them
        // back.
        if (!radiationOn)
        {
            rotationSpeed = 0;
        }
        _glowPlaneTimer = glowPlaneTimer;
        if (glowPlaneZ != null)
        {
            glowPlaneZStartScaleX = glowPlaneZ.localScale.x;
            glowPlaneZStartScaleY = glowPlaneZ.localScale.y;

            if (!radiationOn)
            {
                // new Vector3(0, 0) also sets z to 0.
                glowPlaneZ.localScale = new Vector3(0, 0);
            }
        }

        if (glowPlaneY != null)
        {
            glowPlaneYStartScaleX = glowPlaneY.localScale.x;
            glowPlaneYStartScaleY = glowPlaneY.localScale.y;


            if (!radiationOn)
            {
                glowPlaneY.localScale = new Vector3(0, 0);
            }
        }

        if (chandeliersParent != null) chandeliersParentOriginalPosition = chandeliersParent.localPosition;
        // Parent starts 5.5 units above its original spot so StartUp can lower it into place.
        if (comeOutOfCeiling && chandeliersParent != null) {
            chandeliersParent.localPosition = new Vector3(chandeliersParent.localPosition.x,
                this.chandeliersParentOriginalPosition.y + 5.5f,
                chandeliersParent.localPosition.z);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (radiationOn)
        {
            // Rotates about its own position, so only orientation changes, at rotationSpeed
            // degrees per second.
            this.transform.RotateAround(transform.position, Vector3.up, rotationSpeed * Time.deltaTime);
            
            if (radiationMachine != null && startedUp)
            {
                elapsedTimeForMachine += Time.deltaTime;
                // Tilt is sin(elapsed / rotationSpeed * 0.5) times the max angle; with speed 5 and
                // 80 degrees it reaches +80 after about 15.7 s, and a slower rotation gives a
                // slower swing.
                radiationMachine.transform.localRotation = Quaternion.Euler (new Vector3(startX + Mathf.Sin(elapsedTimeForMachine/(rotationSpeed) * 0.5f)* this.maxRadiationMachineAngle, 0,0));
            }
            // Flag keeps a single GlowPlaneLerp running; the coroutine clears it when radiationOn
            // drops.
            if (!planeTimerStarted)
            {
                StartCoroutine("GlowPlaneLerp");
                planeTimerStarted = true;
            }

            if (glowPlaneZ != null && startedUp)
            {
                // Only x follows glowPlaneZPower; y stays at the stored start scale.
                glowPlaneZ.localScale = new Vector3(Mathf.Abs(glowPlaneZStartScaleX * glowPlaneZPower), Mathf.Abs(glowPlaneZStartScaleY), glowPlaneZ.localScale.z);
            }

            if (glowPlaneY != null && startedUp)
            {
            }

            // Hum is restarted whenever the machine is on and the hum is silent.
            if (machineHum != null && !machineHum.source.isPlaying)
            {
                machineHum.PlayAndFade(2);
            }
        }
        else {
            // When off, a hum that is still playing fades out over two seconds.
            if (machineHum != null && machineHum.source.isPlaying) {
                machineHum.FadeAndStop(2);
            }
        }
    }

    //RadiationChandelierControlのperc(最大開閉率)値からグロープレーンのperc値を算出
    private float CalculatePower(string axis) {
        // For "z" takes the widest aperture among the chandeliers; for "y" their mean, e.g. 0.2,
        // 0.4, 0.6 gives 0.4; any other axis gives 0.
        float power = 0;

        if (axis == "z")
        {
            foreach (RadiationChandelierControl c in chandeliers)
            {
                power = Mathf.Max(power, c.apertureZPercent);
            }
            return power;
        }
        else if (axis == "y") {
            foreach (RadiationChandelierControl c in chandeliers)
            {
                power += c.apertureYPercent;
            }
            power = power/chandeliers.Length;
            return power;
        }
        return 0;
        
    }

    IEnumerator GlowPlaneLerp() {
        float t = 0;
        float time = _glowPlaneTimer;

        // Start values are taken once; after _glowPlaneTimer seconds t / time passes 1 and Lerp
        // clamps, so glowPlaneZPower then tracks CalculatePower("z") directly each frame.
        float zStart = glowPlaneZPower;
        float yStart = glowPlaneYPower;

        while(radiationOn) {
            t += Time.deltaTime;
            float zPowerTarget = CalculatePower("z");
            float yPowerTarget = 1;
            glowPlaneZPower = Mathf.Lerp(zStart, zPowerTarget, t/time);
            glowPlaneYPower = Mathf.Lerp(yStart, yPowerTarget, t / time);
            

            yield return 0;
        }
        planeTimerStarted = false;
        yield return null;
    }
	
    public void TurnOn(int time) {
        StartCoroutine(StartUp(time));

        // Only even indices recompute dist; each odd index reuses the value of the even one before
        // it, so chandeliers share it in pairs. dist = |(n/4 - |id|) / (n/4)|; with 8 chandeliers,
        // id 0 gives 1, id 2 gives 0 and id 4 gives 1.
        int counter = 0;
        float dist = 0;
        for (int i = 0; i < chandeliers.Length; i++)
        {
            if (i % 2 == 0)
            {
                dist = Mathf.Abs(((float)chandeliers.Length / 4 - (float)Mathf.Abs(chandeliers[i].id)) / ((float)chandeliers.Length / 4));
            }
            else {
                counter++;
            }
            
            // Sideways range is scaled by dist, while the global max stays unscaled so every
            // chandelier's aperture uses the same denominator.
            chandeliers[i].leftRightMovementDistanceMax = leftRightMovementDistanceMax * dist;
            chandeliers[i].leftRightMovementDistanceMin = leftRightMovementDistanceMin * dist;

            chandeliers[i].upDownMovementDistanceMax = upDownMovementDistanceMax;
            chandeliers[i].chandelierMoveSpeed = chandelierMoveSpeed;

            chandeliers[i].leftRightGlobalMax = leftRightMovementDistanceMax;
            chandeliers[i].upDownGlobalMax = upDownMovementDistanceMax;

            chandeliers[i].TurnOn(time);

            if (counter == chandeliers.Length / 2)
            {
                counter = -chandeliers.Length / 2;
            }
        }

        //audio
        primaryMachineDrone.PlayAndFade(time, true);
        // Rotating sound and secondary drones fade in over the same time as the start-up ramp.
        rotatingSound.PlayAndFade(time, true);
        foreach (ManagedSound o in secondaryMachineDrones)
        {
            o.PlayAndFade(time, true);
        }
    }

    IEnumerator StartUp(float time)
    {
        // Set at once so Update rotates at the ramped speed from the first frame.
        radiationOn = true;
        float t = 0;
        float start = rotationSpeed;
        // Ramps from the current speed, which is 0 after starting off, toward the saved speed.
        float target = _rotationSpeed;

        float timeFactor = 0;

        Vector3 glowPlaneZStartScale = glowPlaneZ != null ? glowPlaneZ.localScale : Vector3.zero;
        Vector3 glowPlaneYStartScale = glowPlaneY != null ? glowPlaneY.localScale : Vector3.zero;

        // Requires chandeliersParent to be assigned.
        Vector3 startChandelierPosition = chandeliersParent.localPosition;
        // The parent returns to its original y only when comeOutOfCeiling is set; otherwise it
        // stays where it is.
        Vector3 targetChandelierPosition = new Vector3(chandeliersParent.localPosition.x,
            comeOutOfCeiling ? chandeliersParentOriginalPosition.y : chandeliersParent.localPosition.y,
            chandeliersParent.localPosition.z);

        while(t < time) {
            t += Time.deltaTime;
            // Exponent 0.75 front-loads the ramp: halfway through, the factor is about 0.59.
            timeFactor = Mathf.Pow(t/time, 0.75f);

            rotationSpeed = Mathf.Lerp(start, target, timeFactor);

            if (glowPlaneZ != null)
                glowPlaneZ.localScale = Vector3.Lerp(glowPlaneZStartScale, new Vector3(glowPlaneZStartScaleX, glowPlaneZStartScaleY, glowPlaneZ.localScale.z), timeFactor);
            if (glowPlaneY != null)
                glowPlaneY.localScale = Vector3.Lerp(glowPlaneYStartScale, new Vector3(glowPlaneYStartScaleX, glowPlaneYStartScaleY, glowPlaneY.localScale.z), timeFactor);

            chandeliersParent.localPosition = Vector3.Lerp(startChandelierPosition, targetChandelierPosition, timeFactor);

            yield return null;
        }
        // startedUp enables the machine swing and the z glow-plane scaling in Update.
        startedUp = true;

        if (glowPlaneZ != null)
        {
            // Reached scale becomes the reference for Update and for the next StartUp.
            glowPlaneZStartScaleX = glowPlaneZ.localScale.x;
            glowPlaneZStartScaleY = glowPlaneZ.localScale.y;
        }

        if (glowPlaneY != null)
        {
            glowPlaneYStartScaleX = glowPlaneY.localScale.x;
            glowPlaneYStartScaleY = glowPlaneY.localScale.y;
        }
        yield return null;

        
    }

    public void TurnOff(int time) {
        // Cleared first so Update stops swinging the machine and overwriting the z glow plane
        // while ShutDown shrinks it.
        startedUp = false;
        StartCoroutine(ShutDown(time));

        // Each chandelier eases back to its rest position over the same time.
        foreach (RadiationChandelierControl c in chandeliers) {
            c.TurnOff(time);
        }

        //audio
        primaryMachineDrone.FadeAndStop(time, true);
        // Drones fade out over the same time as the shutdown ramp.
        rotatingSound.FadeAndStop(time, true);
        foreach (ManagedSound o in secondaryMachineDrones)
        {
            o.FadeAndStop(time, true);
        }
    }

    IEnumerator ShutDown(float time) {
        float t = 0;
        float start = rotationSpeed;
        // Speed ramps to zero while radiationOn stays true, so the object keeps turning ever
        // slower and GlowPlaneLerp keeps running.
        float target = 0;

        float timeFactor = 0;

        Vector3 glowPlaneZStartScale = glowPlaneZ != null ? glowPlaneZ.localScale : Vector3.zero;
        Vector3 glowPlaneYStartScale = glowPlaneY != null ? glowPlaneY.localScale : Vector3.zero;

        Vector3 startChandelierPosition = chandeliersParent.localPosition;

        Vector3 targetChandelierPosition = new Vector3(chandeliersParent.localPosition.x,
            comeOutOfCeiling ? chandeliersParentOriginalPosition.y + 5.5f : chandeliersParent.localPosition.y,
            chandeliersParent.localPosition.z);
        while (t < time) {
            t += Time.deltaTime;
            timeFactor = Mathf.Pow(t / time, 0.75f);
            rotationSpeed = Mathf.Lerp(start, target, timeFactor);

            if (glowPlaneZ != null)
                glowPlaneZ.localScale = Vector3.Lerp(glowPlaneZStartScale, Vector3.zero, timeFactor);
            if (glowPlaneY != null)
                glowPlaneY.localScale = Vector3.Lerp(glowPlaneYStartScale, Vector3.zero, timeFactor);
            chandeliersParent.localPosition = Vector3.Lerp(startChandelierPosition, targetChandelierPosition, timeFactor);
            yield return null;
        }

        // Only now does Update switch to the off branch and fade the hum.
        radiationOn = false;
        yield return null;
    }
}
