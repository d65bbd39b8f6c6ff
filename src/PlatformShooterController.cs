/*
 * Moves the platformer character each frame from a CharacterInput. UpdateController reads the
 * controller's velocity and settles grounded state. It then handles attacks, walking, jumping,
 * crouching and ladder entry, applies gravity, carries the character with any moving platform, and
 * calls controller2d.move. Ground, direction, shoot, throw and crouch changes are raised as events
 * invoked without null checks, so each needs a subscriber. Callbacks from controller2d and child
 * AttackListeners set the platform, ladder contact and pickups and end attacks; OnAwake wires
 * these up and OnDestroy removes them.
 */
using System.Collections;
using UnityEngine;

public class PlatformShooterController : PlayerController2D
{
	public bool canCrouch;
	public bool hasWeapon;
	public delegate void OnGroundHandler(bool grounded);
	public event OnGroundHandler OnGroundEvent;
	public delegate void OnDirectionHandler(bool facingRight);
	public event OnDirectionHandler OnDirectionEvent;

	public float groundVelocity = 180f;
	/// <summary>
	/// Working copies of the inspector speeds, which SetHorizontalVelocity and SetSuperJump change
	/// at runtime.
	/// </summary>
	private float _groundVelocity;
	public float crawlVelocity = 60f;
	private float _crawlVelocity;
    [Range(0.001f, 2)]
	public float airVelocityModifier = 1f;
	private float _airVelocity;
	public float jumpVelocity = 300f;
	private float _jumpVelocity;

	public static readonly float framesPerSecond = 60f;
	/// <summary>
	/// Units per second squared, added each frame scaled by deltaTime and gravityModifier.
	/// </summary>
	public static readonly float GravityPerSecondSquared = -1440f;
	public float gravityModifier = 1f;
	/// <summary>
	/// 4.5 frames at 60 fps, which is 0.075 seconds of held horizontal movement after a grounded
	/// turn.
	/// </summary>
	public static readonly float AbsorbGroundedInputTime = 1f / framesPerSecond * 4.5f;
	/// <summary>
	/// 1/4 × 1.5 = 0.375.
	/// </summary>
	public static readonly float GravityModifierInWater = 1f / 4f * 1.5f;

	public float crouchSensitivity = 0.5f;

	private float _inputX;
	private float _inputY;
	private float _absorbGroundedInputTimer;
	private float _horizontalModifier;

	public float fireRate = 0.3f;
    public delegate void OnShootHandler(bool value);
    public event OnShootHandler OnShootEvent;
	public delegate void OnThrowHandler();
	public delegate void OnCrouchHandler(bool crouching);
	public event OnThrowHandler OnAttackThrow;
	public event OnCrouchHandler OnCrouchEvent;
	public bool facingRight { get; private set;}
	public bool isCrouching { get; private set;}
	public bool canJump { get; private set;}
	public bool isCrawling { get; private set; }
	public bool isShooting { get; private set; }

	private Transform _activePlatform;
	private Vector3 _activeGlobalPlatformPoint;
	private Vector3 _activeLocalPlatformPoint;
	private Vector3 _newGlobalPlatformPoint;
	private Vector3 _platformMoveDistance;
	private bool _superJumpEnabled;

	/// <summary>
	/// The character stays grounded for 4 airborne frames; on the fifth, TriggerJump clears
	/// grounded state.
	/// </summary>
	private const int _fallingTicksToTriggerJump = 4;
	private int _fallingTicks;

	private bool _ignoreAttacks;

    public bool isGrounded { get; private set;}

    private AttackListener[] _animationListeners;
	protected override void OnAwake()
	{
		AddAnimationEventListener();
        Init();
        SubscribeToDelegates();
	}

	private void AddAnimationEventListener()
	{
		// Includes inactive children, so listeners on disabled objects are subscribed too.
		_animationListeners = gameObject.GetComponentsInChildren<AttackListener>(true);

		for (int i = 0; i < _animationListeners.Length; i++) {
			_animationListeners[i].OnAttackThrow += OnAttackAnimationThrow;
			_animationListeners[i].OnAttackEnd += OnAttackEnd;
		}
	}

