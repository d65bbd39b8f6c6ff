using UnityEngine;
using AC;

// Walking bob of the first-person camera: localPosition.y = midpoint + sine wave × bobbingAmount while the
// player moves (AC charState not Idle, or the Horizontal/Vertical axes), easing back onto midpoint at rest.
public class HeadBob : MonoBehaviour
{
	public float midpoint = 0.625f;
	public float bobbingAmount = 0.05f;
	public float bobbingSpeed = 9f;
	public float settleSpeed = 6f;

	float timer;
	float offset;

	void Update ()
	{
		Player player = KickStarter.player;
		bool walking = (player != null && player.charState != CharState.Idle) || Mathf.Abs (Input.GetAxis ("Horizontal")) > 0.01f || Mathf.Abs (Input.GetAxis ("Vertical")) > 0.01f;
		if (walking)
		{
			timer = Mathf.Repeat (timer + bobbingSpeed * Time.deltaTime, Mathf.PI * 2f);
			offset = Mathf.Sin (timer) * bobbingAmount;
		}
		else
		{
			timer = 0f;
			offset = Mathf.Lerp (offset, 0f, Mathf.Clamp01 (settleSpeed * Time.deltaTime));
		}
		Vector3 p = transform.localPosition;
		p.y = midpoint + offset;
		transform.localPosition = p;
	}
}
