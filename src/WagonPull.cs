/*
 * Moves a handle body toward a target point and, while it is picked up, turns the puller's motion
 * into Wagon commands. On each physics step it picks the target from the hand or the player, and
 * pulls the handle toward it. It then passes the puller's displacement since the last step to
 * Wagon.Gas, or calls Brake when the player is within 2 units. When not picked up, the handle
 * falls under gravity.
 */
using UnityEngine;
using AC;

public class WagonPull : MonoBehaviour 
{
	public bool pickedUp;
	public Transform myHand;
	private Vector3 myHandPosition;
	public Wagon myWagon;
	public bool attachToPlayer;
	private PlayerInput playerInput;
	private Player player;
	public Vector3 handHeight = Vector3.up;
	
	public float grabForce = 100f;
	public float grabDrag = 10f;
	public float wagonForce = 10f;
	public float wagonDrag = 2f;

	public Vector3 force;
	public Vector3 playerVelocity;
	private Vector3 lastHandPosition;

	void Start()
	{
		playerInput = GameObject.FindGameObjectWithTag("GameEngine").GetComponent<PlayerInput>();
		GetComponent<Rigidbody>().useGravity = true;
	}

	public void ToggleOn()
	{
		pickedUp = !pickedUp;
	}

	/// <summary>
	/// This reads player, which FixedUpdate only sets once attachToPlayer is true, so at least one
	/// such step must run first.
	/// </summary>
	public void TurnOn()
	{
		pickedUp = true;
		lastHandPosition = player.GetComponent<Rigidbody>().position;
	}

	public void TurnOff()
	{
		pickedUp = false;
		// Clears the wagon's flags so it neither pulls nor brakes after release.
		myWagon.ResetWagon();		
	}

	public void TurnRendererOn()
	{
		// set gravity
		GetComponent<Rigidbody>().useGravity = false;
		// The body is kinematic during the move so the jump is not resolved as a physics push. The
		// handle lands one unit above the hinge's connected body.
		GetComponent<Rigidbody>().isKinematic = true;

		GetComponent<Rigidbody>().position = GetComponent<Rigidbody>().GetComponent<HingeJoint>().connectedBody.position + Vector3.up;

		// reset kinematic
		GetComponent<Rigidbody>().isKinematic = false;	
		GetComponent<Rigidbody>().useGravity = true;;
	}

	void FixedUpdate()
	{
		if (myHand != null)
		{
			myHandPosition = myHand.transform.position;
		}
		if (attachToPlayer)
		{
			if (player == null)
			{
				player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
				lastHandPosition = player.transform.position;
			}
			// When both are set, the player point overrides myHand.
			myHandPosition = player.transform.position + handHeight;
		}
		
		if (pickedUp)
		{

			// Control body
			GetComponent<Rigidbody>().useGravity = false;

			Vector3 GrabForceVector = myHandPosition - GetComponent<Rigidbody>().position;

			// check if it reaches the marker
			Vector3 pushBack = GrabForceVector.magnitude < 1f ? - GrabForceVector.normalized * 0.9f : Vector3.zero;
			pushBack *= grabForce;
			
			// Add force to grab force, so that the rigid body constantly moves with the hand
			force = GrabForceVector.normalized * grabForce;
			// The force is always of size grabForce whatever the distance, and grabDrag damps the
			// handle's motion.
			GetComponent<Rigidbody>().AddForce(force);			
			GetComponent<Rigidbody>().drag = grabDrag;

			// adjust wagon force
			Vector3 dir = Vector3.zero;
			if (attachToPlayer)
				{
					// This is a displacement per physics step, not per second, and is used both as
					// the goal velocity and as maxVelocity.
					playerVelocity = (player.GetComponent<Rigidbody>().position - lastHandPosition);
					if((player.GetComponent<Rigidbody>().position -  myWagon.GetComponent<Rigidbody>().position).magnitude > 2f)
						{
							// The sideways offset shrinks as distanceToMarker grows: at 0.5 it is
							// 1.5/3 = 0.5 units to the player's right, and at 2 or more it is
							// zero.
							Vector3 off = player.transform.right * (2f - Mathf.Clamp(KickStarter.sysazaFPS.distanceToMarker,0f,2f)) / 3f;

							dir = player.GetComponent<Rigidbody>().position + off - myWagon.frontAxle.transform.position;
							dir.y = 0f; // ignore Y
							
							
							myWagon.maxVelocity = playerVelocity.magnitude;
							myWagon.Gas(playerVelocity, dir);
						}
					else
						{
							myWagon.Brake();
						}
					lastHandPosition = player.GetComponent<Rigidbody>().position;
				}
			else
				{
					dir = myHand.GetComponent<Rigidbody>().position - myWagon.transform.position;
					dir.y = 0f; // ignore Y

					playerVelocity = (myHand.GetComponent<Rigidbody>().position - lastHandPosition);
					
					myWagon.maxVelocity = playerVelocity.magnitude;
					myWagon.Gas(playerVelocity, dir);
					
					lastHandPosition = myHand.GetComponent<Rigidbody>().position;


				}
				
		}
		else 
		{

			// Let it fall
			GetComponent<Rigidbody>().useGravity = true;
			// Drag is reset so the released handle falls freely.
			GetComponent<Rigidbody>().drag = 0f;
		}
	} 



	
}
