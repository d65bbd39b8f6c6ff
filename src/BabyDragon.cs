/*
 * Drives a flying enemy that takes its input from BabyDragonAI each frame, passes it to a
 * FlyingPlayerController, and then turns to face the hero. The controller's land and take-off
 * events play BabyDragonView animations, and its attack event spawns a fireball turned toward the
 * hero. All three subscriptions made in OnAwake are removed in OnDestroy.
 */
using UnityEngine;

public class BabyDragon : Enemy 
{
    public FireBallProjectile fireBallPrefab;
    public Transform projectileSpawnPoint;
    
    /// <summary>
    /// The hero must be more than this many units past the dragon, on the side it isn't facing,
    /// before the dragon turns.
    /// </summary>
    private const float _bufferX = 50f;

    private BabyDragonAI _input;
    private BabyDragonView _viewController;
    private FlyingPlayerController _controller;
    private Transform _heroTransform;

    private float _heroX;
    private float _x;
    
    protected override void OnAwake()
    {
        base.OnAwake();
        
        var hero = LevelManager.Instance.hero;
        _heroTransform = hero.transform;
        
        _input = GetComponent<BabyDragonAI>();
        _input.HeroTransform = _heroTransform;
        _controller = GetComponent<FlyingPlayerController>();
        _viewController = GetComponent<BabyDragonView>();
        
        _controller.OnLandEvent += _viewController.Land;
        _controller.OnTakeOffEvent += _viewController.TakeOff;
        _controller.OnAttackEvent += OnAttack;
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        // Enemy.OnAwake leaves the enemy facing left, so this one ChangeDirection makes the dragon
        // start facing right.
        _isActive = true;
        
        ChangeDirection();
    }

	protected override void OnUpdate()
	{
		// Input is refreshed first so the controller reads this frame's values.
		_input.UpdateInput();
		_controller.UpdateController(_input);

	    FaceHero();
	}

    void FaceHero()
    {
        _heroX = _heroTransform.position.x;
        _x = _transform.position.x;

        // Example: a dragon at x 100 that faces right turns only once the hero is below x 50.
        if ((_heroX < _x - _bufferX && isFacingRight) || (_heroX > _x + _bufferX && !isFacingRight))
        {
            ChangeDirection();
        }
    }

    void OnAttack(bool attacking)
    {
        if (attacking)
        {
            // This gives the hero's position in the dragon's local space. SignedAngle against the
            // facing vector gives the turn in degrees: facing right with the hero straight above
            // locally gives 90. That angle is added on top of the dragon's own rotation.
            var targetDir = _transform.InverseTransformPoint(_heroTransform.position);
            var forward = isFacingRight ? Vector2.right : -Vector2.right;
            var angle = Vector2.SignedAngle(forward, targetDir);
            var curRot = _transform.rotation;
            var fireball = fireBallPrefab.Spawn(
                projectileSpawnPoint.position, 
                curRot * Quaternion.Euler(0f, 0f, angle)
            );
            // The fireball gets the facing direction, while its rotation carries the aim.
            fireball.Init(gameObject, direction);
        }
    }

    void OnDestroy()
    {
        _controller.OnLandEvent -= _viewController.Land;
        _controller.OnTakeOffEvent -= _viewController.TakeOff;
        _controller.OnAttackEvent -= OnAttack;
    }
}
