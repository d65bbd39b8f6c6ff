/*
 * Runs a boss that loops through flying in to an attack spot, shooting fireballs and flying out.
 * Activate sets the first spot and calls AnimateIn, whose tween completion starts the Attack
 * coroutine. Attack ends in AnimateOut, whose completion goes through Idle to pick a spot near the
 * hero and call AnimateIn again. _isActive gates this loop: Stop clears it, halts the coroutine
 * and kills tweens, and player death, respawn and narrative events stop, resume or end the fight.
 * Damage lowers hit points but never below a floor.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Dragon : Enemy
{
    private const float _locationXOffset = 4000f;
    private const float _locationYOffsetRange = 400f;
    private const int _minHitPoints = 5;

    public delegate void IdleCallBack();

    public Projectile splittingThreePrefab;
    public Projectile splittingFivePrefab;
    public Projectile splittingAreYouKiddingMePrefab;
    public Projectile fireballPrefab;
    public Transform[] beacons;
    public AttackLocation[] attackLocations;
    public Transform fireballSpawnPoint;
    public Transform leftWall;
    public Transform rightWall;
    public CameraController2D cameraController;

    private DragonViewController _viewController;
    private AttackLocation _curLocation;
    private Vector3 _curLocationOffset;
    private Transform _heroTransform;
    private DragonState _state;
    private float _delay;
    private bool _hasBossFightBegan = false;

    private Projectile[] _fireballPrefabs;
    private int _shotsFired;
    private AttackLocation _prevAttackLocation;
    private int _sameLocationCounter;

	public ManagedSound dragonBreath;
    
    protected override void OnAwake()
    {
        points = 100;

        // ShootFireball draws from this array after the first three shots, and repeated entries
        // weight the draw. The five-way split fills three of the seven indices Random.Range can
        // return.
        _fireballPrefabs = new[]
        {
            fireballPrefab, 
            splittingThreePrefab, 
            splittingThreePrefab, 
            splittingFivePrefab,
            splittingFivePrefab, 
            splittingFivePrefab,
            splittingAreYouKiddingMePrefab, 
            fireballPrefab
        };

        _transform = transform;
        _viewController = new DragonViewController(gameObject);

        Events.instance.AddListener<NarrativeEvent>(OnNarrativeEvent);
        Events.instance.AddListener<PlayerDeathEvent>(OnPlayerDeathEvent);
        Events.instance.AddListener<PlayerRespawnEvent>(OnPlayerRespawnEvent);
    }

    public void Activate()
    {
        _isActive = true;
        _hasBossFightBegan = true;
        _state = DragonState.Idle;
        _heroTransform = LevelManager.Instance.hero.transform;
        // AnimateIn reads _curLocation, so a spot must be set before it runs.
        SetAttackLocation(0);

        AnimateIn();
    }

    void SetState(DragonState newState)
    {
        if(!_isActive) return;
        
    }

    private int FindClosestBeacon()
    {
        var dist = 0f;
        var closest = 0;

        var heroPos = (Vector2)_heroTransform.position;
        for (var i = 0; i < beacons.Length; i++)
        {
            var d = Vector2.Distance(heroPos, beacons[i].position);
            // The i == 0 check seeds dist with the first beacon. With no beacons the method
            // returns 0.
            if (i == 0 || d < dist)
            {
                dist = d;
                closest = i;
            }
        }

        return closest;
    }

    void RandomizeAttackLocation(int beaconIndex)
    {
        // Each beacon owns two attack locations, 2i and 2i+1, chosen 50/50. Beacon 2 gives
        // location 4 or 5, so attackLocations needs twice as many entries as beacons.
        var attackLocationInt = beaconIndex * 2;
        attackLocationInt = Random.value > 0.5 ? attackLocationInt + 1: attackLocationInt;
        SetAttackLocation(attackLocationInt);
    }

    void SetAttackLocation(int attackLocationInt)
    {
        _prevAttackLocation = _curLocation;
        _curLocation = attackLocations[attackLocationInt];
        // _sameLocationCounter counts back-to-back repeats. When it reaches 2, the spot is
        // rerolled once near the hero, and that reroll can still return the same spot.
        if(_prevAttackLocation == _curLocation)
        {
            _sameLocationCounter++;
            if(_sameLocationCounter == 2)
            {
                RandomizeAttackLocation(FindClosestBeacon());
            }
        }
        else
        {
            _sameLocationCounter = 0;
        }
    }

    private void AnimateIn()
    {
        _state = DragonState.AnimatingIn;
        // The location's direction, cast to int, becomes the x of the facing vector.
        _viewController.ChangeDirection(new Vector2((int)_curLocation.direction, 0));
        // The dragon jumps to the off-screen point first so the tween flies it in from there.
        _transform.position = GetOffset();
        _delay = Random.Range (0.25f, 0.5f);
        // Movement, breath sound and rotation share one random delay so they start together.
        _transform.DOMove(_curLocation.position, 1.5f).SetDelay(_delay);
		dragonBreath.PlayDelayed( _delay );

        // The 2 s rotation outlasts the 1.5 s move, so Attack begins when the rotation ends. It is
        // started by name so Stop can end it with StopCoroutine("Attack").
        _transform.DORotate(new Vector3(0, 0, _curLocation.rotation), 2f)
            .SetDelay(_delay).OnComplete(()=> StartCoroutine("Attack"));
    }

    private void AnimateOut()
    {
        _state = DragonState.AnimatingOut;

        _delay = Random.Range(0.5f, 1.5f);
        _transform.DORotate(Vector3.zero, 2f).SetDelay(_delay);
        // Completion goes through Idle, which returns early when the dragon is inactive.
        _transform.DOMove(GetOffset(), 3f).SetDelay(_delay)
            .OnComplete(()=> { Idle(AnimateIn); });
    }

    private void Idle(IdleCallBack callback)
    {
        if(!_isActive) return;
        _state = DragonState.Idle;
        RandomizeAttackLocation(FindClosestBeacon());
        callback();
    }

    private IEnumerator Attack()
    {
        _state = DragonState.Attacking;
        // Integer Random.Range excludes its max, so totalAttacks is 1 or 2. The <= loop then fires
        // 2 or 3 shots.
        var totalAttacks = Random.Range(1, 3);
        var curAttack = 0;
        
        while (curAttack <= totalAttacks)
        {
            yield return new WaitForSeconds(Random.Range(1f, 2f));
            ShootFireball();
            curAttack++;
            yield return new WaitForSeconds(Random.Range(.5f, 1f));
        }

        AnimateOut();
    }

    private Vector3 GetOffset()
    {
        // The pass starts and ends 4000 units beside the spot, at the same y. A direction that
        // casts to 1 gives x minus 4000, and one that casts to -1 gives x plus 4000.
        return new Vector3(_curLocation.position.x - (_locationXOffset * (int)_curLocation.direction), _curLocation.position.y);
    }

    private void ShootFireball()
    {
        // The first three shots use index 0. After that the integer max is exclusive, so the index
        // runs from 0 to Length - 2.
        var projectileIndex = _shotsFired < 3 ? 0 : Random.Range(0, _fireballPrefabs.Length - 1);
        var fireball = _fireballPrefabs[projectileIndex].Spawn(fireballSpawnPoint.position, Quaternion.identity);
        fireball.Init(gameObject, _viewController.GetDirection());
        _shotsFired++;
        cameraController.Shake(5f, 0.2f);
    }

    public override void Damage(int damage, GameObject inistigator)
    {
        // Hit points stop at _minHitPoints: 6 hit points taking 3 damage leave 5. Kill is never
        // called here, but every hit raises a damage event with the new value and 500 score.
        hitPoints = Mathf.Max(_minHitPoints, hitPoints - damage);
        Events.instance.Raise(new BossDamageEvent(gameObject, hitPoints));
        Events.instance.Raise(new ScoreEvent(500));
    }

    void OnPlayerDeathEvent(PlayerDeathEvent e)
    {
        Stop();
    }

    void OnPlayerRespawnEvent(PlayerRespawnEvent e)
    {
        // Respawns before Activate, or after SwitchToTim, are ignored.
        if(!_hasBossFightBegan) return;
        _isActive = true;
        // A dragon caught mid-pass flies out first, while an idle one picks a new spot and flies
        // straight in.
        if(_state != DragonState.Idle)
        {
            AnimateOut();
        }
        else
        {
            Idle(AnimateIn);
        }
    }

    void OnNarrativeEvent( NarrativeEvent e  )
    {
        if( e.name == NarrativeEvents.SwitchToTim )
        {
            Stop();
            // Clearing the flag makes later respawns do nothing until TimReadyToFight calls
            // Activate again.
            _hasBossFightBegan = false;
        }
        else if ( e.name == NarrativeEvents.TimReadyToFight )
        {
            Activate();
            
        }
        else if ( e.name == NarrativeEvents.TimTakeUp )
        {
            Stop();
            // Only the respawn listener is removed here, so no later respawn restarts the loop.
            // The other listeners stay until OnDestroy.
            Events.instance.RemoveListener<PlayerRespawnEvent>(OnPlayerRespawnEvent);
        }
    }

    private void Stop()
    {
        _isActive = false;
        StopCoroutine("Attack");
        // Passing false kills the tweens without completing them, so their OnComplete callbacks
        // that start Attack or Idle don't run.
        DOTween.Kill(_transform, false);
    }

	void OnDestroy()
    {
        // Tweens on the transform are killed so none keeps driving or calling back into this
        // object.
        DOTween.Kill(_transform, false);
        Events.instance.RemoveListener<NarrativeEvent>(OnNarrativeEvent);
        Events.instance.RemoveListener<PlayerDeathEvent>(OnPlayerDeathEvent);
        Events.instance.RemoveListener<PlayerRespawnEvent>(OnPlayerRespawnEvent);
    }
}
