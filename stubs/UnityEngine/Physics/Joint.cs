// Stand-in for UnityEngine.Joint and HingeJoint: the connection settings only (no constraint solving).
namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, axis = Vector3.right, connectedAnchor;
		public bool autoConfigureConnectedAnchor = true, enableCollision;
		public float breakForce = Mathf.Infinity, breakTorque = Mathf.Infinity;
	}

	public class HingeJoint : Joint
	{
		public bool useSpring, useMotor, useLimits;
	}
}
