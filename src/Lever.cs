/*
 * Animates a two-state lever handle and swaps an indicator light's material to match its state.
 * Start snaps the handle straight to the inspector's isOn state. After that, LeverOn, LeverOff and
 * LeverToggle only retarget fromAngle and toAngle, and Update eases currentAngle toward the new
 * target each frame.
 */
using UnityEngine;

public class Lever : MonoBehaviour {

	// editor declaration
	public bool isOn = false;
	private bool lastOn = false;
	public Transform handle;
	public float fromAngle=0;
	public float toAngle;
	public float currentAngle;
	public float lerp;
	private float vel;
	public Transform light;
	public float angleOn = -58.2f;
	public float angleOff = -148.2f;
	public Material onMat;
	public Material offMat;
	
	public float leverSwitchDuration = 0.7f;

	// Use this for initialization
	void Start () {
		if (isOn == true)
		{	
			LeverOn(true);
		}
		else
		{		
			LeverOff(true);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// SmoothDamp reaches toAngle in roughly leverSwitchDuration seconds, and InverseLerp
		// clamps progress to 0..1: switching on from -148.2 to -58.2 gives lerp 0.5 when
		// currentAngle is -103.2.
		currentAngle = Mathf.SmoothDamp(currentAngle, toAngle, ref vel, leverSwitchDuration);
		lerp = Mathf.InverseLerp(fromAngle,toAngle,currentAngle);
		
		if (handle != null)
			{
				//Changes lever orientation
				handle.localRotation = Quaternion.Lerp(Quaternion.Euler(fromAngle,0,0),Quaternion.Euler(toAngle,0,0),lerp);
			}
			else
			{
				Debug.LogWarning("Lever's handle not found");
			}

		lastOn = isOn;
	}
	
	

	public void LeverToggle()
	{
		if (isOn == true)
		{
			LeverOff();
		}
		else
		{
			LeverOn();
		}
	}

	public void LeverOn()
	{
		LeverOn(false);
	}	
	private void LeverOn(bool isInstant)
	{
		if (isInstant)
		{
			currentAngle = angleOn;
			if (handle != null)
			{
				handle.localEulerAngles = new Vector3(angleOn,0,0);
			}
			else
			{
				Debug.LogWarning("Lever's handle not found");
			}
		}
		
		
		// currentAngle is not reset here, so a switch mid-swing continues from where the handle
		// is: at -103.2 while turning off, InverseLerp(-58.2, -148.2, -103.2) is still 0.5 and the
		// handle does not jump.
		fromAngle = angleOff;
		toAngle = angleOn;	
		
		// Reploces the texture to show the current status
		if (light != null)
		{
			light.GetComponent<Renderer>().material = onMat;		
		}
		else
		{
			Debug.LogWarning("Lever's light not found");
		}
		
		isOn = true;
	}

	public void LeverOff()
	{
		LeverOff(false);
	}
	private void LeverOff(bool isInstant)
	{
		if (isInstant)
		{
			currentAngle = angleOff;
			if (handle != null)
			{
				handle.localEulerAngles = new Vector3(angleOff,0,0);
			}
			else
			{
				Debug.LogWarning("Lever's handle not found");
			}
		}
		
		
		
		fromAngle = angleOn;
		toAngle = angleOff;

		// Reploces the texture to show the current status
		if (light != null)
		{
			light.GetComponent<Renderer>().material = offMat;		
		}
		else
		{
			Debug.LogWarning("Lever's light not found");
		}

		isOn = false;
	}

   
}	
