/*
 * Plays the baby dragon's animations through the Animator on its first child. Fall plays a state
 * directly, while TakeOff and Land set triggers.
 */
using UnityEngine;

public class BabyDragonView : MonoBehaviour 
{
    private Animator _animator;
    private SpriteRenderer _renderer;
    private GameObject _viewParentObject;

    private int _animTakeOff;
    private int _animIdle;
    private int _animLanded;
    private int _animFall;

    void Awake()
    {
        // Expects the first child to hold both the SpriteRenderer and the Animator.
        _viewParentObject = transform.GetChild(0).gameObject;
        _renderer = _viewParentObject.GetComponent<SpriteRenderer>();
        _animator = _viewParentObject.GetComponent<Animator>();
        // Names are hashed once here so each call passes an int instead of a string.
        _animTakeOff = Animator.StringToHash("TakeOff");
        _animIdle = Animator.StringToHash("Idle");
        _animFall = Animator.StringToHash("Fall");
        _animLanded = Animator.StringToHash("Landed");
    }

    public void Fall()
    {
        _animator.Play(_animFall);
    }

    public void TakeOff()
    {
        _animator.SetTrigger(_animTakeOff);
    }

    public void Land()
    {
        _animator.SetTrigger(_animLanded);
    }
}
