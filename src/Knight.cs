/*
 * Controls a player character built on a platform-shooter controller and a ladder controller.
 * Awake caches sibling components and subscribes to their events, and each active frame feeds
 * input into whichever controller is current before passing speed and velocity on to the view and
 * audio components. Damage, poison, heal, kill and respawn change shared flags (isAlive,
 * isInvincible, isPoisoned, armor) and resize the box collider for standing, crouching or
 * crawling. SpawnTim starts a scripted mode that overrides input to walk toward a stored position,
 * then hands control back. Pause, resume and narrative events toggle isActive, and OnDestroy
 * removes every listener and delegate added in Awake.
 */
using SYSAZA.Menu;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PlayerLadderController2D), typeof(PlatformShooterController))]
public class Knight : LivingObject, IPoison
{
    private const float _throwDelay = .2f;
    /// <summary>
    /// Fixed crawl box size, used only by SetCrawlCollider; unlike the crouch size it cannot be
    /// changed in the inspector.
    /// </summary>
    private const float _crawlingColliderHeight = 120f;
    private const float _crawlingColliderWidth = 220f;

    public float spawnTimeOut = 2f;
    public ArmorStatus armor;
    public Projectile lancePrefab;
    public bool disableOnAwake;
    /// <summary>
    /// Seconds of invincibility and blinking started by Respawn, and by Stun when isTim is set.
    /// </summary>
    public float damageInvicibilityTimeOut = 1f;
    /// <summary>
    /// When set, Kill raises the TimTakeUp narrative event and returns early, and a boss fireball
    /// stun also grants timed invincibility.
    /// </summary>
    public bool isTim;

    /// <summary>
    /// Sizes are read live by SetCrouchCollider, but the matching offsets are computed once in
    /// Awake, so changing these at runtime alters the size without updating the offset.
    /// </summary>
    public float crouchingColliderHeight = 153f;
    public float crouchingColliderWidth = 115f;
    public CameraController2D cameraController;

    private BoxCollider2D _collider;

    private Transform _standingProjectilePoint;
    private Transform _crouchingProjectilePoint;

    /// <summary>
    /// Standing box values captured from the collider in Awake; every pose is computed relative to
    /// them.
    /// </summary>
    private Vector2 _standingColliderCenter;
    private float _standingColliderHeight;
    private float _standingColliderWidth;
    private float _crouchYOffset;
    private float _crouchXOffset;
    private float _crawlYOffset;
    private float _crawlXOffset;

    /// <summary>
    /// Target used by SetTimInput while _isRunningToJalmera is true; set only by SpawnTim.
    /// </summary>
    private Vector3 _jalmeraPosition;
    private bool _isRunningToJalmera = false;

    public bool isFacingRight { get; private set; }

    public bool isCrouching { get; private set; }

    public bool isGrounded { get; private set; }

    public bool isActive { get; private set; }

    public bool isPoisoned { get; private set; }

    public bool hasPickedUpArmor { get; private set; }

    public bool readyToSwitchToTim { get; private set; }

    public PlatformShooterController platformShooterController { get; private set; }

    public PlayerLadderController2D ladderController { get; private set; }

    public GameObject view{ get; private set; }

    public KnightInput input { get; private set; }

    public PlayerController2D controller { get; private set; }

    public KnightViewController viewController { get; private set; }

    public KnightAudioController audioController { get; private set; }

    /// <summary>
    /// Incremented once per Kill call that gets past the isAlive guard.
    /// </summary>
    public int timesDied { get; private set; }

    #region Initialization

    //---------------------------------------------------
    //  Setup  --->  Awake  --->  Init  
    //---------------------------------------------------

    private void Awake()
    {
        hasPickedUpArmor = false;
        _isRunningToJalmera = false;

        armor = ArmorStatus.Off;

        // CacheComponents must run first because the following setup steps read view, _collider
        // and both controllers.
        CacheComponents();
        SetupProjectilePoints();
        SetupStandCrouchCrawlVars();
        SubscribeToDelegates();

        Events.instance.AddListener<NarrativeEvent>(OnNarrativeEvent);
        Events.instance.AddListener<GamePauseEvent>(OnGamePause);
        Events.instance.AddListener<GameResumeEvent>(OnGameResume);

        // Input starts disabled; EnableControl, or the EagleDropOff narrative event that calls it,
        // turns it on.
        input.DisableInput();
    }

