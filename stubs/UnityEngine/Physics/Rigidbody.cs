// Stand-in for UnityEngine.Rigidbody: velocities changed by forces, integrated each fixed step with gravity and drag; no collisions.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f, sleepThreshold = 0.005f;
		public bool useGravity = true, isKinematic, detectCollisions = true;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		Vector3 accel, deltaV, angAccel, deltaW;
		bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		static void Apply(Vector3 v, ForceMode mode, float m, ref Vector3 acc, ref Vector3 dv)
		{
			m = Mathf.Max(m, 1e-7f);
			switch (mode)
			{
				case ForceMode.Force: acc += v / m; break;
				case ForceMode.Acceleration: acc += v; break;
				case ForceMode.Impulse: dv += v / m; break;
				default: dv += v; break;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			sleeping = false;
			Apply(force, mode, mass, ref accel, ref deltaV);
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }

		public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeForce(new Vector3(x, y, z), mode); }

		// Torque turns into angular velocity as for a unit-radius body (inertia = mass).
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			sleeping = false;
			Apply(torque, mode, mass, ref angAccel, ref deltaW);
		}

		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

		public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 centre = worldCenterOfMass, from = explosionPosition - Vector3.up * upwardsModifier;
			float dist = Vector3.Distance(centre, explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = centre - from;
			AddForce((dir.sqrMagnitude > 0f ? dir.normalized : Vector3.up) * explosionForce * falloff, mode);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }

		/// <summary>
		/// Moves the transform at once, and MoveRotation below does the same; Unity's MovePosition
		/// instead moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }

		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void Sleep() { sleeping = true; velocity = angularVelocity = accel = deltaV = angAccel = deltaW = Vector3.zero; }

		public void WakeUp() { sleeping = false; }

		public bool IsSleeping() { return sleeping; }

		static Vector3 Mask(Vector3 v, RigidbodyConstraints c, RigidbodyConstraints x, RigidbodyConstraints y, RigidbodyConstraints z)
		{
			if ((c & x) != 0) v.x = 0f;
			if ((c & y) != 0) v.y = 0f;
			if ((c & z) != 0) v.z = 0f;
			return v;
		}

		internal override void OnEngineFixedStep()
		{
			float dt = Time.fixedDeltaTime;
			// Only Sleep() sets sleeping, so the body never falls asleep by itself, unlike Unity,
			// which puts a rigidbody to sleep once its energy stays below sleepThreshold.
			if (isKinematic || sleeping) { accel = deltaV = angAccel = deltaW = Vector3.zero; return; }
			velocity += deltaV + accel * dt;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity += deltaW + angAccel * dt;
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			accel = deltaV = angAccel = deltaW = Vector3.zero;
			velocity = Mask(velocity, constraints, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
			angularVelocity = Mask(angularVelocity, constraints, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}
	}
}
