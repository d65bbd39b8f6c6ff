/*
 * Animates a treat with HOTween. PickUpAndFloat raises it floatHeight above its start over one
 * second, and on completion OnCompleteFloat starts an endless bob. Every hover tween shares the id
 * "DogTreatHover", so GiveToJalmera and PutDown can kill them by id. PutDown glides the treat back
 * to its start only when it is not held. CaughtTreat kills tweens with id "ThrowTreat" and hides
 * the treat.
 */
using UnityEngine;
using Holoville.HOTween;

public class DoggyTreat : MonoBehaviour
{
	private Vector3 resetPosition;
	public float floatHeight = 0.1f;
	public float floatDistance = 0.1f;

	/// <summary>
	/// Blocks the float and the put-down return while set; ResetTreat clears it.
	/// </summary>
	private bool isJalmeraHolding;
	
	// Use this for initialization
	public void Awake ()
	{
		resetPosition = transform.position;
		isJalmeraHolding = false;
	}

	public void PickUpAndFloat()
	{
		if(!isJalmeraHolding)
		{	
			Debug.Log("Pick Up Treat");
			TweenParms p = new TweenParms().Id("DogTreatHover")
				.Prop("position", resetPosition + Vector3.up * floatHeight)
				.Ease(EaseType.EaseInOutSine)
				.OnComplete(OnCompleteFloat);
			
			HOTween.To(transform, 1.0f, p);
		}
	}
	
	public void OnCompleteFloat()
	{
		TweenParms p = new TweenParms().Id("DogTreatHover")
			.Prop("position", transform.position + Vector3.up * - floatDistance)
			.Ease(EaseType.EaseInOutSine)
			.Loops(-1, LoopType.YoyoInverse);
		
		HOTween.To(transform, 1.0f, p);
	}
	
	public void Stop(Holoville.HOTween.IHOTweenComponent item) 
	{ 
		Debug.Log("killing tween:" + item);
		// Pauses before killing, for each tween found by id.
		item.Pause (); 
		item.Kill ();
	}
	
	public void GiveToJalmera()
	{
		Debug.Log("Give Treat to jalmera");
		
		isJalmeraHolding = true;
		
		HOTween.GetTweensById ("DogTreatHover", false).ForEach (Stop);
	}
	
	public void ResetTreat()
	{
		isJalmeraHolding = false;
		
		// Only detaches from the parent and does not move the treat.
		transform.parent = null;
	}
	
	public void CaughtTreat()
	{		
		HOTween.GetTweensById ("ThrowTreat", false).ForEach (Stop);
		gameObject.SetActive(false);
	}
	
	public void PutDown()
	{
		Debug.Log("Put Down Treat");
		
		HOTween.GetTweensById ("DogTreatHover", false).ForEach (Stop);
		
		if(!isJalmeraHolding)
		{
			TweenParms p = new TweenParms().Id("DogTreatHover")
				.Prop("position", resetPosition)
				.Ease(EaseType.EaseInOutSine);
			HOTween.To(transform, 1.0f, p);
		}
	}
}
