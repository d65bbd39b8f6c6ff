/*
 * Steers the first-person camera while the astrolabe is in use. StartUp turns off other camera
 * scripts and unlocks free aim. EnableFollow finds the tagged astrolabe, applies pitch limits and
 * records the camera's local position as the home point. Outside the Nebula phase, FixedUpdate
 * eases the camera's field of view and local position toward home plus an offset while following.
 * Once DisableFollow clears the flag, it eases the camera back to home. Zoom blends that offset
 * from cameraOffset to zoomedOffset over zoomTime seconds.
 */
using UnityEngine;
using AC;

public class GuideAstrolabe : MonoBehaviour
{


    public AstrolabeMusicBox astrolabe;
    public string astrolabeTag = "Astrolabe";

    public SkeletalLines skeletalLines;
    public SmoothFollow smoothFollow;

    public Vector3 zoomedOffset = new Vector3(0, 0, 0.0f);
    public Vector3 cameraOffset = new Vector3(0, 0.0f, -0.7f);
    public Vector3 camReturnPos;
    public float catchUpSpeed = 1;
    public float angleMin = 30;
    public float angleMax = 40;
    public float fieldOfView = 60;

    public float flowerAngleMin = 30;
    public float flowerAngleMax = 80;

    public float fpCamReturnDist;

    Transform camTransform;

    bool enableFollow;

    public bool zoomed;
    public float zoomTime = 5;

    float t;

    public void StartUp()
    {
        skeletalLines = Camera.main.GetComponent<SkeletalLines>();
        skeletalLines.enabled = false;

        if (KickStarter.sysazaFPS.fpCam != null)
        {
            smoothFollow = KickStarter.sysazaFPS.fpCam.GetComponent<SmoothFollow>();
            smoothFollow.enabled = false;


            KickStarter.playerInput.SetFreeAimLock(false);
        }

    }

    public void EnableFollow()
    {


        // Leaves astrolabe unchanged when no object has the tag.
        if (GameObject.FindGameObjectWithTag(astrolabeTag))
        {
            astrolabe = GameObject.FindGameObjectWithTag(astrolabeTag).GetComponent<AstrolabeMusicBox>();
        }

        camTransform = KickStarter.sysazaFPS.fpCam.transform;
        SetAngleLimits();
        //set camReturnPos
        camReturnPos = camTransform.localPosition;

        // enableFollow
        enableFollow = true;
    }

    public void Zoom()
    {
        // Restarts the zoom blend from cameraOffset.
        t = 0;
        zoomed = true;
    }

    public void ZoomSpawn()
    {
        // Restarts the blend without turning zoom on, so it only has an effect after Zoom has run.
        t = 0;
    }

    public void DisableFollow()
    {
        enableFollow = false;

    }

    void SetAngleLimits()
    {
        // Skipped while this component is disabled.
        if (enabled)
        {
            //find the camera 
            if (KickStarter.sysazaFPS.fpCam != null)
            {
                KickStarter.sysazaFPS.fpCam.minY = angleMin;
                KickStarter.sysazaFPS.fpCam.maxY = angleMax;
            }
        }
    }
    void SetFlowerAngleLimits()
    {
        //find the camera 
        if (KickStarter.sysazaFPS.fpCam != null)
        {
            KickStarter.sysazaFPS.fpCam.minY = flowerAngleMin;
            KickStarter.sysazaFPS.fpCam.maxY = flowerAngleMax;
        }
    }

    void FixedUpdate()
    {
        if (astrolabe && astrolabe.currentPhase != Phases.p09_Nebula)
        {
            if (enableFollow)
            {
                Vector3 zOff = cameraOffset;

                if (zoomed)
                {
                    // lerp
                    zOff = Vector3.Lerp(cameraOffset, zoomedOffset, t);
                    // Vector3.Lerp clamps t to 1, so the offset stays at zoomedOffset once the
                    // blend ends; with zoomTime 5 that is after 5 seconds of steps.
                    t += Time.deltaTime / zoomTime;
                }

                if (astrolabe.currentPhase == Phases.p06_DontBeAfraid)
                {
                    // Limits are reapplied on every step of this phase.
                    SetAngleLimits();


                    //camera fov
                    camTransform.GetComponent<Camera>().fieldOfView = Mathf.Lerp(camTransform.GetComponent<Camera>().fieldOfView, fieldOfView, Time.deltaTime * catchUpSpeed);

                    //cam pos
                    camTransform.localPosition = Vector3.Lerp(camTransform.localPosition, camReturnPos + zOff, Time.deltaTime * catchUpSpeed);
                }
                else
                {
                    // Each step covers deltaTime times catchUpSpeed of the remaining gap; in
                    // FixedUpdate deltaTime is the fixed step, so at 0.02 s and speed 1 that is 2
                    // percent, a gradual approach.
                    camTransform.GetComponent<Camera>().fieldOfView = Mathf.Lerp(camTransform.GetComponent<Camera>().fieldOfView, fieldOfView, Time.deltaTime * catchUpSpeed);

                    //cam pos
                    camTransform.localPosition = Vector3.Lerp(camTransform.localPosition, camReturnPos + zOff, Time.deltaTime * catchUpSpeed);

                }

            }
            else
            {
                //cam pos


                fpCamReturnDist = (camReturnPos - camTransform.localPosition).magnitude;

                // Within 0.05 units the camera snaps home, cutting off the slow tail of the lerp.
                if (fpCamReturnDist > 0.05f)
                {
                    camTransform.localPosition = Vector3.Lerp(camTransform.localPosition, camReturnPos, Time.deltaTime * catchUpSpeed);
                }
                else
                {
                    camTransform.localPosition = camReturnPos;
                }
            }
        }
    }
}
