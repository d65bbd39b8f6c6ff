using UnityEngine;
using DG.Tweening; // include the namespace
public class Sequences : MonoBehaviour {
	public Transform target; // just a given transform we’ll be tweening

	void Start () {
		// Create a Sequence that will contain other tweens and play them one after the other
		Sequence sequence = DOTween.Sequence();
		// Append a tween (so it will be played after all other elements are completed)
		sequence.Append(target.DOMoveY(2, 1)); // moves up along the Y axis
		// Join a rotation at the same time as the last appended Tween
		sequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
		// Append another Tween at the end of the Sequence
		sequence.Append(target.DOScaleY(0.2f, 1));
		// Insert a relative DOMoveX tween at point zero (aka: when the Sequence starts)
		// lasting the whole Sequence
		sequence.Insert(0, target.DOMoveX(4, sequence.Duration(true)).SetRelative());
		// Assign some loops to the Sequence
		sequence.SetLoops(4, LoopType.Yoyo);
	}
}
