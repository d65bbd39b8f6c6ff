/*
 * Hands out bread for the duck. Awake numbers and hides the pieces; after waitToDrop seconds
 * DropNext places the next one at dropSpot and lets it fall. droppedPieces lists the pieces in
 * drop order, and currentDropBreadIndex counts them. Once a piece is thrown in through
 * JalmeraThrowBreadPiece, DropNext does nothing more. SwimToBread and TargetThisBread move
 * duck.duckTarget to a piece by id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BreadDrop : MonoBehaviour {
	public DuckBehaviour duck;
	public DuckBreadEat[] breadPieces;
	public Transform dropSpot;
	public float waitToDrop = 2f;
	public float swimToDistance = 0.4f;
	public bool dropOnStart = true;
	
	public int currentDropBreadIndex;
	/// <summary>
	/// int.MaxValue means nothing has been thrown yet; the first throw sets it to the drop count at
	/// that moment.
	/// </summary>
	public int jalmeraDropBreadIndex = int.MaxValue;
	public List<GameObject> droppedPieces = new List<GameObject>();
	public int eatenID = -1;
	
	void Awake() {
		for (int i = 0; i < breadPieces.Length; i++) {
			// A dropped piece's id equals its place in droppedPieces, since both counters advance
			// together until a throw stops DropNext.
			breadPieces[i].id = i;
			breadPieces[i].breadDrop = this;
			breadPieces[i].gameObject.SetActive(false);
		}
	}
	
	void Start() {
		if (duck == null)
			duck = FindObjectOfType<DuckBehaviour>();
		if (dropOnStart)
			DoWaitToDrop();
	}
	
	public void DoWaitToDrop() {
		// Stopping first leaves at most one WaitToDrop pending.
		StopCoroutine("WaitToDrop");
		StartCoroutine("WaitToDrop");
	}
	
	IEnumerator WaitToDrop() {
		yield return new WaitForSeconds(waitToDrop);
		DropNext();
	}
	
	public void DropNext() {
		if (jalmeraDropBreadIndex != int.MaxValue || currentDropBreadIndex >= breadPieces.Length)
			return;
		DuckBreadEat piece = breadPieces[currentDropBreadIndex];
		if (dropSpot != null)
			piece.transform.position = dropSpot.position;
		piece.gameObject.SetActive(true);
		Rigidbody body = piece.GetComponent<Rigidbody>();
		if (body != null) {
			body.isKinematic = false;
			body.useGravity = true;
		}
		AddPiece(piece.gameObject);
	}
	
	public void JalmeraThrowBreadPiece(GameObject piece) {
		if (jalmeraDropBreadIndex == int.MaxValue)
			jalmeraDropBreadIndex = currentDropBreadIndex;
		DuckBreadEat bread = piece.GetComponent<DuckBreadEat>();
		// A thrown piece's id is its place in droppedPieces, the index Piece(id) reads.
		bread.id = droppedPieces.Count;
		bread.breadDrop = this;
		AddPiece(piece);
	}
	
	void AddPiece(GameObject piece) {
		droppedPieces.Add(piece);
		currentDropBreadIndex++;
	}
	
	public void SwimToBread(int id) {
		Vector3 bread = Piece(id);
		Vector3 away = duck.transform.position - bread;
		away.y = 0;
		// The duck stops short of the bread on its own side at bread height: 2 m east of the bread
		// with swimToDistance 0.4, the target is 0.4 m east. With no horizontal gap, the target is
		// the bread itself.
		duck.duckTarget.position = bread + (away.sqrMagnitude > 0 ? away.normalized * swimToDistance : Vector3.zero);
	}
	
	public void TargetThisBread(int id) {
		duck.duckTarget.position = Piece(id);
	}
	
	Vector3 Piece(int id) {
		// The id is clamped into the list's range.
		return droppedPieces[Mathf.Clamp(id, 0, droppedPieces.Count - 1)].transform.position;
	}
	
	public void RenableDroppedPiecesAfterEating() {
		foreach (GameObject piece in droppedPieces) {
			DuckBreadEat bread = piece.GetComponent<DuckBreadEat>();
			// Skips pieces already inactive and the one matching eatenID.
			if (!piece.activeSelf || bread.id == eatenID)
				continue;
			if (bread.swimToHotspot != null) bread.swimToHotspot.TurnOn();
			if (bread.eatHotspot != null) bread.eatHotspot.TurnOn();
			if (bread.eatTrigger != null) bread.eatTrigger.TurnOn();
		}
	}
}
