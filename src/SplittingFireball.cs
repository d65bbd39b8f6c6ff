/*
 * A projectile that splits 0.3 seconds after being initialized: it plays its explode animation and
 * spawns one smaller fireball per entry in splitAngles. It also explodes when it hits anything
 * other than another splitting fireball, or when it damages a living knight. Exploding plays the
 * animation, waits 0.3 seconds, then removes the projectile.
 */
using System.Collections;
using UnityEngine;

public class SplittingFireball : Projectile {

    public float[] splitAngles;
    public FireBallProjectile piecePrefab;

    private Animator _animator;
    private int _animExplode;

    protected override void OnAwake() {
        _animator = GetComponentInChildren<Animator>();
        _animExplode = Animator.StringToHash("Explode");
    }

    private void Split() {
        StartCoroutine("Explode");

        Quaternion rotation = _transform.rotation;
        for (int i = 0; i < splitAngles.Length; i++) {
            // Each angle is divided by 100 and added to the raw z component of the rotation, so an
            // entry of 30 adds 0.3 to z and keeps x, y and w.
            FireBallProjectile piece = piecePrefab.Spawn(_transform.position, new Quaternion(rotation.x, rotation.y, rotation.z + splitAngles[i] / 100, rotation.w));
            // Each piece gets this fireball as its source and shares its direction.
            piece.Init(gameObject, direction);
        }
    }

    protected override void OnInitialized() {
        initialized = true;
        Invoke("Split", 0.3f);
    }

    protected override void OnCollideOther(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null) {
        // Touching another splitting fireball neither stops this one nor makes it explode.
        if (otherGameObject.GetComponent<SplittingFireball>()) return;

        // Zeroing velocity holds the fireball in place during the 0.3-second explode animation.
        _velocity = Vector3.zero;
        StartCoroutine("Explode");
    }

    protected override void OnCollideGiveDamage(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null) {
        Knight knight = otherGameObject.GetComponent<Knight>();
        if (knight != null && knight.isAlive) {
            knight.Damage(damage, gameObject);
            _velocity = Vector3.zero;
            StartCoroutine("Explode");
        }
    }

    private IEnumerator Explode() {
        _animator.SetTrigger(_animExplode);
        yield return new WaitForSeconds(0.3f);
        DestroyProjectile();
    }

    /// <summary>
    /// Cancelling the pending Split and any running Explode keeps a disabled fireball from spawning
    /// pieces or being removed later.
    /// </summary>
    private void OnDisable() {
        StopCoroutine("Explode");
        CancelInvoke("Split");
    }

    private void OnDestroy() {
        StopCoroutine("Explode");
        CancelInvoke("Split");
    }
}
