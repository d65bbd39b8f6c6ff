using UnityEngine;
using DG.Tweening; // include the namespace

public class Basics : MonoBehaviour {
	public Transform cubeA, cubeB; // just two transforms we’ll be tweening

	void Start () {
		DOTween.Init(false, true, DG.Tweening.LogBehaviour.ErrorsOnly);

		// Simplest possible tween
		cubeA.DOMove(new Vector3(-2, 2, 0), 1f).SetRelative().SetLoops(-1, LoopType.Yoyo);

		// The same move through the generic way
		DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2,2,0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

	}
}
