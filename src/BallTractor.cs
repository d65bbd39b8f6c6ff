/*
 * When isActive is set and the ball is not parented, pulls tennisBall toward this object each
 * frame: an impulse when farther than 1 unit, direct movement between 0.03 and 1 unit, and a snap
 * into place that turns the tractor off once closer.
 */
using UnityEngine;

public class BallTractor : MonoBehaviour
{
	public bool isActive;
	public Transform tennisBall;
	public float rollForce = 10f;

	
	public void TurnOn()
	{
		isActive = true;
	}
	public void TurnOff()
	{
		isActive = false;
	}

	private void Update()
	{
		// A ball with any parent is left alone.
		if (isActive && tennisBall != null && tennisBall.transform.parent == null)
		{
			float distance = (transform.position - tennisBall.position).magnitude;
			if (distance > 1f)
			{
				Debug.Log("Attract ball to " + this.gameObject.name + " via force distance: " + distance);
				// The pull scales with Clamp01(distance - 1), so at distance 1.5 the force is half
				// of rollForce, and from 2 onward it is the full rollForce.
				tennisBall.GetComponent<Rigidbody>().AddForce((transform.position - tennisBall.position).normalized * rollForce * Mathf.Clamp01(distance - 1f) * Time.deltaTime, ForceMode.Impulse);
			}
			else if (distance < 0.03f)
			{
				Debug.Log("Attract Ball arrived");
				tennisBall.position = transform.position;
				tennisBall.GetComponent<Rigidbody>().velocity = Vector3.zero;
				tennisBall.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				TurnOff();
			}
			else
			{
				Debug.Log("Attract ball to " + this.gameObject.name + " via move distance: " + distance);
				tennisBall.GetComponent<Rigidbody>().velocity = Vector3.zero;
				tennisBall.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

				// Each frame covers a deltaTime fraction of the remaining gap.
				tennisBall.GetComponent<Rigidbody>().MovePosition(tennisBall.position + (transform.position - tennisBall.position) * Time.deltaTime);
				
			}
		
		}
	}

}
