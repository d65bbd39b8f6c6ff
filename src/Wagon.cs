/*
 * Drives a four-wheeled cart body from commands that Gas, Brake and ResetWagon only store as flags
 * and targets; FixedUpdate reads them on every physics step. While gassing, it turns the front
 * axle toward the steer direction and pulls the body at the axle. While braking, it damps the
 * velocity. On every step it then spins and steers the wheel meshes to match their colliders, and
 * applies anti-roll forces to each axle pair.
 */
using UnityEngine;

public class Wagon : MonoBehaviour
{
	public WheelCollider frontWheelLeftCollider;
	public WheelCollider frontWheelRightCollider;
	public WheelCollider backWheelLeftCollider;
	public WheelCollider backWheelRightCollider;
	public Transform frontAxle;
	public float motorTorque = 10f;
	public float brakeFactor = 10f;
	public float antiRoll = 100f;
	
	public Transform frontWheelLeft;
	public Transform frontWheelRight;
	public Transform backWheelLeft;
	public Transform backWheelRight;
	public Vector3 centerOfGravityOffset;

	public float maxVelocity;

	public bool gas;
	public bool brake;
	public Vector3 steerDirection;
	public Vector3 goalVelocity;


	void Start()
	{		
		// The offset is added once to the centre of mass that Unity computed, so it is local to
		// the body.
		GetComponent<Rigidbody>().centerOfMass += centerOfGravityOffset;
	}

	/// <summary>
	/// Gas and Brake each clear the other's flag. vel is later applied directly as an acceleration,
	/// so its scale sets how hard the cart is pulled.
	/// </summary>
	public void Gas(Vector3 vel, Vector3 direction)
	{
		gas = true;
		brake = false;
		steerDirection = direction;
		goalVelocity = vel;
	}

	public void Brake()
	{
		brake = true;
		gas = false;
		goalVelocity = Vector3.zero;
	}

	/// <summary>
	/// With both flags cleared, FixedUpdate applies neither pull nor damping, but wheel visuals and
	/// anti-roll forces still run.
	/// </summary>
	public void ResetWagon()
	{
		gas = false;
		brake = false;
	}

