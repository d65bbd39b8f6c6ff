/*
 * An Adventure Creator action that copies its per-channel flags, durations and target values onto
 * a FogControl on the first Run, then calls TurnOn on the next call and finishes. This two-step
 * order puts every setting on the FogControl before TurnOn is called.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZALerpFog : Action
{

    public FogControl fogControl;
    public bool lerpColor;
    public bool lerpNear;
    public bool lerpFar;
    public bool lerpSky;
    public float nearTime = 1f;
    public float farTime = 1f;
    public float colorTime = 1f;
    public float skyTime = 1f;
    public float nearTo = 10f;
    public float farTo = 100f;
    public Color skyTo = Color.white;
    public Color colorTo = Color.white;

    public ActionSYSAZALerpFog() { isDisplayed = true; title = "SYSAZA: Fog Settings"; }
    public override float Run()
    {

        if (!isRunning)
        {

            // fogControl must be assigned, since it is written to without a null check.
            fogControl.lerpNear = lerpNear;
            fogControl.lerpFar = lerpFar;
            fogControl.lerpColor = lerpColor;
            fogControl.lerpSky = lerpSky;
            fogControl.nearTime = nearTime;
            fogControl.nearTo = nearTo;
            fogControl.farTime = farTime;
            fogControl.farTo = farTo;
            fogControl.colorTime = colorTime;
            fogControl.colorTo = colorTo;
            fogControl.skyTime = skyTime;
            fogControl.skyTo = skyTo;

            isRunning = true;

            // Returning defaultPauseTime here defers TurnOn to the following Run call.
            return defaultPauseTime;
        }
        else
        {
            fogControl.TurnOn();

            isRunning = false;

            return 0f;
        }
    }
}
