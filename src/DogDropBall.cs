/*
 * After DropBall, blends an Animator float from its current value to targetValue over about one
 * second, then fixes it at the target and runs the optional cutscene.
 */
using UnityEngine;
using AC;

public class DogDropBall : MonoBehaviour {

	public string dropParameter = "drop";
	private Animator animator;
	public bool isActive;
	/// <summary>
	/// Used as the lerp fraction: going from 0 to 1, half a second in gives 0.5.
	/// </summary>
	private float timerDrop = 1f;
	public Cutscene cutsceneWhenDropped;

	private float fromValue;
	public float targetValue;
	
	// Use this for initialization
	public void Awake () {
		animator = GetComponent<Animator>();
	}
	
	public void DropBall()
	{		
		timerDrop = 0.0f;
		isActive = true;
		// Starting from the current value keeps the blend from jumping.
		fromValue = animator.GetFloat(dropParameter);
	}
	
	void Update () {
		if(isActive)
		{
			if (timerDrop <= 1)
			{
				animator.SetFloat ( dropParameter,Mathf.Lerp (fromValue,targetValue,timerDrop) );
				timerDrop += Time.deltaTime;
			}
			else
			{
				isActive = false;
				animator.SetFloat ( dropParameter, targetValue );
				if (cutsceneWhenDropped!=null)
					cutsceneWhenDropped.Interact();
			}
		}
	}
}