    public override void Init()
    {
		_velocity = Vector2.zero;
        facingRight = true;
        isShooting = false;
		inputEnabled = true;
        isCrawling = false;
        canJump = true;
		speed = 0f;
		isTouchingLadder = false;
		_ladder = null;

		_groundVelocity = groundVelocity;
		_crawlVelocity = crawlVelocity;
		_airVelocity = groundVelocity*airVelocityModifier;

		// Don't overwrite if the velocity has been set by a power up
		if (_superJumpEnabled == false)
		{
			_jumpVelocity = jumpVelocity;
		}

        // Used by LadderCheck and the trigger callbacks to recognize ladder colliders.
        _ladderLayer = LayerMask.NameToLayer("Ladder");
    }

    private void SubscribeToDelegates()
    {
        controller2d.onTriggerEnterEvent += OnControllerTriggerEnter;
        controller2d.onTriggerExitEvent += OnControllerTriggerExit;
        controller2d.onTriggerStayEvent += OnControllerTriggerStay;
        controller2d.onControllerCollidedEvent += OnControllerCollided;
    }

	public override void UpdateController(CharacterInput input)
    {
        // Grab our current _velocity to use as a base for all calculations
        _velocity = controller2d.velocity;

        if(controller2d.isGrounded)
		{
			_fallingTicks = 0;

        	if(isGrounded == false){
				// On the first grounded frame, fall speed is zeroed and any air attack state is
				// cleared.
				_velocity.y = 0f;
				isGrounded = true;
				isShooting = false;
				OnGroundEvent(true);
			}
		}
		else
		{
        	if(isGrounded){
        		_fallingTicks++;
				if(_fallingTicks > _fallingTicksToTriggerJump){
					TriggerJump();
				}
			}
		}
		
        if(inputEnabled)
        {
        	_input = input;
            _inputX = input.x;
            _inputY = input.y;

            // Attacks need a weapon and are blocked while shooting or crawling. Grounded attacks
            // start through OnShootEvent; airborne ones throw at once.
            if(hasWeapon && isShooting == false && isCrawling == false && _input.WasActionRequested(CharacterAction.Attack1)){
                if(isGrounded){
                    StartAttack ();
                } else {
					OnAttackThrow();
					isShooting = true;
				}
                // ResetAttack clears isShooting after 0.7 seconds; cancelling first keeps only the
                // latest timer.
                CancelInvoke("ResetAttack");
                Invoke("ResetAttack", 0.7f);
            }

            UpdateHorizontalInput();
            UpdateVerticalInput();
			// Entering a ladder ends this frame before gravity and move run.
			if(LadderCheck()){
				return;
			}
        }
        else
        {
            // With input off, the character stops horizontally and sinks an extra 30 units per
            // second each frame, on top of gravity.
            _inputX = _inputY = 0;
            _velocity.x = 0;
            _velocity.y -= 30;
        }

        // Apply gravity
        _velocity.y += GravityPerSecondSquared * Time.deltaTime * gravityModifier;

        // The platform point stored last frame is mapped through the platform's current transform,
        // and the difference is applied in world space to carry the character.
        if (isGrounded && _activePlatform)
        {
            _newGlobalPlatformPoint = _activePlatform.transform.TransformPoint(_activeLocalPlatformPoint);
            _platformMoveDistance = _newGlobalPlatformPoint - _activeGlobalPlatformPoint;
            if (_platformMoveDistance != Vector3.zero)
            {
                _transform.Translate(_platformMoveDistance, Space.World);
            }
        }

		// Blocked sideways movement zeroes the reported speed.
		if(controller2d.stoppedHorizontally){
			speed = 0f;
		}
        controller2d.move(_velocity * Time.deltaTime);

		// Recorded after move, so next frame's difference covers only the platform's own motion.
		if(_activePlatform){
			_activeGlobalPlatformPoint = _transform.position;
			_activeLocalPlatformPoint = _activePlatform.transform.InverseTransformPoint(_transform.position);
		}
    }

    private void TriggerJump()
    {
    	// Leaving the ground also drops the platform, so the character is no longer carried.
    	isGrounded = false;
		_activePlatform = null;
		OnGroundEvent(false);
    }

