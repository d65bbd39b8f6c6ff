using UnityEngine;

// One star animal's skeleton shape for the star map: the authored bone positions and where each bone's star starts.
[System.Serializable]
public class AnimalSkeletons
{
	public Vector3[] bonePositions;
	public Vector3[] startBonePositions;
}