    /// <summary>
    /// The first child of this transform is stored as view, and SetupProjectilePoints searches only
    /// its direct children.
    /// </summary>
    private void CacheComponents()
    {
        // Get instances
        view = transform.GetChild(0).gameObject;
        _collider = gameObject.GetComponent<BoxCollider2D>();
        audioController = gameObject.GetComponent<KnightAudioController>();
        viewController = gameObject.GetComponent<KnightViewController>();
        ladderController = gameObject.GetComponent<PlayerLadderController2D>();
        platformShooterController = gameObject.GetComponent<PlatformShooterController>();
        input = gameObject.GetComponent<KnightInput>();
    }

    private void SetupProjectilePoints()
    {
        // Matches by exact name; if two children share a name, the later one wins.
        foreach (Transform child in view.transform)
        {
            if (child.name == "Standing Projectile Point")
            {
                _standingProjectilePoint = child;
            }
            else if (child.name == "Crouching Projectile Point")
            {
                _crouchingProjectilePoint = child;
            }
        }

        // A missing point is only logged, and setup continues.
        if (!_standingProjectilePoint || !_crouchingProjectilePoint)
        {
            Debug.LogError("Missing Projectile Point in Knight Controller", this);
        }
    }
    private void SetupStandCrouchCrawlVars()
    {
        _standingColliderCenter = _collider.offset;
        _standingColliderHeight = _collider.size.y;
        _standingColliderWidth = _collider.size.x;

        // Lowering the center by half the height difference keeps the bottom edge in place, e.g. a
        // standing height of 200 and crouch height of 153 give 23.5, so the bottom stays at center
        // minus 100.
        _crouchYOffset = (_standingColliderHeight - crouchingColliderHeight) / 2;
        // Applied with the facing sign in SetCrouchCollider, e.g. a standing width of 150 and
        // crouch width of 115 give 17.5, which keeps the rear edge where it was when standing.
        _crouchXOffset = (_standingColliderWidth - crouchingColliderWidth) / 2;

        _crawlYOffset = (_standingColliderHeight - _crawlingColliderHeight) / 2;
        // Zero keeps the crawl box centered horizontally, so it does not need updating when the
        // direction flips.
        _crawlXOffset = 0f;
    }

    private void SubscribeToDelegates()
    {
        // Every subscription here has a matching removal in RemoveDelegates.
        platformShooterController.OnDirectionEvent += OnDirectionChange;
        platformShooterController.OnGroundEvent += OnGroundChange;
        platformShooterController.OnCrouchEvent += OnCrouchChange;
        platformShooterController.OnShootEvent += OnAttack;
        platformShooterController.OnAttackThrow += OnAttackThrow;
        platformShooterController.OnPickupEvent += OnPickup;
        // Two OnClimbedOnLadder overloads exist; the language binds the one whose parameters match
        // this event's delegate type.
        platformShooterController.OnLadderEvent += OnClimbedOnLadder;
        ladderController.OnClimbedOffLadder += OnClimbedOffLadder;
        ladderController.OnJumpedOffLadder += OnJumpedOffLadder;
    }