	private void StartAttack()
	{
		isShooting = true;
		OnShootEvent(isShooting);
	}

	private void ResetAttack()
	{
		isShooting = false;
	}

	/// <summary>
	/// Called by an animation listener; AttackCoroutine ends the attack after 0.6 seconds unless
	/// OnAttackEnd arrives first and stops it.
	/// </summary>
	private void OnAttackAnimationThrow()
	{
		OnAttackThrow();
		StartCoroutine("AttackCoroutine");
	}

	private IEnumerator AttackCoroutine()
	{
		yield return new WaitForSeconds(0.6f);
		OnAttackEnd();
	}

	private void OnAttackEnd()
	{
		StopCoroutine("AttackCoroutine");
		isShooting = false;
		OnShootEvent(isShooting);
	}

	public void StopAttacking()
	{
		if (isShooting){
			OnAttackEnd();
		}
	}

    private void UpdateVerticalInput()
    {
		if(isCrawling){
			return;
		}

        if (isGrounded && isShooting == false)
        {
            if (canJump && _input.WasActionRequested(CharacterAction.Jump) && isCrouching == false)
            {
                _velocity.y = _jumpVelocity;
				// Moves the character 4 units up immediately, in addition to the jump velocity.
				_transform.Translate(0, 4, 0);
                TriggerJump();
            }
            else if(canCrouch && isShooting == false && isGrounded)
            {
                // Crouching needs vertical input above crouchSensitivity; with 0.5, input 0.6
                // crouches and 0.4 stands.
                var crouch = _inputY > crouchSensitivity;

                if(isCrouching != crouch)
                {
                    isCrouching = crouch;
					OnCrouchEvent(isCrouching);
                    if(isCrouching)
                    {
                        _velocity.x = 0f;
                    }
                }
            }
        }
    }

    private void UpdateHorizontalInput()
    {

        // Grounded attacks hold the character still unless IgnoreAttacks was called.
        if(isShooting && isGrounded && _ignoreAttacks == false){
            _velocity.x = 0f;
            return;
        }

        _absorbGroundedInputTimer -= Time.deltaTime;
        _absorbGroundedInputTimer = Mathf.Max(0, _absorbGroundedInputTimer);

        if (_inputX > 0 || _inputX < 0)
        {
            //Check for change in x direction
            if ((_inputX > 0 && facingRight == false) || (_inputX < 0 && facingRight))
            {
                // A turn consumes this frame's input and starts the absorb timer, so the character
                // turns in place for 0.075 seconds before walking.
                _inputX = 0;
                facingRight = !facingRight;
                _absorbGroundedInputTimer = AbsorbGroundedInputTime;
                OnDirectionEvent(facingRight);
            }
        }

		if(isCrawling){
			_horizontalModifier = _crawlVelocity;
		} else {
        	_horizontalModifier = isGrounded ? _groundVelocity : _airVelocity;
		}
        // For example, input 0.5 on the ground at 180 gives 90 units per second.
        _velocity.x =  _inputX  * _horizontalModifier;
        
        if (isCrouching || (isGrounded && _absorbGroundedInputTimer > 0f))
        {
            _velocity.x = 0f;
        }

        SetSpeed();
    }

	/// <summary>
	/// Speed is the fraction of the current top speed; for example, 90 on the ground at 180 gives
	/// 0.5.
	/// </summary>
	private void SetSpeed()
	{
		if(isCrawling){
			speed = Mathf.Abs(_velocity.x / _crawlVelocity);
		} else if(isGrounded){
			speed = Mathf.Abs(_velocity.x / _groundVelocity);
		} else {
			speed = Mathf.Abs(_velocity.x / (_groundVelocity * airVelocityModifier));
		}
	}

	public delegate void OnLadderHandler(Collider2D ladderCollider, bool enterFromTop);
	public delegate void OnPickupHandler(int pickupType);
	public event OnLadderHandler OnLadderEvent;
	public event OnPickupHandler OnPickupEvent;

