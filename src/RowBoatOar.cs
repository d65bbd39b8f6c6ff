using UnityEngine;
using IxdaRen.DynamicWaterSystem;
using InControl;

public class RowBoatOar : MonoBehaviour // So we can rotate the boat around in the water...dunno why its named this
{
	public Transform centerOfMass;
	
	void Awake()
	{
		GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
	}

	void Update ()
	{
	}

}
