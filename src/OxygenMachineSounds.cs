/*
 * Drives a looping air-tank sound for a machine toggled with the o key, or started one second
 * after Start. Turning on fades the sound in and, after the ramp time, flips tankIsVariable so the
 * sound follows airTankPressure. Turning off flips that flag again and fades the sound out.
 */
using UnityEngine;

public class OxygenMachineSounds : MonoBehaviour
{
    ManagedSound airTank;

    public bool startMachineOnStart = true;

    public float machineOnOffRampTime = 2;

    public float airTankPressure;
    float _airTankPressure;
    float originalTankPitch;

    bool machineRunning;

    bool tankIsVariable;
    
    void Start()
    {
        airTank = GetComponent<ManagedSound>();
        originalTankPitch = airTank.source.pitch;

        if (startMachineOnStart)
            Invoke("TurnMachineOn", 1);
    }
    
    void Update()
    {
        if(Input.GetKeyDown("o"))
        {
            if (!machineRunning)
                TurnMachineOn();
            else TurnMachineOff();
        }
        
        if(machineRunning)
        {
            if(tankIsVariable)
            {
                // Smooths the pressure by moving a deltaTime fraction of the gap each frame. The
                // eased value raises pitch by up to 30% and moves the volume factor from 0.5 to 1;
                // for example, pressure 1 gives 1.3× the starting pitch and a volume factor of 1.
                _airTankPressure = Mathf.Lerp(_airTankPressure, airTankPressure, Time.deltaTime);
                float tankPowerEasing = Mathf.Pow(Mathf.Clamp01(_airTankPressure), 1.5f);
                airTank.source.pitch = originalTankPitch + (0.3f * originalTankPitch * tankPowerEasing);
                airTank.externalVolumeFactor = 0.5f + (tankPowerEasing / 2);
            }
            else _airTankPressure = 0;
        }
    }
    public void TurnMachineOn()
    {
        if (!machineRunning)
        {
            airTank.PlayAndFade(machineOnOffRampTime, true);
            Invoke("TankIsVariable", machineOnOffRampTime);
        }

        machineRunning = true;
    }

    public void TurnMachineOff()
    {
        if (machineRunning)
        {
            TankIsVariable();
            airTank.FadeAndStop(machineOnOffRampTime, true);
        }

        machineRunning = false;
    }

    void TankIsVariable()
    {
        tankIsVariable = !tankIsVariable;
    }
}
