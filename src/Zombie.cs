/*
 * Keeps this enemy invisible until the hero first touches it, then shows it and plays its Spawn
 * animation. A coroutine waits for that state to end, plus 0.3 seconds, before activating it, and
 * only after that do touches deal 1 damage.
 */
using System.Collections;
using UnityEngine;

public class Zombie : WalkingEnemy {
    private int _animSpawn;
    private SpriteRenderer _renderer;
    private bool _startedSpawning;
    private bool _finishedSpawning;

    protected override void OnAwake() {
        base.OnAwake();
        _startedSpawning = false;
        _renderer = view.GetComponent<SpriteRenderer>();
        _renderer.enabled = false;
        _animSpawn = Animator.StringToHash("Spawn");
    }

    private IEnumerator SpawnCoroutine() {
        yield return null;
        while (animator.GetCurrentAnimatorStateInfo(0).IsName("Spawn")) {
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);
        _finishedSpawning = true;
        _isActive = true;
        isAlive = true;
    }

    protected override void OnHeroCollision(Knight knight) {
        if (!_startedSpawning) {
            _startedSpawning = true;
            animator.Play(_animSpawn);
            StartCoroutine(SpawnCoroutine());
            _renderer.enabled = true;
        } else if (_finishedSpawning) {
            knight.Damage(1, gameObject);
        }
    }
}
