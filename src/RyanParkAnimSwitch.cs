/*
 * Swaps the Animator's controller for an entry of ryanAnimControllers, hiding the skinned mesh
 * from the frame before the swap until the frame after it.
 */
using UnityEngine;
using System.Collections;

public class RyanParkAnimSwitch : MonoBehaviour
{
	public RuntimeAnimatorController[] ryanAnimControllers;
	
	private SkinnedMeshRenderer ryanMesh;
	private Animator ryanAnimator;	
	
	public RyanParkAnimSwitch()
	{}
	
	void Awake()
	{
		ryanAnimator = GetComponent<Animator>();
		ryanMesh = GetComponentInChildren<SkinnedMeshRenderer>();
	}
	
	public void SwitchAnimController(int controllerID)
	{
		if(ryanAnimator != null)
		{
			// A new request stops a pending one by name, and the new run re-enables the mesh.
			StopCoroutine("DoSwitch");
			StartCoroutine("DoSwitch",controllerID);
		}
	}
	
	IEnumerator DoSwitch(int id)
	{
		if(ryanAnimator != null)
		{
			ryanMesh.enabled = false;
			yield return 0;
			// id must be a valid index into the array.
			ryanAnimator.runtimeAnimatorController = ryanAnimControllers[id];
			yield return 0;
			ryanMesh.enabled = true;
		}
	}
}
