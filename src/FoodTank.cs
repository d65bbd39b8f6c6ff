using UnityEngine;
using AC;


public class FoodTank : MonoBehaviour {

    public PlayerInteraction playerInteraction;
    public PlayerInput playerInput;
    public Hotspot buttonHotspot, exhaust0Hotspot, exhaust1Hotspot, exhaust2Hotspot, exhaust3Hotspot;

    public TransformLerp button, plunger, meter,pressureGauge, exhaust0, exhaust1, exhaust2, exhaust3, thermometer;
    public float buttonLerp, plungerLerp, meterLerp, pressureGaugeLerp, exhaust0Lerp, exhaust1Lerp, exhaust2Lerp, exhaust3Lerp, thermometerLerp;
    [Header("Speed of meter, and rev factor")]
    public float feedingPower = 1.0f;
    public float feedingPowerRevFactor = 1.7f;
    [Header("Speed of pressure gauge, and rev factor")]
    public float pressurePower = 4.0f;
    public float pressurePowerRevFactor = 2.5f;
    public bool isPushing,isBlown;

    public int resetCount;

    public FoodMachineSounds foodMachineSounds;
    void Awake()
    {

        //find playerInteraction, then log a warning to the console if not found.
        playerInteraction = GameObject.FindGameObjectWithTag("GameEngine").GetComponent<PlayerInteraction>();
        if (playerInteraction == null)
        {
            Debug.LogWarning("PlayerInteraction not found in FoodTank");
        }

        //find and add the playerinput to the variable playerinput, then log a warning to the console if not found.
        playerInput = GameObject.FindWithTag("GameEngine").GetComponent<PlayerInput>();
        if (playerInput == null)
        {
            Debug.LogWarning("PlayerInput not found in FoodTank");
        }
    }

    void Start() {
        // start the game by turning off the exhausts.
        exhaust0Hotspot.TurnOff();
        exhaust1Hotspot.TurnOff();
        exhaust2Hotspot.TurnOff();
        exhaust3Hotspot.TurnOff();

        // set the initial lerp values.
        buttonLerp = 1.0f;
        plungerLerp = 0f;
        meterLerp = 1.0f;
        pressureGaugeLerp = 0f;
        exhaust0Lerp = 1.0f;
        exhaust1Lerp = 1.0f;
        exhaust2Lerp = 1.0f;
        exhaust3Lerp = 1.0f;
        thermometerLerp = 0f;
        UpdateLerps();
    }

