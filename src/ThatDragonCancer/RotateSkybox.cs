/*
 * Writes a rotation matrix built from the Euler angles in rotation to the _Rotation property of
 * the Skybox component's material. It does this at start and whenever the angles change, in the
 * editor too.
 */
using UnityEngine;

namespace ThatDragonCancer
{
	[ExecuteInEditMode()]
	[RequireComponent (typeof (Skybox))]
	public class RotateSkybox : MonoBehaviour
	{
		public Vector3 rotation;
		private Vector3 lastRotation;

		public RotateSkybox ()
		{
		}

		void Start ()
		{
			Rotate ();
		}

		void Update ()
		{
			if(rotation != lastRotation)
				Rotate ();
		}

		void Rotate ()
		{
			Matrix4x4 rotationMatrix = Matrix4x4.TRS (Vector3.zero, Quaternion.Euler (rotation), Vector3.one);
			GetComponent<Skybox> ().material.SetMatrix ("_Rotation", rotationMatrix);
			lastRotation = rotation;
		}
	}
}
