/*
 * Base for character controllers. The sealed Awake caches the transform and the required
 * CharacterController2D before calling OnAwake, so subclasses set up in OnAwake and can rely on
 * controller2d. Callers drive movement each frame through UpdateController.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController2D))]
public abstract class PlayerController2D : PlayerController2DSealed
{
    public CharacterController2D controller2d { get; private set; }
	public bool inputEnabled { get; protected set; }
    public float speed { get; protected set; }

    protected Transform _transform;
    protected Vector2 _velocity;
    public Vector2 velocity
	{
		get { return _velocity; }
		set { _velocity = value; }
	}

    protected CharacterInput _input;

	public virtual void Init(){}
    protected abstract void OnAwake();
	public abstract void UpdateController(CharacterInput input);
    protected override sealed void Awake()
    {
		_transform = transform;
        controller2d = gameObject.GetComponent<CharacterController2D>();
		OnAwake();
    }

	public virtual void EnableInput()
	{
		inputEnabled = true;
	}

	public virtual void DisableInput()
	{
		inputEnabled = false;
	}
}

/// <summary>
/// Declares Awake abstract so PlayerController2D can seal its override and keep subclasses from
/// replacing it.
/// </summary>
public abstract class PlayerController2DSealed : MonoBehaviour
{
    protected abstract void Awake();
}
