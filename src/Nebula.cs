/*
 * At start, links this nebula's trigger to a pillar and applies the pillar's expand or contract
 * state. RadiationAnimal objects entering are told through HitNebula.
 */
using UnityEngine;

public class Nebula : MonoBehaviour {
	public NebulaTrigger nebulaTrigger;
	public Pillar[] pillars;
	public Pillar pillar;

	void Start() {
		if (pillar == null) {
			// Falls back to the first Pillar found under the parent object.
			pillar = transform.parent.GetComponentInChildren<Pillar>();
		}

		nebulaTrigger.pillar = pillar;
		if (pillar.shouldExpand) {
			pillar.Expand();
		}
		else {
			pillar.Contract();
		}
	}

	void OnTriggerEnter(Collider other) {
		RadiationAnimal r = other.GetComponent<RadiationAnimal>();
		if (r != null) {
			r.HitNebula(this);
		}
	}
}
