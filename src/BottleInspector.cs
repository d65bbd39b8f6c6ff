/*
 * LateUpdate eases a stored view rotation toward the aim and writes it to the first-person camera.
 * Looking at a bottle takes priority over following the target. BeginTurn seeds the stored
 * rotation from the camera, so each turn starts from the current view.
 */
using UnityEngine;
using AC;

// On the player: turns the first-person view toward a perch (target) while following it, or toward a bottle's letter while it is read.
public class BottleInspector : MonoBehaviour
{
	public Transform target;
	public float turnSpeed = 2f;
	public bool isFollowing;
	public bool isLooking;
	Bottle bottle;
	Quaternion view;

	public void FollowMovingTarget()
	{
		isFollowing = true;
		BeginTurn();
	}

	public void UnfollowMovingTarget()
	{
		isFollowing = false;
	}

	public void LookAtBottle(Bottle b)
	{
		bottle = b;
		isLooking = true;
		BeginTurn();
	}

	public void StopLookingAtBottle()
	{
		isLooking = false;
		bottle = null;
	}

	void BeginTurn()
	{
		// Without a camera, view keeps its old value.
		if (KickStarter.sysazaFPS != null && KickStarter.sysazaFPS.fpCam != null)
			view = KickStarter.sysazaFPS.fpCam.transform.rotation;
	}

	void LateUpdate()
	{
		Transform aim = null;
		// Aims at the letter when the bottle has one, else at the bottle itself.
		if (isLooking && bottle != null)
			aim = bottle.paper != null ? bottle.paper.transform : bottle.transform;
		else if (isFollowing)
			aim = target;
		if (aim == null || KickStarter.sysazaFPS == null || KickStarter.sysazaFPS.fpCam == null)
			return;
		Vector3 dir = aim.position - KickStarter.sysazaFPS.fpCam.transform.position;
		// Stops when the aim nearly coincides with the camera, where no look direction exists.
		if (dir.sqrMagnitude < 1e-6f)
			return;
		// Each frame covers deltaTime·turnSpeed of the remaining angle, e.g. about 0.033 at 60 fps
		// with turnSpeed 2.
		view = Quaternion.Slerp(view, Quaternion.LookRotation(dir), Mathf.Clamp01(Time.deltaTime * turnSpeed));
		// The same rotation goes to both setters.
		KickStarter.sysazaFPS.SetCameraRotationX(view);
		KickStarter.sysazaFPS.SetCameraRotationY(view);
	}
}
