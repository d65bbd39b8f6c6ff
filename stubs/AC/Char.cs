// Stand-in for Adventure Creator's Char, Player, FirstPersonCamera, Moveable, MoveMethod, TransformType and CharState.
global using FirstPersonCamera = AC.FirstPersonCamera;
using UnityEngine;

namespace AC
{
	public enum CharState { Idle, Custom, Move, Decelerate }
	public enum MoveMethod { Linear, Smooth, Curved, EaseIn, EaseOut, CustomCurve }
	public enum TransformType { Translate, Rotate, Scale, Position = Translate }

	// Walks straight to a point at walkSpeedScale (runSpeedScale) units a second and turns toward its look direction.
	public class Char : MonoBehaviour
	{
		public CharState charState = CharState.Idle;
		public float walkSpeedScale = 2f;
		public float runSpeedScale = 6f;
		public float turnSpeed = 7f;

		Vector3 lookDirection;
		bool isTurning;
		Vector3 destination;
		bool isRunningMove;
		float moveSpeed;
		Vector3 moveDirection;

		public void SetLookDirection (Vector3 direction, bool isInstant)
		{
			direction.y = 0f;
			if (direction.sqrMagnitude < 0.000001f) return;
			lookDirection = direction.normalized;
			isTurning = !isInstant;
			if (isInstant) transform.rotation = Quaternion.LookRotation (lookDirection);
		}

		public void MoveToPoint (Vector3 point, bool run)
		{
			destination = point;
			isRunningMove = run;
			charState = CharState.Move;
		}

		public void Halt ()
		{
			charState = CharState.Idle;
			moveSpeed = 0f;
			moveDirection = Vector3.zero;
		}

		public float GetMoveSpeed ()
		{
			return moveSpeed;
		}

		public Vector3 GetMoveDirection ()
		{
			return moveDirection;
		}

		protected virtual bool MovesIn3D ()
		{
			return false;
		}

		protected void Update ()
		{
			if (charState == CharState.Move)
			{
				Vector3 to = destination - transform.position;
				if (!MovesIn3D ()) to.y = 0f;
				float speed = isRunningMove ? runSpeedScale : walkSpeedScale;
				float step = speed * Time.deltaTime;
				if (to.magnitude <= step)
				{
					transform.position += to;
					Halt ();
				}
				else
				{
					moveDirection = to.normalized;
					moveSpeed = speed;
					transform.position += moveDirection * step;
					SetLookDirection (moveDirection, false);
				}
			}
			if (isTurning)
			{
				Quaternion target = Quaternion.LookRotation (lookDirection);
				transform.rotation = Quaternion.Slerp (transform.rotation, target, Mathf.Clamp01 (turnSpeed * Time.deltaTime));
				if (Quaternion.Angle (transform.rotation, target) < 0.5f)
				{
					transform.rotation = target;
					isTurning = false;
				}
			}
		}
	}

	public class Player : Char
	{
		public bool ignoreGravity;
		public bool lookAtTargetOnMove;
		public bool isOnBack;

		// Without gravity the player walks straight to a point at any height.
		protected override bool MovesIn3D ()
		{
			return ignoreGravity;
		}

		public void OnBack ()
		{
			isOnBack = true;
			if (KickStarter.sysazaFPS != null) KickStarter.sysazaFPS.OnBackOn ();
		}

		public void RolledOff ()
		{
			isOnBack = false;
			if (KickStarter.sysazaFPS != null) KickStarter.sysazaFPS.OnBackOff ();
		}
	}

	// Pitch (rotationY, clamped to minY..maxY) and roll applied to the camera's local rotation by _LateUpdate.
	public class FirstPersonCamera : MonoBehaviour
	{
		public float minY = -60f;
		public float maxY = 60f;
		public float height;
		public bool headBob;
		public float headBobSpeed = 4f;
		public float headBobHeight = 0.1f;
		public float rotationY;
		public Transform lookUpLimit, lookDownLimit, lookLeftLimit, lookRightLimit;

		float rotationZ;
		float bobTimer;

		void Awake ()
		{
			height = transform.localPosition.y;
		}

		public void SetRotationY (float y)
		{
			rotationY = Mathf.DeltaAngle (0f, y);
		}

		public void SetRotationZ (float z)
		{
			rotationZ = z;
		}

		public void _LateUpdate ()
		{
			rotationY = Mathf.Clamp (rotationY, minY, maxY);
			transform.localEulerAngles = new Vector3 (rotationY, 0f, rotationZ);
			if (!headBob) return;
			Player p = KickStarter.player;
			float bob = 0f;
			if (p != null && p.charState == CharState.Move)
			{
				bobTimer += Time.deltaTime * headBobSpeed;
				bob = Mathf.Sin (bobTimer) * headBobHeight;
			}
			else bobTimer = 0f;
			Vector3 pos = transform.localPosition;
			pos.y = height + bob;
			transform.localPosition = pos;
		}
	}

	// Moves its local position, rotation (Euler) or scale to a vector over time.
	public class Moveable : MonoBehaviour
	{
		Vector3 start, target;
		float startTime, duration;
		MoveMethod method;
		AnimationCurve curve;
		TransformType type;
		bool isMoving;

		public void Move (Vector3 newVector, MoveMethod moveMethod, float transitionTime, TransformType transformType, AnimationCurve timeCurve = null)
		{
			type = transformType;
			start = (type == TransformType.Rotate) ? transform.localEulerAngles : (type == TransformType.Scale) ? transform.localScale : transform.localPosition;
			target = newVector;
			method = moveMethod;
			curve = timeCurve;
			startTime = Time.time;
			duration = transitionTime;
			isMoving = true;
			if (transitionTime <= 0f) Apply (1f);
		}

		public void StopMoving ()
		{
			isMoving = false;
		}

		void Update ()
		{
			if (isMoving) Apply (AdvGame.Interpolate (startTime, duration, method, curve));
		}

		void Apply (float t)
		{
			Vector3 v = (type == TransformType.Rotate) ? new Vector3 (Mathf.LerpAngle (start.x, target.x, t), Mathf.LerpAngle (start.y, target.y, t), Mathf.LerpAngle (start.z, target.z, t)) : Vector3.Lerp (start, target, t);
			if (type == TransformType.Rotate) transform.localEulerAngles = v;
			else if (type == TransformType.Scale) transform.localScale = v;
			else transform.localPosition = v;
			if (t >= 1f) isMoving = false;
		}
	}
}
