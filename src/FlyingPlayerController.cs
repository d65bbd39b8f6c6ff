/*
 * Moves a flying character from CharacterInput each frame. UpdateController reads the current
 * velocity from controller2d, detects a landing, and starts a timed attack if one is requested. It
 * then sets x and y velocity directly from the input axes and moves. Landing, take-off and the
 * start and end of an attack raise events, and facing changes raise OnDirectionChange.
 */
using UnityEngine;
using System.Collections;

public class FlyingPlayerController : PlayerController2D 
{
    private float _velocityModifier;

    public float groundVelocity = 180f;

    [Range(0.001f, 2f)]
	public float airVelocityModifier = 1f;

    public float attackRate = 0.3f;

    public delegate void PlayerDelegate();
    public event PlayerDelegate OnTakeOffEvent;
    public event PlayerDelegate OnLandEvent;

    public delegate void PlayerBoolDelegate(bool value);
    public event PlayerBoolDelegate OnAttackEvent;
    public event PlayerBoolDelegate OnDirectionChange;

    public bool facingRight { get; private set; }
    public bool isGrounded { get; private set; }
    public bool isFlying { get; private set; }
    public bool isAttacking { get; private set; }

    protected override void OnAwake()
    {
        Init();
    }

    public override void Init()
	{
		_velocity = Vector2.zero;
		facingRight = true;
        isAttacking = false;
        speed = 0f;
        // Grounded state comes from controller2d at start, and that sets the first speed modifier.
        isGrounded = controller2d.isGrounded;
        isFlying = !isGrounded;
        _velocityModifier = isFlying ? airVelocityModifier : 1f;
	}

	public override void UpdateController(CharacterInput input)
	{
		_input = input;
        _velocity = controller2d.velocity;

        // This fires only on the change from airborne to grounded, so OnLandEvent is raised once
        // per landing.
        if (controller2d.isGrounded && !isGrounded) Land();

        // The isAttacking check stops a second request from starting an overlapping coroutine.
        if (!isAttacking && _input.WasActionRequested(CharacterAction.Attack1))
        {
            StartCoroutine(Attack());
        }

        UpdateHorizontalInput();
        UpdateVerticalInput();

        // Velocity is per second, so it is scaled by frame time: 90 units/s at 60 fps moves 1.5
        // units.
        controller2d.move(_velocity * Time.deltaTime);
	}

	private void UpdateVerticalInput()
    {
        if (isGrounded && _input.WasActionRequested(CharacterAction.Jump))
        {
            TakeOff();
        }

        // No gravity is applied; y velocity is the axis times speed. Input y 0.5 with
        // groundVelocity 180 and modifier 1 gives 90.
        _velocity.y = (_input.y) * groundVelocity * _velocityModifier;
    }

	private void UpdateHorizontalInput()
	{
        if(isAttacking)
        {
            // Horizontal movement is frozen for the whole attack.
            _velocity.x = 0;
            return;
        }

		if (_input.x != 0.0f)
		{
			// Only a sign change flips facing, and zero input keeps the last facing.
			if ((_input.x > 0.0f && !facingRight) || (_input.x < 0.0f && facingRight)) 
			{
				facingRight = !facingRight;
                if (OnDirectionChange != null) OnDirectionChange(facingRight);
			}
		}
        
        _velocity.x = (_input.x) * groundVelocity * _velocityModifier;
    }

	private void Land()
	{
		isGrounded = true;
		isFlying = false;
        _velocity.y = 0;
        if (OnLandEvent != null) OnLandEvent();
        _velocityModifier = 1f;
    }

    private void TakeOff()
    {
		isGrounded = false;
		isFlying = true;
		if (OnTakeOffEvent != null) OnTakeOffEvent();
        _velocityModifier = airVelocityModifier;
    }

    private IEnumerator Attack()
    {
        // Handlers get true at the start and false attackRate seconds later.
        isAttacking = true;
        if (OnAttackEvent != null) OnAttackEvent(isAttacking);
        yield return new WaitForSeconds(attackRate);
        isAttacking = false;
        if (OnAttackEvent != null) OnAttackEvent(isAttacking);
    }
}
