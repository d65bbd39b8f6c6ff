/*
 * Walks a ground enemy each frame. OnUpdate reads both x positions and lets one of two checks turn
 * it depending on which side the hero is on. It then builds a step from direction and speed.
 * Raycasts from the collider's bottom front corner, shifted by that step, cancel the step when
 * there is no floor below or a platform ahead. The final step drives both the Speed animator float
 * and the translation.
 */
#define DEBUG_CC2D_RAYS

using System.Diagnostics;
using UnityEngine;

public class WalkingEnemy : Enemy {
    private const float _rayDistance = 6f;

    public float horizontalSpeed;
    public LayerMask platformMask = new LayerMask();

    protected Knight _hero;
    protected Transform _heroTransform;
    protected Vector2 _delta = Vector2.zero;
    protected float _heroX;
    protected BoxCollider2D _boxCollider;
    protected float _x;
    protected float _velocityX;
    /// <summary>
    /// Dead zone in x: in most cases the hero must be more than this far behind before the enemy
    /// turns.
    /// </summary>
    protected float _bufferX = 50;
    protected int _animSpeed;

    private float _animFrameSpeed;

    private Bounds _bounds;
    private Vector2 _raycastRightOrigin;
    private Vector2 _raycastLeftOrigin;
    private Vector2 _currentRaycastOrigin;
    private Vector2 _ray;
    private RaycastHit2D _raycastHit;

    protected override void OnAwake() {
        base.OnAwake();
        _hero = LevelManager.Instance.hero.GetComponent<Knight>();
        _boxCollider = GetComponent<BoxCollider2D>();
        _heroTransform = LevelManager.Instance.hero.transform;
        _animSpeed = Animator.StringToHash("Speed");
    }

    protected override void OnUpdate() {
        _velocityX = horizontalSpeed;
        _heroX = _heroTransform.position.x;
        _x = _transform.position.x;

        if (_hero.isAlive) {
            CheckPositionToAlivePlayer();
        } else {
            CheckPositionToDeadPlayer();
        }

        _delta.x = direction.x * _velocityX * Time.deltaTime;
        _animFrameSpeed = _delta.x > 0 ? _delta.x : _delta.x * -1;
        PositionRaycastOrigins();
        // CheckForWall reuses the origin that CheckForGround picks, so these calls must run in
        // this order, after the origins are placed.
        CheckForGround();
        CheckForWall();

        animator.SetFloat(_animSpeed, _animFrameSpeed);
        _transform.Translate(_delta);
    }

    protected void CheckPositionToAlivePlayer() {
        // With _bufferX 50 and _x 100 facing right, a hero at 40 triggers a turn but one at 60
        // does not. Speed is zeroed so the turning frame adds no step.
        if (_heroX < _x - _bufferX && isFacingRight ||
            _heroX > _x + _bufferX && !isFacingRight) {
            ChangeDirection();
            _velocityX = 0;
        }
    }

    protected void CheckPositionToDeadPlayer() {
        // Turns away from a dead hero: at once when facing a hero on the left, but only past
        // _bufferX when facing one on the right.
        if (_heroX < _x && !isFacingRight ||
            _heroX > _x + _bufferX && isFacingRight) {
            ChangeDirection();
            _velocityX = 0;
        }
    }

    protected void PositionRaycastOrigins() {
        _bounds = _boxCollider.bounds;
        _raycastLeftOrigin = new Vector2(_bounds.min.x, _bounds.min.y);
        _raycastRightOrigin = new Vector2(_bounds.max.x, _bounds.min.y);
    }

    protected void CheckForGround() {
        _currentRaycastOrigin = isFacingRight ? _raycastRightOrigin : _raycastLeftOrigin;
        // Probes where the front corner will be after this frame's step, so the enemy stops before
        // it walks off a ledge.
        _currentRaycastOrigin.x += _delta.x;
        _ray = new Vector2(_currentRaycastOrigin.x, _currentRaycastOrigin.y);

        DrawRay(_ray, -Vector2.up * _rayDistance, Color.yellow);

        _raycastHit = Physics2D.Raycast(_ray, -Vector2.up, _rayDistance, platformMask);
        if (!_raycastHit) StopWalking();
    }

    protected void CheckForWall() {
        _ray = new Vector2(_currentRaycastOrigin.x, _bounds.center.y);

        DrawRay(_ray, direction * _rayDistance, Color.red);

        _raycastHit = Physics2D.Raycast(_ray, direction, _rayDistance, platformMask);
        if (_raycastHit) StopWalking();
    }

    private void StopWalking() {
        _delta.x = 0;
        _velocityX = 0;
        _animFrameSpeed = 0;
    }

    [Conditional("DEBUG_CC2D_RAYS")]
    private void DrawRay(Vector3 start, Vector3 dir, Color color) {
        UnityEngine.Debug.DrawRay(start, dir, color);
    }
}
