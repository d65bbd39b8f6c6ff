/*
 * Sets the Animator bool Stroke to true for 1 and false for any other value, and does nothing
 * without an Animator.
 */
using UnityEngine;

public class RyanStrokeJoelsFace : MonoBehaviour
{
	private Animator ryanAnim;
	
	void Awake()
	{
		ryanAnim = GetComponent<Animator>();
	}
	
	public void StrokeFace(int stroke)
	{
		if(ryanAnim != null)
		{
			if(stroke == 1)
			{
				ryanAnim.SetBool("Stroke",true);
			}
			else
			{
				ryanAnim.SetBool("Stroke",false);
			}
		}
	}
}
