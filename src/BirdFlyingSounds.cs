using UnityEngine;

// Bird ambience: the ManagedSounds among its children, lowered by islandReduceAmount (0..1).
public class BirdFlyingSounds : MonoBehaviour
{
	[Range(0f, 1f)]
	public float islandReduceAmount;
	ManagedSound[] birds;

	void Awake()
	{
		birds = GetComponentsInChildren<ManagedSound>(true);
	}

	void Update()
	{
		float v = 1f - Mathf.Clamp01(islandReduceAmount);
		foreach (ManagedSound b in birds)
		{
			if (b != null)
			{
				b.externalVolumeFactor = v;
			}
		}
	}
}
