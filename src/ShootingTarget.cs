/*
 * Raises and lowers a target item along its local y axis. Hit sends it toward targetHitY and
 * schedules Reset five seconds later, which sends it back to targetNotHitY.
 */
using UnityEngine;

public class ShootingTarget : MonoBehaviour
{
	public bool isEnabled;

	public Transform targetItem;

	public float targetNotHitY = 0.59f;
	public float targetHitY;

	private Vector3 targetVel;
	public Vector3 targetLocalPos;

	public float smoothTime = 0.15f;

	public bool isHit;

	// Use this for initialization
	void Start ()
	{
		Reset();
		// Snaps straight to the raised height, so the target starts upright without easing.
		targetItem.localPosition = targetLocalPos;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isEnabled)
		{
			targetLocalPos = targetItem.localPosition;

			if (isHit)
			{
				targetLocalPos.y = targetHitY;
			}
			else
			{
				targetLocalPos.y = targetNotHitY;
			}

			// Only y is replaced each frame, so SmoothDamp eases the height while x and z stay
			// where they are.
			targetItem.localPosition = Vector3.SmoothDamp(targetItem.localPosition, targetLocalPos, ref targetVel, smoothTime);
		}
	}

	public void Hit ()
	{
		isEnabled = true;
		// The isHit guard stops repeated hits from scheduling extra Reset calls during the five
		// seconds.
		if (!isHit)
		{
			targetLocalPos = targetItem.localPosition;
			targetLocalPos.y = targetHitY;
			isHit = true;
			Invoke("Reset", 5f);
		}
	}

	public void Reset ()
	{
		targetLocalPos = targetItem.localPosition;
		targetLocalPos.y = targetNotHitY;
		isHit = false;
	}
}
