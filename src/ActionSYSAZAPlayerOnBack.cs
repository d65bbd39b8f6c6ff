/*
 * An Adventure Creator action that moves the player into or out of a lying-on-back state. Each
 * time it runs, it looks up the Player by the "Player" tag and the FirstPersonCamera by the
 * "FirstPersonCamera" tag. OnBack passes the four limit transforms to the camera before calling
 * player.OnBack. RolledOff only calls player.RolledOff and leaves the camera limits as they were.
 */
using UnityEngine;
using AC;

[System.Serializable]
public class ActionSYSAZAPlayerOnBack : Action
{

    public enum OnBackAction { OnBack, RolledOff };
    public OnBackAction action;

    public ActionSYSAZAPlayerOnBack() { isDisplayed = true; title = "SYSAZA: Player Laying Down Look"; }

    public Transform lookRightLimit;
    public Transform lookLeftLimit;
    public Transform lookUpLimit;
    public Transform lookDownLimit;

    public Vector3 onBackEulerRotation = Vector3.zero;

    static GUILayoutOption labelWidth = GUILayout.MaxWidth(60f);
    static GUILayoutOption intWidth = GUILayout.MaxWidth(130f);
    static GUILayoutOption floatWidth = GUILayout.MaxWidth(60f);
    static GUILayoutOption floatLabelWidth = GUILayout.MaxWidth(250f);

    public override float Run()
    {

        if (!isRunning)
        {
            // Both tagged objects must exist and carry these components, because the results are
            // used without null checks.
            Player player = GameObject.FindWithTag("Player").GetComponent<Player>();
            FirstPersonCamera firstPersonCamera = GameObject.FindWithTag("FirstPersonCamera").GetComponent<FirstPersonCamera>();

            if (action == OnBackAction.OnBack)
            {
                // The limits are assigned before player.OnBack is called, so they are already on
                // the camera during that call.
                firstPersonCamera.lookUpLimit = lookUpLimit;
                firstPersonCamera.lookDownLimit = lookDownLimit;
                firstPersonCamera.lookLeftLimit = lookLeftLimit;
                firstPersonCamera.lookRightLimit = lookRightLimit;

                player.OnBack();
            }
            else if (action == OnBackAction.RolledOff)
            {
                player.RolledOff();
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
