/*
 * Applies one of eight movement and camera presets to the Adventure Creator player, picked by
 * using playerID as an index into parallel arrays. Column i of every array belongs to preset i, so
 * index 3 reads the "Indoor" values everywhere. Run sets the collider, rigidbody, SYSAZAMoveable,
 * head bob and first-person camera limits in one pass. It returns 0, so the action ends on the
 * frame it runs.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZASwitchPlayerSettings : Action
{
    Player player;
    TDCFPS sysazaFPS;
    FirstPersonCamera fpCam;

    /// <summary>
    /// -1 means no preset; Run then logs an error and changes nothing. Valid values are 0 to 7, the
    /// length of every preset array; a larger value makes the array reads throw.
    /// </summary>
    public int playerID = -1;
    /// <summary>
    /// Labels for the presets, in the same column order as the value arrays below.
    /// </summary>
    string[] names = { "Outdoor", "Outdoor Floating", "Outdoor Duck", "Indoor", "Indoor Scaffolding", "Radiation Floating", "Outdoor Floating No Height", "Outdoor No Head Bob" };
    bool[] isTriggers = new bool[]            { false, true, true, true, true, true, true, false };
    float[] capsuleRadiuss = new float[]        { 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f };
    float[] capsuleHeights = new float[]        { 2, 0f, 0f, 2, 2, 0, 0, 2 };
    bool[] shouldUseGravitys = new bool[]     { true, false, false, false, false, false, false, false };
    bool[] shouldMoveableAllowRolls = new bool[] { true, false, true, true, true, true, false, true };
    bool[] shouldMoveableFreezeY = new bool[]   { false, false, false, false, false, false, false, false };
    bool[] shouldHeadBob = new bool[]         { true, false, false, true, false, true, true, false };

    float[] constrainYMins = new float[]         { -70f, -75f, -60f, -60f, -70f, -60f, -75f, -70f };
    float[] constrainYMaxs = new float[]        { 60f, 85f, 60f, 60f, 60f, 60f, 85f, 60f };
    float[] zRollValueAtYMins = new float[]     { -30f, -30f, -30f, -30f, -30f, -30f, -30f, -30f };
    float[] zRollValueAtYMaxs = new float[]     { 30f, 30f, 30f, 30f, 30f, 30f, 30f, 30f };
    float[] near = new float[]                 { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.01f, 0.1f, 0.01f };
    float[] far = new float[]                     { 500f, 500f, 500f, 500f, 500f, 100, 500, 500 };
    /// <summary>
    /// Read as the HeadBob midpoint, not as a collider size.
    /// </summary>
    float[] height = new float[]                 { 0.625f, 0.625f, 0.625f, 0.625f, 0.625f, 0.625f, 0f, 0f };

                                 
    public ActionSYSAZASwitchPlayerSettings ()
    {
        this.isDisplayed = true;
        title = "SYSAZA: Switch Player Settings";
    }

    override public float Run ()
    {
        if (playerID>=0)
        {
            CapsuleCollider col = AC.KickStarter.player.GetComponent<CapsuleCollider>();
            col.isTrigger = isTriggers[playerID];
            col.radius = capsuleRadiuss[playerID];
            col.height = capsuleHeights[playerID];
       
            // The gravity flag then decides the trigger and kinematic state of the first Collider.
            // When that is the capsule, it overrides the isTriggers value set above. For example,
            // "Outdoor No Head Bob" (index 7) lists isTrigger false but has no gravity, so it ends
            // up as a kinematic trigger.
            AC.KickStarter.player.GetComponent<Rigidbody>().useGravity = shouldUseGravitys[playerID];
            if (AC.KickStarter.player.GetComponent<Rigidbody>().useGravity)
            {
                AC.KickStarter.player.GetComponent<Collider>().isTrigger = false;
                AC.KickStarter.player.GetComponent<Rigidbody>().isKinematic = false;
            }
            else
            {
                AC.KickStarter.player.GetComponent<Collider>().isTrigger = true;
                AC.KickStarter.player.GetComponent<Rigidbody>().isKinematic = true;
            }

            SYSAZAMoveable mover = AC.KickStarter.player.GetComponent<SYSAZAMoveable>();
            mover.allowRoll = shouldMoveableAllowRolls[playerID];
            mover.freezeY = shouldMoveableFreezeY[playerID];

            // Head bob is changed only when the first-person controller and its camera both exist.
            if (KickStarter.sysazaFPS!=null && KickStarter.sysazaFPS.fpCam!=null)
            {
                HeadBob headBob = KickStarter.sysazaFPS.fpCam.GetComponent<HeadBob>();
                if (headBob!=null)
                {
                    headBob.enabled = shouldHeadBob[playerID];
                    headBob.midpoint = height[playerID];
                }
            }

            if (AC.KickStarter.sysazaFPS!=null)
            {
                // Clears any earlier clamp before applying this preset's vertical range, for
                // example -75 to 85 for "Outdoor Floating".
                AC.KickStarter.sysazaFPS.UnClamp();
                AC.KickStarter.sysazaFPS.ClampY(constrainYMins[playerID], constrainYMaxs[playerID]);
                // The camera's own limits are set to ±89 for every preset, so the narrower preset
                // range comes from ClampY.
                if (AC.KickStarter.sysazaFPS.fpCam!=null)
                {
                    AC.KickStarter.sysazaFPS.fpCam.minY = -89;
                    AC.KickStarter.sysazaFPS.fpCam.maxY = 89;
                    AC.KickStarter.sysazaFPS.fpCam.GetComponent<Camera>().nearClipPlane = near[playerID];
                    AC.KickStarter.sysazaFPS.fpCam.GetComponent<Camera>().farClipPlane = far[playerID];
                }
            }
        }
        else
        {
            Debug.LogError("SYSAZASwitchPlayerSettings player is empty");
        }
        return 0f;
    }
}
