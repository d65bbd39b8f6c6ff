/*
 * Makes a pickup fall when Drop is called, moving it down by dropSpeed each frame. Each frame it
 * casts evenly spaced downward rays from its inset collider bottom until one hits terrainMask. It
 * then either recycles itself if the hit object has a DeathTrigger, or snaps onto the hit point.
 */
using UnityEngine;
using System.Collections;

public class DroppableItemPickup : ItemPickup {
    /// <summary>
    /// Lowest allowed skin width, and the margin used when checking whether rays are too short to
    /// be worth casting.
    /// </summary>
    private const float _skinWidthFloatFudgeFactor = 0.001f;

    public LayerMask terrainMask = 0;
    public float dropSpeed = 2f;

    [Range(2, 5)]
    public int totalVerticalRays = 3;

    [Range(_skinWidthFloatFudgeFactor, 0.3f)]
    [SerializeField]
    private float _skinWidth = 0.02f;

    private bool _isGrounded;
    private bool _isDropping;

    private BoxCollider2D _boxCollider;
    private Vector2 _boxColliderCenter;
    private Transform _transform;

    private float _distanceBetweenRays;
    private RaycastHit2D _raycastHit;
    
    private Vector3 _originBottomLeft;
    private Vector3 _originBottomRight;

    /// <summary>
    /// Setting the skin width also recomputes the ray spacing, since that spacing depends on it.
    /// </summary>
    public float skinWidth {
        get { return _skinWidth; }
        set {
            _skinWidth = value;
            CalculateDistanceBetweenRays();
        }
    }

    private void Awake() {
        _transform = transform;
        _boxCollider = GetComponent<BoxCollider2D>();
        _boxColliderCenter = _boxCollider.offset;

        CalculateDistanceBetweenRays();
    }

    /// <summary>
    /// Clears both flags on every enable so a reactivated pickup can fall again.
    /// </summary>
    private void OnEnable() {
        _isGrounded = false;
        _isDropping = false;
    }

    public void Drop() {
        // A second Drop while already falling is ignored, so only one Move coroutine runs.
        if (_isDropping) {
            return;
        }

        StartCoroutine("Move", new Vector3(0, -dropSpeed));
    }

    private IEnumerator Move(Vector3 delta) {
        _isDropping = true;
        bool hitGround = false;

        while (!_isGrounded) {
            Bounds modifiedBounds = _boxCollider.bounds;
            // Shrinking by twice the skin insets every side by one skin width, so rays start just
            // inside the collider.
            modifiedBounds.Expand(-2f * _skinWidth);

            _originBottomRight = new Vector2(modifiedBounds.max.x, modifiedBounds.min.y);
            _originBottomLeft = modifiedBounds.min;

            // Each ray covers this frame's fall plus the skin: with dropSpeed 2 and skin 0.02 it
            // reaches 2.02.
            float rayDistance = Mathf.Abs(delta.y) + _skinWidth;
            Vector2 rayDirection = -Vector2.up;

            // Check to see if we are grounded
            for (int i = 0; i < totalVerticalRays; i++) {
                // Rays step right from the bottom-left corner. With 3 rays and spacing d they sit
                // at x, x+d and x+2d, ending at the inset right edge.
                var ray = new Vector2(_originBottomLeft.x + i * _distanceBetweenRays, _originBottomLeft.y);
                Debug.DrawRay(ray, rayDirection * rayDistance, Color.red);

                // If we are hitting something, mark us grounded and break out of the loop
                _raycastHit = Physics2D.Raycast(ray, rayDirection, rayDistance, terrainMask);

                if (_raycastHit) {
                    // This frame's move is still applied after a hit; the exact height is
                    // corrected by the snap after the loop.
                    delta.y += _skinWidth;
                    hitGround = true;
                    break;
                }

                // Once rayDistance is no more than skin plus the margin, the remaining rays are
                // skipped.
                if (rayDistance < _skinWidth + _skinWidthFloatFudgeFactor) {
                    break;
                }
            }

            _transform.Translate(delta);
            _isGrounded = hitGround;

            yield return null;
        }

        // _raycastHit holds the last hit ray, the one that ended the loop.
        if (IsGroundPit(_raycastHit.transform)) {
            gameObject.Recycle();
        } else {
            // Places the collider's centre half its height above the hit point, so its bottom
            // rests on the ground.
            float groundY = _raycastHit.point.y + _boxCollider.bounds.extents.y;
            _transform.position = new Vector3(_transform.position.x, groundY, _transform.position.z);

            _isDropping = false;
        }
    }

    private bool IsGroundPit(Transform trans) {
        DeathTrigger d = trans.GetComponent<DeathTrigger>();
        return d != null;
    }

    private void CalculateDistanceBetweenRays() {
        // Usable width is the scaled collider width minus a skin on each side. For example, size
        // 1, scale 1, skin 0.02 and 3 rays give 0.96 / 2 = 0.48.
        var colliderUseableWidth = _boxCollider.size.x * Mathf.Abs(_transform.localScale.x) - 2f * _skinWidth;
        _distanceBetweenRays = colliderUseableWidth / (totalVerticalRays - 1);
    }
}
