/*
 * Enables the attached Animator and fires its Jump trigger.
 */
using UnityEngine;

public class AstrolabeWater : MonoBehaviour {

	public AstrolabeWater () {
	}

	public void Jump () {
		Animator _animator = GetComponent<Animator>();
        _animator.enabled = true;
        _animator.SetTrigger("Jump");
	}
}