	public bool isTouchingLadder { get; private set; }
	private Collider2D _ladder;
	private LayerMask _ladderLayer;
	private bool LadderCheck()
	{	
		// Not touching a ladder
		if(isTouchingLadder == false || isGrounded == false || _inputY == 0f){ 
			return false;
		}
	
		// Pressing up
		if(_inputY > 0f){
			// Enter from the bottom
			if(_ladder.bounds.Contains(_transform.position)){ 
				// Up enters only when the character's position is inside the ladder bounds;
				// returning true stops this frame's update.
				OnLadderEvent(_ladder, false);
				return true;
			}
		} 
		// Pressing down
		if(_inputY < 0f) { 
			// Enter from the top
			if(_ladder.bounds.max.y <= _transform.position.y){
				// Down enters from the top only when standing at or above the ladder's top edge.
				OnLadderEvent(_ladder, true);
				return true;
			}
		} 

		// Never touched a proper ladder, return false
		return false;
	}

	// Handle potions or other items
    private void OnControllerTriggerEnter(Collider2D col)
    {
		var go = col.gameObject;

		// Pickups take priority, and no platform or ladder check runs for that object.
		var pickup = (IPickup)go.GetComponent(typeof(IPickup));
		if(pickup != null){
			OnPickupEvent(pickup.Pickup());
			return;
		}

		var movingPlatform = go.GetComponent<MovingPlatformController>();
		if(movingPlatform != null){
			_activePlatform = go.transform;
			// Anchor points are set on entry, so the first carry step measures from here.
			_activeGlobalPlatformPoint = _transform.position;
			_activeLocalPlatformPoint = _activePlatform.InverseTransformPoint(_transform.position);
		}

		if(go.layer == _ladderLayer){
			_ladder = col;
			isTouchingLadder = true;
		}
    }

    public void EnableJump()
    {
        canJump = true;
    }

    public void DisableJump()
    {
        canJump = false;
    }

	public void SetHorizontalVelocity(float value)
	{
		// Also writes the public field, so a later Init keeps the new speed.
		_groundVelocity = groundVelocity = value;
		_airVelocity = value*airVelocityModifier;
	}

	public void SetSuperJump(float value)
	{
		_superJumpEnabled = true;
		_jumpVelocity = value;
	}

	public void SetCrawling(bool shouldCrawl)
	{
		isCrawling = shouldCrawl;
	}

    private void OnControllerCollided(RaycastHit2D ray)
    {
        // Only a hit from directly above on a moving platform sets it; any other collision clears
        // the platform.
        if(ray.normal == Vector2.up)
        {
            var movingPlatform = ray.transform.GetComponent<MovingPlatformController>();
            if(movingPlatform)
            {
                _activePlatform = movingPlatform.transform;
                return;
            }
        }
		_activePlatform = null;
    }

    private void OnControllerTriggerStay(Collider2D col)
    {
    	var go = col.gameObject;
		// Ladder contact is re-marked only while grounded.
		if(isGrounded && go.layer == _ladderLayer){
			isTouchingLadder = true;
		}
    }

    private void OnControllerTriggerExit(Collider2D col)
    {
    	var go = col.gameObject;
		if(go.layer == _ladderLayer){
			isTouchingLadder = false;
		}

		var movingPlatform = go.GetComponent<MovingPlatformController>();
		if(movingPlatform){
			_activePlatform = null;
		}
    }

	public void IgnoreAttacks()
	{
		_ignoreAttacks = true;
	}

	public void EnableAttacks()
	{
		_ignoreAttacks = false;
	}

	private void OnDestroy()
	{
		controller2d.onTriggerEnterEvent -= OnControllerTriggerEnter;
		controller2d.onTriggerExitEvent -= OnControllerTriggerExit;
		controller2d.onTriggerStayEvent -= OnControllerTriggerStay;
        controller2d.onControllerCollidedEvent -= OnControllerCollided;

        // Removes the same handlers added in AddAnimationEventListener.
        for (int i = 0; i < _animationListeners.Length; i++) {
			_animationListeners[i].OnAttackThrow -= OnAttackAnimationThrow;
			_animationListeners[i].OnAttackEnd -= OnAttackEnd;
		}
	}
}
