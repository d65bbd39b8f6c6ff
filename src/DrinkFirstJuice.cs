/*
 * Makes an object levitate: it rises 0.3 over two seconds, then bobs 0.1 down and back for 100
 * yoyo loops. All of these tweens use the id "Levitate", so Drop and PutDown can kill them.
 */
using UnityEngine;
using Holoville.HOTween;

public class DrinkFirstJuice : MonoBehaviour 
{
	public Transform dropPoint;
	
	private Vector3 _resetPoint;
	
	public void Awake()
	{
		_resetPoint = transform.position;
	}
	
	public void Levitate()
	{		
		HOTween.To (transform, 2f, 
			new TweenParms()
				.Id("Levitate")
				.Prop("position", transform.position + Vector3.up * 0.3f)
				.Ease(EaseType.EaseInOutSine)
				.OnComplete(DoLevitate));
	}
	
	public void DoLevitate()
	{
		HOTween.To (transform, 1f, 
			new TweenParms()
				.Id("Levitate")
				.Prop("position", transform.position + Vector3.up * -0.1f)
				.Ease(EaseType.EaseInOutSine)
				.Loops(100, LoopType.Yoyo));
	}
	
	public void Drop()
	{
		HOTween.Kill ("Levitate");
		
		// Drop snaps the object to dropPoint at 1.3 scale and hands it to physics.
		transform.localScale = Vector3.one * 1.3f;
		transform.position = dropPoint.position;
		transform.rotation = dropPoint.rotation;
		
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().useGravity = true;
	}

	public void PutDown()
	{
		HOTween.Kill ("Levitate");
		
		HOTween.To (transform, 2f, 
			new TweenParms()
				.Id("Levitate")
				.Prop("position", _resetPoint)
				.Ease(EaseType.EaseInOutSine));
		
		// Marks the juice done as soon as the return tween starts, not when it ends.
		Singleton<DehydrationSceneManager>.Instance.IsJuiceDone = true;
	}
}
