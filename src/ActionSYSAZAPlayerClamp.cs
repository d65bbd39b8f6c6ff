/*
 * An Adventure Creator action that sets or clears rotation limits on the TDCFPS held by
 * KickStarter.sysazaFPS. It picks the call from the ClampAction value and passes the matching
 * min/max fields. While isRunning is false, Run applies the change and returns defaultPauseTime;
 * when isRunning is true, it clears the flag and returns 0.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZAPlayerClamp : Action
{

    public enum ClampAction { ClampX, ClampY, ClampZ, ClampZToYRotation, UnClamp };
    public ClampAction action;

    public ActionSYSAZAPlayerClamp() { isDisplayed = true; title = "SYSAZA: Player Clamp Rotation"; }

    /// <summary>
    /// These defaults, -85 to 85 for X and Y and -20 to 20 for Z, are what the clamp calls receive
    /// unless changed.
    /// </summary>
    public float clampXMin = -85f;
    public float clampXMax = 85f;
    public float clampYMin = -85f;
    public float clampYMax = 85f;
    public float clampZMin = -20f;
    public float clampZMax = 20f;

    static GUILayoutOption labelWidth = GUILayout.MaxWidth(60f);
    static GUILayoutOption intWidth = GUILayout.MaxWidth(130f);
    static GUILayoutOption floatWidth = GUILayout.MaxWidth(60f);
    static GUILayoutOption floatLabelWidth = GUILayout.MaxWidth(250f);

    public override float Run()
    {

        if (!isRunning)
        {
            // sysazaFPS must be set before this runs, since it is used without a null check.
            TDCFPS tDCFPS = KickStarter.sysazaFPS;

            if (action == ClampAction.ClampX)
            {
                tDCFPS.ClampX(clampXMin, clampXMax);
            }
            else if (action == ClampAction.ClampY)
            {
                tDCFPS.ClampY(clampYMin, clampYMax);
            }
            else if (action == ClampAction.ClampZ)
            {
                tDCFPS.ClampZ(clampZMin, clampZMax);
            }
            else if (action == ClampAction.ClampZToYRotation)
            {
                // ClampZToYRotation is the one mode that takes two ranges, reusing the Y limits
                // together with the Z limits.
                tDCFPS.ClampZToYRotation(clampYMin, clampYMax, clampZMin, clampZMax);
            }
            else if (action == ClampAction.UnClamp)
            {
                // UnClamp takes no limits, so the min/max fields have no effect for this choice.
                tDCFPS.UnClamp();
            }

            return defaultPauseTime;
        }
        else
        {
            isRunning = false;

            return 0f;
        }

    }
}