    void Update () {
        bool isStillDown = false;
        // if the player clicks...
        if (playerInput.mouseState == AC.MouseState.SingleClick)
        {
            // if we are blown, return on the click of each exhaust.
            if (isBlown)
            {
                if (playerInteraction.GetActiveHotspot() == exhaust0Hotspot)
                {
                    exhaust0Lerp = 1.0f;
                    exhaust0Hotspot.TurnOff();
                    resetCount++;

                    if (foodMachineSounds)
                        foodMachineSounds.ResetVent(0);
                }
                else if (playerInteraction.GetActiveHotspot() == exhaust1Hotspot)
                {
                    exhaust1Lerp = 1.0f;
                    exhaust1Hotspot.TurnOff();
                    resetCount++;

                    if (foodMachineSounds)
                        foodMachineSounds.ResetVent(1);
                }
                else if (playerInteraction.GetActiveHotspot() == exhaust2Hotspot)
                {
                    exhaust2Lerp = 1.0f;
                    exhaust2Hotspot.TurnOff();
                    resetCount++;

                    if (foodMachineSounds)
                        foodMachineSounds.ResetVent(2);
                }
                else if (playerInteraction.GetActiveHotspot() == exhaust3Hotspot)
                {
                    exhaust3Lerp = 1.0f;
                    exhaust3Hotspot.TurnOff();
                    resetCount++;

                    if (foodMachineSounds)
                        foodMachineSounds.ResetVent(3);
                }
            }
            isStillDown = true;
        }
        // if the player is holding down the mouse, keep pushing; otherwise call the ButtonUp() function.
        else if (playerInput.mouseState == AC.MouseState.HeldDown)
        {

            isStillDown = true;
        }
        else
        {
            ButtonUp();
        }
        if (isStillDown && playerInteraction.GetActiveHotspot() == buttonHotspot)
        {
            // call the ButtonDown() function.
            ButtonDown();
        }
        // if all the exhausts are re-attached, turn the machine back on and start feeding again.
        if (resetCount == 4)
        {
            resetCount = 0;
            isBlown = false;
            if (foodMachineSounds)
                foodMachineSounds.TurnMachineOn();
        }
        /// <summary>
        /// feedingPower times Time.deltaTime times 0.01 ensures the power is unaffected by time change.
        /// </summary>
        float feedingDT = feedingPower * Time.deltaTime * 0.01f;
        float pressureDT = pressurePower * Time.deltaTime * 0.01f;

        // if we are not blown...
        if (!isBlown)
        {
            /// <summary>
            /// if we are pushing...
            /// </summary>
            if (isPushing)
            {
                buttonLerp = 0.0f;
                /// <summary>
                /// start the meter falling with the push of the button.
                /// </summary>
                meterLerp -= feedingDT;
                /// <summary>
                /// start the plunger pushing with the push of the button.
                /// </summary>
                plungerLerp += feedingDT;

                /// <summary>
                /// while the plunger has not gone past its end, start the pressure gauge rising.
                /// </summary>
                if (plungerLerp <= 1.0f)
                {
                    pressureGaugeLerp += pressureDT;
                }
                /// <summary>
                /// after the plunger pushes past its end we need to start lowering the gauge as the pressure in the  
                /// plunger is no longer as strong.
                /// </summary>
                else
                {
                    /// <summary>
                    /// a revision factor also makes it so it does not reach the end while still being pressed.
                    /// </summary>
                    pressureGaugeLerp -= pressureDT * pressurePowerRevFactor;
                }
                // send data to the sound script, in order to adjust the pitch of the audio source.
                if (foodMachineSounds)
                    foodMachineSounds.machinePressure = pressureGaugeLerp;
            }
            /// <summary>
            /// when we are no longer pressing the button and the machine and plunger return back to their default positions
            /// the pressure gauge will start to drop with a factor of revision to pull the pressure 
            /// needle downward at a normal speed.
            /// </summary>
            else if (!isPushing)
            {
                buttonLerp = 1.0f;
                pressureGaugeLerp -= pressureDT * pressurePowerRevFactor;
                // send data to the sound script, in order to adjust the pitch of the audio source.
                if (foodMachineSounds)
                    foodMachineSounds.machinePressure = pressureGaugeLerp;
            }
            // if the pressure gauge reaches the top, turn all the exhausts active in the scene and make them blow off.
            if (pressureGaugeLerp > 0.99f)
            {
                exhaust0Lerp = 0;
                exhaust1Lerp = 0;
                exhaust2Lerp = 0;
                exhaust3Lerp = 0;
                exhaust0Hotspot.TurnOn();
                exhaust1Hotspot.TurnOn();
                exhaust2Hotspot.TurnOn();
                exhaust3Hotspot.TurnOn();
                isBlown = true;
            }

        }
        /// <summary>
        /// if we are blown, force the button up, and send the pressure gauge down at an alarmingly rapid rate!
        /// </summary>
        if (isBlown)
        {
            buttonLerp = 1.0f;
            pressureGaugeLerp -= pressureDT * pressurePowerRevFactor * 10.0f;
            // if sound script, call feedback for overloaded machine (alarm bell, etc.).
            // play machine overload notice, turn off sounds...
            if (foodMachineSounds)
            {
                foodMachineSounds.MachineOverload();
                // send pressure info to sound script.
                foodMachineSounds.machinePressure = pressureGaugeLerp;
            }
        }
        // set lerp of the thermometer to the varialbe of the pressure gauge lerp for visual fun.
        thermometerLerp = pressureGaugeLerp;
        // call the update all the lerps function so as to update each transform lerp value.
        UpdateLerps();
    }

    void UpdateLerps()
    {
        buttonLerp = Mathf.Clamp01(buttonLerp);
        plungerLerp = Mathf.Clamp01(plungerLerp);
        meterLerp = Mathf.Clamp01(meterLerp);
        pressureGaugeLerp = Mathf.Clamp01(pressureGaugeLerp);
        exhaust0Lerp = Mathf.Clamp01(exhaust0Lerp);
        exhaust1Lerp = Mathf.Clamp01(exhaust1Lerp);
        exhaust2Lerp = Mathf.Clamp01(exhaust2Lerp);
        exhaust3Lerp = Mathf.Clamp01(exhaust3Lerp);
        thermometerLerp = Mathf.Clamp01(thermometerLerp);

        button.move.lerpY = buttonLerp;
        plunger.move.lerpX = plungerLerp;
        meter.scale.lerpX = meterLerp;
        pressureGauge.rotate.lerpX = pressureGaugeLerp;
        exhaust0.rotate.lerpX = exhaust0Lerp;
        exhaust1.rotate.lerpX = exhaust1Lerp;
        exhaust2.rotate.lerpX = exhaust2Lerp;
        exhaust3.rotate.lerpX = exhaust3Lerp;
        thermometer.move.lerpY = thermometerLerp;

    }
    public void ButtonDown()
    {
        if (!isPushing)
            isPushing = true;
    }
    public void ButtonUp()
    {
        if (isPushing)
            isPushing = false;
    }
}
