/*
 * Drives a physics swing every fixed step: it converts the pitch to a signed angle, adds downward
 * acceleration beyond the limits, and, while unlocked, pushes along the current direction of
 * travel whenever input is active and speed is below 5. TurnOn unlocks input pushes; TurnOff
 * relocks and applies one final push. Speed sets the sound volume, and the back and forward clips
 * swap around upright.
 */
using UnityEngine;

public class SwingPlayerControl : MonoBehaviour
{
    private AC.PlayerInput playerInput;
	private float dir;
	public float rotationX;
	public float minX = -55;
	public float maxX = 55;
	public float magnitude;
	
	private bool IsSwingLocked = true;
	public float swingForce = 50;
	public float extraGravityForce = 20;
	
	public ManagedSound swingBackSound;
	public ManagedSound swingForwardSound;
	
	private float swingSoundVolume;
	private bool DoDismount = true;
	
	void Start()
	{
        playerInput = AC.KickStarter.playerInput;			
	}
	
	public void TurnOff()
	{
		IsSwingLocked = true;
		Swing(200f);
	}
	
	public void TurnOn()
	{
		if (playerInput == null && GameObject.FindWithTag("GameEngine"))
        {
            playerInput = GameObject.FindWithTag("GameEngine").GetComponent<AC.PlayerInput>();
        }

		IsSwingLocked = false;	
	}
	
	private void Swing(float force)
	{
		// Defaults to a backward push, so a swing at rest is pushed backward; only forward local
		// speed above 0.1 flips it, so pushes add to existing motion.
		dir = -1;
		
		if (transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity).z > 0.1f)
			dir = 1f;

		GetComponent<Rigidbody>().AddForce(transform.forward * force * dir , ForceMode.Acceleration);
	}
	
	void FixedUpdate()
	{
		rotationX = transform.localEulerAngles.x;
		// Maps 0–360 to a signed angle, e.g. 350 becomes -10, so comparisons against minX and maxX
		// work on both sides.
		if (rotationX > 180) 
			rotationX = -(360 - rotationX);
		if (rotationX < minX) GetComponent<Rigidbody>().AddForce(-Vector3.up * extraGravityForce, ForceMode.Acceleration);
		if (rotationX > maxX) GetComponent<Rigidbody>().AddForce(-Vector3.up * extraGravityForce, ForceMode.Acceleration);
		
		magnitude = GetComponent<Rigidbody>().velocity.magnitude; 
		
		if (!IsSwingLocked)
		{
			bool isTouching = playerInput != null && (playerInput.mouseState == AC.MouseState.SingleClick || 
				playerInput.mouseState == AC.MouseState.HeldDown);
			
			if (OuyaIntegration.GetInstance().isTouchUI)
				isTouching = OuyaIntegration.GetInstance().isTouching;
			
			if (playerInput != null && isTouching && rotationX >= minX && rotationX <= maxX && magnitude < 5)
			{
				Swing(swingForce);
			}
			
			// Full volume at speed 5, the same speed where pushes stop; speed 2.5 gives 0.5.
			swingSoundVolume = Mathf.Clamp(magnitude / 5, 0, 1);
			
			if(swingBackSound != null)
				swingBackSound.externalVolumeFactor = swingSoundVolume;
			if (swingForwardSound != null)
				swingForwardSound.externalVolumeFactor = swingSoundVolume;
			
			// The two bands overlap between -5 and 5 degrees, so the back clip is checked first
			// and wins there.
			if (swingBackSound != null && swingForwardSound != null && rotationX - 5 <= 0 && !swingBackSound.source.isPlaying && swingSoundVolume > 0)
			{
				swingForwardSound.FadeAndStop();
				swingBackSound.PlayAndFade();
			}
			else if (swingBackSound != null && swingForwardSound != null && rotationX + 5 >= 0 && !swingForwardSound.source.isPlaying && swingSoundVolume > 0)
			{
				swingBackSound.FadeAndStop();
				swingForwardSound.PlayAndFade();
			}
		}
	}
}