	void FixedUpdate()
	{

		// Control body based on inputpull
		if(brake)
		{

			// The deceleration is proportional to speed: at 4 units/s the body gets 0.6 units/s²
			// against its motion, so it slows gradually.
			GetComponent<Rigidbody>().AddForce(-GetComponent<Rigidbody>().velocity * 0.15f, ForceMode.Acceleration);

			frontWheelLeftCollider.motorTorque = frontWheelRightCollider.motorTorque = 0;

			frontWheelLeftCollider.brakeTorque = frontWheelRightCollider.brakeTorque = 0;
		}
		else if(gas)
		{
			// Turning the axle first makes its forward axis the steer direction, so the projection
			// below keeps only the part of the goal velocity along that heading.
			frontAxle.transform.rotation = Quaternion.LookRotation(steerDirection);
			Debug.DrawLine(frontAxle.transform.position, frontAxle.transform.position + Vector3.ClampMagnitude(steerDirection, 1f), Color.cyan, 1f);
			Debug.Log("GoalVel: "+ goalVelocity + " frontwheel: " + frontWheelLeftCollider.steerAngle + " righwheel: "  + frontWheelRightCollider.steerAngle);

			// The force is applied at the axle rather than at the centre of mass, so it also gives
			// a turning moment toward the puller.
			GetComponent<Rigidbody>().AddForceAtPosition(Vector3.Project(goalVelocity, frontAxle.transform.forward), frontAxle.transform.position, ForceMode.Acceleration);

			// deactivate torque
			frontWheelLeftCollider.motorTorque = frontWheelRightCollider.motorTorque = 0f;

			// deactivate brake torque
			frontWheelLeftCollider.brakeTorque = frontWheelRightCollider.brakeTorque = 0;

		}
		
			// turn wheels
			float anglleft = 360f * (frontWheelLeftCollider.rpm / 60) * Time.deltaTime;
			// rpm/60 is revolutions per second, and times 360 it is degrees per second; times the
			// step it is this step's spin. For example, 30 rpm at a 0.02 s step turns 3.6 degrees.
			float anglright = 360f * (frontWheelRightCollider.rpm / 60) * Time.deltaTime;

			frontWheelLeft.Rotate(Vector3.up, anglleft, Space.Self);
			frontWheelRight.Rotate(Vector3.up, anglright, Space.Self);

			Vector3 eulerAngles;
			// The steer angle goes on the parent, so the wheel's own spin on the child is kept;
			// only the parent's Y angle is replaced.
			eulerAngles = frontWheelLeft.transform.parent.localEulerAngles;
			eulerAngles.y = frontWheelLeftCollider.steerAngle;
			frontWheelLeft.transform.parent.localEulerAngles = eulerAngles;

			eulerAngles = frontWheelRight.transform.parent.localEulerAngles;
			eulerAngles.y = frontWheelRightCollider.steerAngle;
			frontWheelRight.transform.parent.localEulerAngles = eulerAngles;

			anglleft = 360f * (backWheelLeftCollider.rpm / 60) * Time.deltaTime;
			anglright = 360f * (backWheelRightCollider.rpm / 60) * Time.deltaTime;
			
			backWheelLeft.Rotate(Vector3.up, anglleft, Space.Self);
			backWheelRight.Rotate(Vector3.up, anglright, Space.Self);


		// Add forces for wagon
		float travelL = 1.0f;
		float travelR = 1.0f;
		
		WheelHit hit;

		// Travel is the distance from the collider down to the contact, minus the radius, as a
		// fraction of suspensionDistance. A wheel off the ground keeps 1, fully extended.
		bool groundedL = frontWheelLeftCollider.GetGroundHit(out hit);
		if (groundedL)
		{
			travelL = (-frontWheelLeftCollider.transform.InverseTransformPoint(hit.point).y - frontWheelLeftCollider.radius) / frontWheelLeftCollider.suspensionDistance;
		}
		
		bool groundedR = frontWheelRightCollider.GetGroundHit(out hit);
		if (groundedR)
		{
			travelR = (-frontWheelRightCollider.transform.InverseTransformPoint(hit.point).y - frontWheelRightCollider.radius) / frontWheelRightCollider.suspensionDistance;
		}
		
		// With travelL 0.6, travelR 0.4 and antiRoll 100 the force is 20: the left wheel is pushed
		// 20 down and the right 20 up along their up axes, only where grounded.
		var antiRollForce = (travelL - travelR) * antiRoll;
		
		if (groundedL)
		{
			GetComponent<Rigidbody>().AddForceAtPosition(frontWheelLeftCollider.transform.up * -antiRollForce, frontWheelLeftCollider.transform.position);
		}
		
		if (groundedR)
		{
			GetComponent<Rigidbody>().AddForceAtPosition(frontWheelRightCollider.transform.up * antiRollForce, frontWheelRightCollider.transform.position);
		}
	
		// Cleared so an airborne back wheel doesn't reuse a front value.
		travelL = 1.0f;
		travelR = 1.0f;
	
		groundedL = backWheelLeftCollider.GetGroundHit(out hit);
		if (groundedL)
		{
			travelL = (-backWheelLeftCollider.transform.InverseTransformPoint(hit.point).y - backWheelLeftCollider.radius) / backWheelLeftCollider.suspensionDistance;
		}
		
		groundedR = backWheelRightCollider.GetGroundHit(out hit);
		if (groundedR)
		{
			travelR = (-backWheelRightCollider.transform.InverseTransformPoint(hit.point).y - backWheelRightCollider.radius) / backWheelRightCollider.suspensionDistance;
		}
		
		antiRollForce = (travelL - travelR) * antiRoll;
		
		if (groundedL)
		{
			GetComponent<Rigidbody>().AddForceAtPosition(backWheelLeftCollider.transform.up * -antiRollForce, backWheelLeftCollider.transform.position);
		}
		
		if (groundedR)
		{
			GetComponent<Rigidbody>().AddForceAtPosition(backWheelRightCollider.transform.up * antiRollForce, backWheelRightCollider.transform.position);
		}
	}
}
