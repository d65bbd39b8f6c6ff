/*
 * Moves the player rig and its first-person camera during the dehydration sequence in two ways.
 * FollowTrack puts the rig on a Bezier path: it finds the nearest sampled point and slides there
 * in AlignCamera. LateUpdate then scrubs along the path from horizontal cursor input with damped
 * velocity. DockCamera instead glides the camera onto a tagged neck bone. Once OnNeckDocked sets
 * isMountedOnNeck, LateUpdate keeps camera and character body together, with separate handling for
 * sitting down, sitting and walking. UnDockCamera releases the mount. OnEnable and OnDisable swap
 * the player's walk speed scale for this sequence.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using AC;

public class GuideDehydration : MonoBehaviour
{

    private BezierPath _currentPath;
    private Transform _lookAt;

    public float secondsToTravelTrack = 1; // seconds to travel an entire track from end to end * speed

    public float walkSpeedScale = 1.5f;

    public bool loop = false;

    public float currentTime;

    public bool isEnabled = false;
    public EaseType easeType;
    public bool isMountedOnNeck = false;

    public GameObject neck;
    public Vector3 neckLocalOffset = Vector3.zero; // with look at it should not change that much

    public GameObject hips;

    public GameObject rootRyan;
	public RyanDehydrationControl ryan;

    public AC.Marker sitMarker;

    private float velocity;

    private Quaternion look;

    private TweenVar var;

    private Quaternion fromRotation;

    private float defaultWalkSpeedScale;

    private bool wasSitting = false;

    // Use this for initialization
    public void Start()
    {

        // Only the first object with each tag is used; a missing tag leaves the field null and
        // logs a warning.
        if (GameObject.FindGameObjectsWithTag("DehydrationNeck").Length > 0) { neck = GameObject.FindGameObjectsWithTag("DehydrationNeck")[0]; }
        else { Debug.LogWarning("GameObject NEEDS to be tagged with DehydrationNeck for camera to mount"); neck = null; }

        if (GameObject.FindGameObjectsWithTag("DehydrationHips").Length > 0)
        {
			
            hips = GameObject.FindGameObjectsWithTag("DehydrationHips")[0];
            // The character root is taken four parent levels above the hips.
            rootRyan = hips.transform.parent.parent.parent.parent.gameObject;
        }
        else { Debug.LogWarning("GameObject NEEDS to be tagged with DehydrationHips for camera to mount"); hips = null; }

        if (FindObjectOfType<RyanDehydrationControl>() != null)
        {
            ryan = FindObjectOfType<RyanDehydrationControl>();
            sitMarker = ryan.sitMarker;
        }
        else { Debug.LogWarning("RyanDehydrationControl not found, it is NEEDED"); ryan = null; }
    }

    public void FollowTrack(BezierPath path)
    {
        FollowTrack(path, null);
    }

    public void FollowTrack(BezierPath path, Transform lookAt)
    {
        _currentPath = path;
        _lookAt = lookAt;

        Vector3 cameraPosition = transform.position;
        // A far-away start value, so a sampled point replaces it.
        Vector3 closestPoint = Vector3.up * 1000;
        currentTime = 0;
        // Samples the path in steps of 0.05 and keeps the parameter of the closest point as the
        // starting track time.
        for (float i = 0; i <= 1; i += 0.05f)
        {
            Vector3 position = _currentPath.LerpPosition(i, BezierPath.Direction.Forward);
            if (Vector3.Distance(position, cameraPosition) < Vector3.Distance(closestPoint, cameraPosition))
            {
                closestPoint = position;
                currentTime = i;
            }
        }

        StartCoroutine(AlignCamera());
    }

    IEnumerator AlignCamera()
    {
        Vector3 targetPosition = _currentPath.LerpPosition(currentTime, BezierPath.Direction.Forward);
        Vector3 fromPosition = transform.position;

        // Lerps straight to the path point over about one second of frames; only after that does
        // isEnabled let LateUpdate take over.
        for (var i = 0f; i < 1; i += Time.deltaTime)
        {
            Vector3 tempPosition = Vector3.Lerp(fromPosition, targetPosition, i);
            transform.position = tempPosition;
            yield return null;
        }
        yield return null;
        isEnabled = true;

        yield break;
    }

    public void StopFollow()
    {
        isEnabled = false;
    }

    public void DockCamera()
    {

        // Retries the tag and component lookups if they found nothing before.
        if (neck == null)
        {
            Start();
        }


        if (neck != null)
        {

            if (!isMountedOnNeck)
            {
                Debug.Log("Dock Camera");

                KickStarter.sysazaFPS.fpCam.GetComponent<HeadBob>().enabled = false;

                // Kinematic so physics does not move the rig while the script places it.
                GetComponent<Rigidbody>().isKinematic = true;
                Vector3 upOffset = Camera.main.transform.position;
                transform.position = upOffset;

                KickStarter.sysazaFPS.transform.position = transform.position;

                KickStarter.sysazaFPS.fpCam.transform.position = upOffset;


                // Starting rotation for the blend in OnNeckUpdate.
                fromRotation = KickStarter.sysazaFPS.fpCam.transform.rotation;

                KickStarter.playerInput.SetFreeAimLock(true);


                //Animate

                float distToTarget = Vector3.Distance(upOffset, neck.transform.position + neck.transform.TransformDirection(neckLocalOffset));

                Debug.Log("Distance: " + distToTarget);

                KickStarter.sysazaFPS.fpCam.GetComponent<Camera>().nearClipPlane = 0.05f;

                // Beyond 0.05 units the camera glides over one second with its rotation blended on
                // each update; closer than that it snaps the rotation and docks at once.
                if (distToTarget > 0.05f)
                {
                    HOTween.To(KickStarter.sysazaFPS.fpCam.transform, 1.0f, new TweenParms()
                        .Prop("position", neck.transform.position + neck.transform.TransformDirection(neckLocalOffset))
                        .Ease(EaseType.EaseInOutSine)
                        .OnUpdate(OnNeckUpdate)
                        .OnComplete(OnNeckDocked));
                }
                else
                {
                    KickStarter.sysazaFPS.SetCameraRotationX(neck.transform.rotation);
                    KickStarter.sysazaFPS.SetCameraRotationY(neck.transform.rotation);
                    OnNeckDocked();
                }

            }
        }
    }

    public void UnDockCamera()
    {
        ryan.RestoreHead();
        KickStarter.sysazaFPS.fpCam.GetComponent<Camera>().nearClipPlane = 0.01f;

        Vector3 upOffset = KickStarter.sysazaFPS.fpCam.transform.position;
        transform.position = upOffset;
        KickStarter.sysazaFPS.transform.position = transform.position;
        KickStarter.sysazaFPS.fpCam.transform.position = upOffset;

        // does not hanlde internal rotations
        isMountedOnNeck = false;
    }

    public void OnNeckUpdate(TweenEvent data)
    {
        // Blends from the rotation captured in DockCamera toward the neck's current rotation by
        // the tween's position.
        Quaternion look = Quaternion.Lerp(fromRotation, neck.transform.rotation, data.tween.position);
        KickStarter.sysazaFPS.SetCameraRotationX(look);
        KickStarter.sysazaFPS.SetCameraRotationY(look);
    }

    public void OnNeckDocked()
    {
		ryan.ShrinkHead();

        KickStarter.playerInput.SetFreeAimLock(false);

        Debug.Log("Camera Docked");

        isMountedOnNeck = true;
    }

    public void OnEnable()
    {
        // The saved value is restored by OnDisable, so the scale applies only while this component
        // is enabled.
        defaultWalkSpeedScale = GetComponent<Player>().walkSpeedScale;
        GetComponent<Player>().walkSpeedScale = walkSpeedScale;
    }

    public void OnDisable()
    {
        GetComponent<Player>().walkSpeedScale = defaultWalkSpeedScale;
    }

    void LateUpdate()
    {
        if (isEnabled)
        {
            // A new TweenVar from 0 to 1 with easeType maps the track time through that ease
            // before the path is sampled for position and rotation.
            var = new TweenVar(0, 1, 1, easeType);

            float x = KickStarter.playerInput.InputGetAxis("CursorHorizontal");
            // Input within 0.1 of zero is ignored as a dead zone; pushing right lowers the track
            // time.
            if (Mathf.Abs(x) > 0.1f)
            {
                velocity += -x * Time.deltaTime / secondsToTravelTrack;
            }

            // Damping: each frame velocity loses deltaTime times 4 of itself, about 6.7 percent at
            // 60 frames per second, so scrubbing coasts to a stop after input ends.
            velocity += -velocity * Time.deltaTime * 4;

            currentTime += velocity;
            // Looping wraps the time, so 1.02 becomes 0.02 and -0.03 becomes 0.97; otherwise the
            // time is held between 0 and 1.
            if (loop)
            {
                if (currentTime > 1)
                    currentTime = currentTime - 1;
                else if (currentTime < 0)
                    currentTime = 1 + currentTime;
            }
            else
            {
                currentTime = Mathf.Clamp01(currentTime);
            }

            // with out look at executor:

            Vector3 position = _currentPath.LerpPosition(var.Update(currentTime), BezierPath.Direction.Forward);
            transform.position = position;

            // With a look target the camera faces it from the camera's own position; otherwise it
            // takes the path's rotation at the same eased time.
            if (_lookAt != null)
            {
                look = Quaternion.LookRotation(_lookAt.position - KickStarter.sysazaFPS.fpCam.transform.position);
            }
            else
            {
                look = _currentPath.LerpRotation(var.Update(currentTime), BezierPath.Direction.Forward);
            }
            KickStarter.sysazaFPS.SetCameraRotationX(look);
            KickStarter.sysazaFPS.SetCameraRotationY(look);
        }
        else if (isMountedOnNeck && ryan != null && !ryan.noCamera)
        {
			// While the character is sitting down, rig and camera are pinned to hips and neck;
			// arriving here from a settled sit releases the clamps set below.
			if( ryan.isActivelySittingDown )
			{
				transform.position = hips.transform.position;
				KickStarter.sysazaFPS.transform.position = transform.position;
                KickStarter.sysazaFPS.fpCam.transform.position = neck.transform.position + neck.transform.TransformDirection(neckLocalOffset);
 

                if(wasSitting)
                {
                    KickStarter.sysazaFPS.UnClamp();
                }

                wasSitting = false;

            }
			else if( ryan.isSitting )
			{
	
			    transform.position = hips.transform.position;
                KickStarter.sysazaFPS.transform.position = transform.position;
                KickStarter.sysazaFPS.fpCam.transform.position = neck.transform.position + neck.transform.TransformDirection(neckLocalOffset);

                // Runs once per sit: when the idle sit pose is reached, the camera takes the neck
                // rotation and the look angles are clamped. wasSitting then blocks repeats until
                // the character sits down again or stands.
                if (!wasSitting && ryan.isSittingIdle)
                {
                    wasSitting = true;

                    Quaternion fromRot = KickStarter.sysazaFPS.fpCam.transform.rotation; // current
                    Quaternion toRot = neck.transform.rotation; // new

                    KickStarter.sysazaFPS.SetCameraRotationX(toRot);
                    KickStarter.sysazaFPS.SetCameraRotationY(toRot);

                    KickStarter.sysazaFPS.ClampX(-70, 70);
                    KickStarter.sysazaFPS.ClampY(-70, 60);
                    KickStarter.sysazaFPS.ClampZToYRotation(-70.0f, 70.0f, 8.0f, -8.0f);

                    KickStarter.playerInput.SetFreeAimLock(false);
                }
			}
			else if( !ryan.isSitting )
			{
                wasSitting = false;

                // Moves the character root under the rig horizontally while keeping the root's own
                // height.
                Vector3 modifiedPos = rootRyan.transform.position;
				modifiedPos.z = transform.position.z;
                modifiedPos.x = transform.position.x;
                rootRyan.transform.position = modifiedPos;

				KickStarter.sysazaFPS.transform.position = transform.position;
                // The camera covers deltaTime times 10 of the gap to the neck point each frame.
                KickStarter.sysazaFPS.fpCam.transform.position = Vector3.Lerp(KickStarter.sysazaFPS.fpCam.transform.position, neck.transform.position + neck.transform.TransformDirection(neckLocalOffset), Time.deltaTime*10);

                Vector3 fwd = KickStarter.sysazaFPS.transform.forward;
                fwd.y = 0;

                // When nearly still and not accelerating, the body turns toward the rig's
                // flattened forward; above 0.2 walk speed it turns toward the move direction;
                // otherwise its rotation is left alone. Both targets compose the facing with a
                // fixed rotation that takes forward onto -X.
                if(ryan.walkSpeed < 0.2f && ryan.acceleration <= 0)
                {
                    rootRyan.transform.rotation = Quaternion.Lerp(rootRyan.transform.rotation, Quaternion.LookRotation(fwd, Vector3.up) * Quaternion.LookRotation(-Vector3.right), Time.deltaTime * 6);


                }else if(ryan.walkSpeed > 0.2f)
                {
                    fwd = KickStarter.player.GetMoveDirection();
                    fwd.y = 0;
                    rootRyan.transform.rotation = Quaternion.Lerp(rootRyan.transform.rotation, Quaternion.LookRotation(fwd, Vector3.up) * Quaternion.LookRotation(-Vector3.right), Time.deltaTime * 6);
                }
            }
        }

       

    }

}
