/*
 * Runs a stationary shooting enemy. On awake it caches the hero, records its own x and the spawn
 * point offset, activates, and attaches a looping sound. Each update, while the hero is alive and
 * within 2000 units horizontally, it counts frames down to the next shot. It also turns to face
 * the hero with a 50-unit buffer, mirrors the spawn point, and starts Shoot when the count reaches
 * zero. Kill stops a shot in progress.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Plant : Enemy 
{
    private const float _bufferX = 50f;
    private const float _awakeDistance = 2000f;
    
    public Projectile projectilePrefab;
	public Transform spawnPoint;

    public float fireRate = 0.3f;
    public int minDelayFrames = 15;
    public int maxDelayFrames = 60;
    
    private float _x;
    private Knight _hero;
    private Transform _heroTransform;
    private float _heroX;
    private bool _isShooting;
    private int _framesUntilShoot;
    private Vector3 _spawnPointPos;
    private float _spawnPointX;
    public GameObject seaMonsterSoundsPrefab;
    
	private ManagedSound _managedSound;

    protected override void OnAwake()
    {
        base.OnAwake();
        var hero = LevelManager.Instance.hero;
        _hero = hero.GetComponent<Knight>();
        _heroTransform = hero.transform;
        // This x is recorded once and used for facing, while the range check reads the live
        // position.
        _x = transform.position.x;
        _spawnPointPos = spawnPoint.localPosition;
        _spawnPointX = _spawnPointPos.x;
        // Unlike the base default, the plant is active from the start.
        _isActive = true;



        var soundsParentObject = seaMonsterSoundsPrefab.Spawn();
        soundsParentObject.transform.parent = transform;
        // The sound object is parented and zeroed so it follows the plant. Playback starts after 2
        // s.
        soundsParentObject.transform.localPosition = Vector3.zero;
        _managedSound = soundsParentObject.GetComponentInChildren <ManagedSound>();
        _managedSound.PlayDelayed( 2.0f );

        soundsParentObject.GetComponentInChildren <TwoDSoundControlRelativeToCharacter>().ReInit( seaMonsterSoundsPrefab );
	}

    private IEnumerator Shoot()
    {
        _isShooting = true;

        // With fireRate 0.3, the bullet spawns 0.15 s in, and the shot ends 0.15 s later.
        yield return new WaitForSeconds(fireRate / 2f);

        Projectile bullet = projectilePrefab.Spawn(spawnPoint.position, spawnPoint.rotation);
        bullet.Init(gameObject, direction);
        yield return new WaitForSeconds(fireRate / 2f);
        // Integer Random.Range gives minDelayFrames up to maxDelayFrames - 1, which is 15 to 59 by
        // default.
        _framesUntilShoot = Random.Range(minDelayFrames, maxDelayFrames);
        _isShooting = false;
    }

    protected override void OnUpdate()
    {
        if(!_hero.isAlive) return;
        _heroX = _heroTransform.position.x;
        if (Mathf.Abs(_transform.position.x - _heroX) <= _awakeDistance)
        {
            // Seeds the countdown when it is zero or below, such as on the first frame in range or
            // the frame after a shot begins.
            if(_framesUntilShoot <= 0)
            {
                _framesUntilShoot = Random.Range(minDelayFrames, maxDelayFrames);
            }

            if (_heroX < _x - _bufferX && isFacingRight || _heroX > _x + _bufferX && !isFacingRight)
            {
                ChangeDirection();
                // The spawn point's x is negated when facing right, so local x 30 becomes -30 and
                // returns to 30 when facing left.
                var spawnPointX = isFacingRight ? _spawnPointX * -1f : _spawnPointX;
                spawnPoint.localPosition = new Vector3(spawnPointX, _spawnPointPos.y, _spawnPointPos.z);
            }

            // Counting pauses during a shot and while the hero is poisoned.
            if (!_isShooting && !_hero.isPoisoned)
            {
                _framesUntilShoot--;

                // Fires only on the frame the count reaches exactly zero.
                if (_framesUntilShoot == 0)
                {
                    StartCoroutine("Shoot");
                }
            }
        }

        // Restarts the sound with a 0.5 fade whenever it stops, whether or not the hero is in
        // range.
        if (_managedSound.isActiveAndEnabled == true) {

            if (_managedSound.source.isPlaying == false) {

                _managedSound.PlayAndFade (0.5f);
            }
        }

    }

    public override void Kill(GameObject killer)
    {
        // Stopped by name to match the string used in StartCoroutine.
        StopCoroutine("Shoot");
        base.Kill(killer);
    }
}
