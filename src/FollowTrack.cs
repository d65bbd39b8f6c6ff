/*
 * Moves this object along a BezierPath under horizontal cursor input and aims the first-person
 * camera either at a given transform or along the path. Follow picks the nearest path sample,
 * taken at 0.05 steps, as the start time. AlignCamera then eases the object, and the camera when a
 * look target exists, onto that point over about one second before setting isEnabled. Only after
 * that does Update turn input into a damped velocity, advance currentTime, and place and aim the
 * object each frame.
 */
using UnityEngine;
using System.Collections;
using AC;



public class FollowTrack : MonoBehaviour 
{
    private BezierPath _currentPath;
    private Transform _lookAt;
    public bool loop;
    public float currentTime;
    public bool isEnabled;
    public float secondsToTravelTrack=1;
    public Holoville.HOTween.EaseType easeType;
    private Holoville.HOTween.TweenVar alignVar = new Holoville.HOTween.TweenVar(0, 1, 1, Holoville.HOTween.EaseType.EaseInOutSine);
    private float velocity = 0;
    private Quaternion look;
    private Holoville.HOTween.TweenVar var;
    public float bobHeight;
    public float frequency;


    public void Follow(BezierPath path)
    {
        Follow(path, null);
    }

    public void Follow(BezierPath path, Transform lookAt)
    {
        _currentPath = path;
        _lookAt = lookAt;

        Vector3 pos = transform.position;
        // Far-off starting candidate, so the first sample is almost always closer.
        Vector3 point = Vector3.up * 1000;

        currentTime = 0;

        for (float i = 0; i <= 1; i += 0.05f)
        {
            Vector3 np = _currentPath.LerpPosition(i, BezierPath.Direction.Forward);

            if (Vector3.Distance(np, pos) < Vector3.Distance(point, pos))
            {
                point = np;
                currentTime = i;
            }
        }

        StartCoroutine(AlignCamera());
    }

    IEnumerator AlignCamera()
    {
        Vector3 targetPosition = _currentPath.LerpPosition(currentTime, BezierPath.Direction.Forward);
        Vector3 fromPosition = transform.position;

        Quaternion look = Quaternion.identity;
        Quaternion fromRotation = KickStarter.sysazaFPS.fpCam.transform.rotation;

        if (_lookAt != null)
        {
            look = Quaternion.LookRotation(_lookAt.position - KickStarter.sysazaFPS.fpCam.transform.position);
        }

        // Steps i by frame time, so the ease lasts about one second, shaped by alignVar's
        // EaseInOutSine.
        for (float i = 0; i < 1; i += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(fromPosition, targetPosition, alignVar.Update(i));
            if (_lookAt != null)
            {
                Quaternion rot = Quaternion.Slerp(fromRotation, look, alignVar.Update(i));
                KickStarter.sysazaFPS.SetCameraRotationX(rot);
                KickStarter.sysazaFPS.SetCameraRotationY(rot);
            }
            yield return null;
        }        
        yield return null;
        // Update stays idle until the alignment has finished.
        isEnabled = true;
    }

    public void StopFollow()
    {
        isEnabled = false;
    }

	// Update is called once per frame
	public void Update () 
    {

        if (isEnabled == true)
        {
            // Rebuilt every frame from easeType and used to map the 0-1 track time through that
            // ease before the path is sampled.
            var = new Holoville.HOTween.TweenVar(0, 1, 1, easeType);

            float input = AC.KickStarter.playerInput.InputGetAxis("CursorHorizontal");

            if (Mathf.Abs(input) > 0.1f)
            {
                // Input beyond the 0.1 dead zone accumulates up to 1 / secondsToTravelTrack per
                // second; positive input moves currentTime toward 0.
                velocity += (-input * Time.deltaTime) / secondsToTravelTrack;
            }

            // Damping removes 4 * deltaTime of the velocity each frame (8% at 50 fps), so motion
            // coasts to a stop once input ends.
            velocity += (-velocity * Time.deltaTime) * 4;

            currentTime += velocity;

            // Looping wraps by one unit, so 1.03 becomes 0.03 and -0.02 becomes 0.98; otherwise
            // the time is clamped to 0-1.
            if (loop == true)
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

            Vector3 p = _currentPath.LerpPosition(var.Update(currentTime), BezierPath.Direction.Forward);
            // The bob of amplitude bobHeight, at frequency radians per second, is added after
            // sampling, so it never changes the track time.
            p.y += Mathf.Sin(Time.time * frequency) * bobHeight;

            transform.position = p;        
        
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
	}
}