    void Start()
    {
        // Init runs before the optional deactivation, so a hidden character still has its state
        // initialized.
        Init();

        if (disableOnAwake)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Called from Start and Respawn; it resets the flags, makes the platform controller current
    /// again (leaving ladder mode) and restores the standing box.
    /// </summary>
    void Init()
    {
        isFacingRight = true;
        isAlive = true;
        isActive = true;
        isInvincible = false;
        isPoisoned = false;

        // Receives armor as it is at the time of the call; Respawn sets it Off first.
        viewController.Init(armor);

        controller = platformShooterController;
        controller.Init();
        SetStandingCollider();
    }

    public void EnableInput()
    {
        isActive = true;
    }

    public void DisableInput()
    {
        isActive = false;
    }

    #endregion
    #region Update

    void Update()
    {
        // Inactive frames skip everything, including input polling and controller movement.
        if (!isActive)
        {
            return;
        }

        input.UpdateInput();

        // UpdateInput returns early while overrideInput is set, so SetTimInput supplies this
        // frame's input instead.
        if(_isRunningToJalmera)
        {
            SetTimInput();
            platformShooterController.IgnoreAttacks();
        }
        else 
        {
            platformShooterController.EnableAttacks();
        }

        // The controller is updated before the isAlive check, so a dead character keeps moving;
        // only the view and audio updates stop.
        controller.UpdateController(input);

        if (!isAlive)
        {
            return;
        }

        viewController.SetAnimationSpeed( controller.speed );

        // Grounded frames end after footsteps; airborne frames drive jump progress and the flying
        // sound.
        if (isGrounded)
        {
            audioController.PlayFootstepSound(controller.speed);
            return;
        }

        viewController.SetJumpProgress( controller.velocity );
        audioController.PlayFlyingSound(controller.velocity.y);
    }

    private void DestroyArmor()
    {
        armor = ArmorStatus.Off;
        viewController.SetArmorView( armor );
        Events.instance.Raise(new VfxEvent(VFX.ArmorExplode, transform.position, transform));
    }

    /// <summary>
    /// Armor absorbs a whole hit without touching hitPoints, e.g. at 1 hitPoint with armor on the
    /// first hit removes the armor and the second brings hitPoints to 0 and kills.
    /// </summary>
    public override void Damage(int damage, GameObject instigator)
    {
        if (!isAlive || isInvincible)
        {
            return;
        }

        platformShooterController.StopAttacking();

        if (armor == ArmorStatus.On)
        {
            DestroyArmor();
            Events.instance.Raise(new PlayerDamageEvent(gameObject));
            audioController.PlayDamageSound(true);
        }
        else
        {
            hitPoints -= damage;
            Events.instance.Raise(new PlayerDamageEvent(gameObject));
            audioController.PlayDamageSound(false);

            if (hitPoints <= 0)
            {
                Kill(instigator);
            }
        }

        // Runs after either branch, even when the hit just killed the character.
        if(WasBossFireball(instigator))
        {
            cameraController.Shake(50f, 4f, 0.3f);
            Stun(instigator);
        }

        AC.KickStarter.mainCamera.Shake(0.1f, 1f, true);
    }
    #endregion

    public void EnableSuperJumping()
    {
        platformShooterController.SetSuperJump(1450);
        platformShooterController.SetHorizontalVelocity(550f);
        platformShooterController.hasWeapon = true;
    }

    private bool WasBossFireball(GameObject ob)
    {
        // Returns false when the instigator has no FireBallProjectile component.
        FireBallProjectile fireBall = ob.GetComponent<FireBallProjectile>();

        if(fireBall && fireBall.bossFireball)
        {
            return true;
        }

        return false;
    }

    private void Stun(GameObject instigator)
    {
        Vector3 pos = transform.position;
        // Pushes the character 80 units away from the instigator, e.g. with the instigator at x
        // 100 and the character at 150 it moves to 230; equal x values push left.
        float offset = instigator.transform.position.x < pos.x ? 80f : -80f;
        transform.position = new Vector3(pos.x + offset, pos.y, pos.z);

        // Only Tim gains invincibility from a stun.
        if(isTim)
        {
            isInvincible = true;
            StartCoroutine("InvincibleCoroutine");
        }
    }

    public void Poison(GameObject instigator)
    {
        if (isPoisoned || isInvincible)
        {
            return;
        }

        // Armor turns poison into a 1-point hit, which removes the armor instead of causing
        // crawling.
        if (armor == ArmorStatus.On)
        {
            Damage(1, instigator);
            return;
        }

        isPoisoned = true;
        // Clearing isCrouching makes throws use the standing point and stops direction changes
        // from applying the crouch box over the crawl box.
        isCrouching = false;

        platformShooterController.SetCrawling(true);
        SetCrawlCollider();

        viewController.SetPoisoned(true);

        Events.instance.Raise(new PlayerPoisonEvent(gameObject));
    }

    public void Heal()
    {
        // Must come before OnCrouchChange, which ignores calls while isPoisoned is still true; the
        // collider is then matched to the controller's crouch state.
        ClearPoisonEffects();

        if(platformShooterController.isCrouching)
        {
            OnCrouchChange(true);
        }
        else
        {
            OnCrouchChange(false);
        }

        // Raised even when the character was not poisoned.
        Events.instance.Raise(new PlayerHealEvent(gameObject));
    }

    public void SetReadyToSwitchToTim()
    {
        readyToSwitchToTim = true;
    }

    public override void Kill(GameObject killer)
    {
        // Guards against double counting timesDied and raising repeated death events.
        if (!isAlive)
        {
            return;
        }

        isAlive = false;
        timesDied++;
        
        controller.DisableInput();

        audioController.PlayKillSound();

        // Tim skips armor removal and the death or respawn event, and isActive false stops Update
        // entirely.
        if (isTim)
        {
            viewController.Kill(killer, isInvincible);
            Events.instance.Raise(new NarrativeEvent(NarrativeEvents.TimTakeUp, transform.position));
            isActive = false;
            return;
        }

        if(armor == ArmorStatus.On)
        {
            DestroyArmor();
        }

        viewController.Kill(killer, isInvincible);

        // A killer with a DeathTrigger that has a spawn point raises the death event at once with
        // that point; otherwise the event waits for landing and uses the current position.
        DeathTrigger deathTrigger = killer.GetComponent<DeathTrigger>();
        if (deathTrigger != null && deathTrigger.spawnPoint != null)
        {
            Events.instance.Raise(new PlayerDeathEvent(gameObject, deathTrigger.spawnPoint.position));
        }
        else
        {
            StartCoroutine("WaitUntilGroundedToRaiseDeathEvent");
        }
    }

    private IEnumerator WaitUntilGroundedToRaiseDeathEvent()
    {
        // Polls once per frame; isGrounded is updated through OnGroundChange.
        while (!isGrounded)
            yield return null;

        Events.instance.Raise(new PlayerDeathEvent(gameObject, transform.position));
    }

    private void ClearPoisonEffects()
    {
        isPoisoned = false;
        viewController.SetPoisoned(false);
        platformShooterController.SetCrawling(false);
    }

    public void Respawn(Vector3 spawnPoint)
    {
        if (!isFacingRight)
        {
            OnDirectionChange(true);
        }

        // May return early if still poisoned or shooting, but Init below calls SetStandingCollider
        // anyway, so the character always respawns standing.
        OnCrouchChange(false);
        ClearPoisonEffects();

        // Keeps the current z so depth ordering does not change.
        transform.position = new Vector3(spawnPoint.x, spawnPoint.y, transform.position.z);
        armor = ArmorStatus.Off;

        Init();

        isInvincible = true;
        // Stopping by name first prevents an earlier timer from clearing isInvincible too soon.
        StopCoroutine("InvincibleCoroutine");
        StartCoroutine("InvincibleCoroutine");

        Events.instance.Raise(new PlayerRespawnEvent(gameObject));
    }

    /// <summary>
    /// Puts armor on and makes the character invincible while input is overridden; Update then
    /// calls SetTimInput each frame until the target is reached.
    /// </summary>
    public void SpawnTim(Vector3 spawnPoint, Vector3 jalmeraPosition)
    {
        _jalmeraPosition = jalmeraPosition;
        isActive = true;

        input.DisableInput();
        input.overrideInput = true;

        PutArmorOn();
        transform.position = spawnPoint;

        isInvincible = true;
        _isRunningToJalmera = true;
    }

    private void SetTimInput()
    {
        float x = transform.position.x;
        // Cleared every frame so no jump or attack is requested during the run.
        input.actions.Clear();

        if(_jalmeraPosition.x < x)
        {
            input.SetX(-1f);
        }
        else
        {
            input.SetX(1f);
        }

        // Arrival window of 10 units on each side, e.g. with the target at x 500 control returns
        // once x is between 490 and 510.
        const float _errorMagic = 10f;
        /* adjust if x position for Tim is between Jalmera's x + errorMagin and x - errorMargin */
        if(x > _jalmeraPosition.x - _errorMagic && x < _jalmeraPosition.x + _errorMagic )
        {
            // On arrival the flags are cleared, TimReadyToFight is raised and real input is
            // re-enabled.
            _isRunningToJalmera = false;
            Events.instance.Raise(new NarrativeEvent(NarrativeEvents.TimReadyToFight, transform.position));
            isInvincible = false;

            input.SetX(0);
            input.overrideInput = false;
            input.EnableInput();
        }
    }

    /// <summary>
    /// Changing controller changes which component Update drives on the next frame.
    /// </summary>
    private void OnClimbedOffLadder(bool shouldTransition)
    {
        controller = platformShooterController;
        viewController.ClimbOffLadder(shouldTransition);
    }

    private void OnClimbedOnLadder()
    {
        viewController.ClimbOnLadder();
    }

    private IEnumerator InvincibleCoroutine()
    {
        // The blink lasts as long as the wait, so the visual ends when invincibility does.
        viewController.Blink(damageInvicibilityTimeOut);
        yield return new WaitForSeconds(damageInvicibilityTimeOut);
        isInvincible = false;
    }

    private void OnGroundChange(bool grounded)
    {
        isGrounded = grounded;
        audioController.PlayJumpLandSound(grounded);
        viewController.SetGrounded(grounded);
    }

    private void OnDirectionChange(bool facingRight)
    {
        isFacingRight = facingRight;
        viewController.ChangeDirection();

        // The crouch X offset depends on the facing sign, so the crouch box is rebuilt on a flip;
        // the crawl box has a zero X offset and needs no rebuild.
        if (isCrouching)
        {
            SetCrouchCollider();
        }
    }

    private void OnCrouchChange(bool crouching)
    {
        // Ignored while poisoned so the crawl box stays, and while shooting.
        if (isPoisoned || platformShooterController.isShooting)
        {
            return;
        }

        isCrouching = crouching;

        if (crouching)
        {
            SetCrouchCollider();
        }
        else
        {
            SetStandingCollider();
        }

        viewController.SetCrouching(isCrouching);
    }

    private void SetStandingCollider()
    {
        _collider.size = new Vector2(_standingColliderWidth, _standingColliderHeight);
        _collider.offset = _standingColliderCenter;
    }

    private void SetCrawlCollider()
    {
        _collider.size = new Vector2(_crawlingColliderWidth, _crawlingColliderHeight);
        int faceDirection = isFacingRight ? 1 : -1;
        _collider.offset = new Vector2(
            _standingColliderCenter.x + (_crawlXOffset * faceDirection),
            _standingColliderCenter.y - _crawlYOffset);
    }

    private void SetCrouchCollider()
    {
        _collider.size = new Vector2(crouchingColliderWidth, crouchingColliderHeight);
        int faceDirection = isFacingRight ? 1 : -1;
        _collider.offset = new Vector2(
            _standingColliderCenter.x - (_crouchXOffset * faceDirection),
            _standingColliderCenter.y - _crouchYOffset);
    }

    private void OnAttack(bool isAttacking)
    {
        // Attacks are silent and throw nothing during the scripted run.
        if(_isRunningToJalmera)
        {
            return;
        }

        viewController.SetAttacking(isAttacking);
        if (isAttacking)
        {
            audioController.PlayThrowSound();
        }
    }

    private void OnAttackThrow()
    {
        if (_isRunningToJalmera)
        {
            return;
        }

        // Direction vector passed to the projectile's Init; the spawn rotation comes from the
        // projectile point.
        Vector2 rotation = isFacingRight ? Vector2.right : -Vector2.right;
        Transform projectilePoint = isCrouching ? _crouchingProjectilePoint : _standingProjectilePoint;
        Projectile lance = lancePrefab.Spawn(projectilePoint.position, projectilePoint.rotation);
        lance.Init(gameObject, rotation);

        // Try to set the sound effect
        LanceProjectile lanceComponent = lance.GetComponent<LanceProjectile>();
        // Sounds are assigned only when the spawned object has a LanceProjectile component.
        if (lanceComponent != null) lanceComponent.lanceSounds = audioController.lanceSounds;
    }

    private void OnClimbedOnLadder(Collider2D ladderCollider, bool enterFromTop)
    {
        ladderController.SetLadderCollider(ladderCollider);
        controller = ladderController;
        viewController.ClimbOnLadder();
    }

    private void OnJumpedOffLadder()
    {
        controller = platformShooterController;
        viewController.JumpOffLadder();
    }

    /// <summary>
    /// Pickup 0 gives armor if none is worn and 2 heals; any other value only stops attacking.
    /// </summary>
    private void OnPickup(int pickup)
    {
        platformShooterController.StopAttacking();

        switch (pickup)
        {
            case 0:
                if (armor == ArmorStatus.Off)
                {
                    audioController.PlayArmorPickupSound();
                    PutArmorOn();
                }
                break;
            case 2:
                Heal();
                break;
        }
    }

    /// <summary>
    /// Wearing armor also turns on the weapon flag on the platform controller.
    /// </summary>
    public void PutArmorOn()
    {
        hasPickedUpArmor = true;
        armor = ArmorStatus.On;
        viewController.SetArmorView(armor);
        platformShooterController.hasWeapon = true;
    }

    public void EnableControl()
    {
        // Cancels a pending deactivation so it cannot turn the character off after control is
        // given back.
        StopCoroutine("SetActiveFalseWhenGrounded");
        input.EnableInput();
        isActive = true;
    }

    public void DisableControl()
    {
        input.DisableInput();

        // In mid-air isActive stays true until landing, so Update keeps running the controller
        // with input disabled.
        if(platformShooterController.isGrounded)
        {
            isActive = false; 
        }
        else
        {
            StartCoroutine("SetActiveFalseWhenGrounded");
        }
    }

    private IEnumerator SetActiveFalseWhenGrounded()
    {
        while (!platformShooterController.isGrounded)
        {
            yield return null;
        }
        isActive = false;
    }

    private void OnNarrativeEvent(NarrativeEvent e)
    {
        if (e.name == NarrativeEvents.EagleDropOff)
        {
            EnableControl();
        }
    }

    private void OnGamePause(GamePauseEvent e)
    {
        isActive = false;
    }
    private void OnGameResume(GameResumeEvent e)
    {
        // Sets isActive true whatever it was before the pause.
        isActive = true;
    }

    void OnDestroy()
    {
        RemoveEventListeners();
        RemoveDelegates();
    }

    private void RemoveEventListeners()
    {
        Events.instance.RemoveListener<NarrativeEvent>(OnNarrativeEvent);
        Events.instance.RemoveListener<GamePauseEvent>(OnGamePause);
        Events.instance.RemoveListener<GameResumeEvent>(OnGameResume);
    }

    private void RemoveDelegates()
    {
        platformShooterController.OnDirectionEvent -= OnDirectionChange;
        platformShooterController.OnGroundEvent -= OnGroundChange;
        platformShooterController.OnCrouchEvent -= OnCrouchChange;
        platformShooterController.OnShootEvent -= OnAttack;
        platformShooterController.OnAttackThrow -= OnAttackThrow;
        platformShooterController.OnPickupEvent -= OnPickup;
        platformShooterController.OnLadderEvent -= OnClimbedOnLadder;
        ladderController.OnClimbedOffLadder -= OnClimbedOffLadder;
        ladderController.OnJumpedOffLadder -= OnJumpedOffLadder;
    }
}
