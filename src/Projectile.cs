/*
 * Base for projectiles. Init sets the owner, direction, speed and lifetime and enables the
 * collider. After that, Update moves the projectile each frame until its lifetime ends or a hit
 * recycles it. Collisions and trigger entries both go through one dispatcher, which sorts the
 * other object by collision mask, by owner, and by whether it or its parent takes damage. The
 * dispatcher then calls an overridable hook, and subclasses change behaviour by overriding those
 * hooks and Move.
 */
using UnityEngine;

/// <summary>
/// A somewhat generic projectile script.
/// </summary>  
public abstract class Projectile : MonoBehaviour {
    /// <summary>
    /// Set by Init and compared in HandleCollisions, so hits on the shooter go to OnCollideOwner
    /// instead of dealing damage.
    /// </summary>
    public GameObject owner { get; private set; }
    public Vector2 direction { get; private set; }

    public float timeToLive;
    public float speed;
    public LayerMask collisionMask;

    protected Transform _transform;
    /// <summary>
    /// Remaining lifetime in seconds, copied from timeToLive on every Init so a reused projectile
    /// starts with its full lifetime.
    /// </summary>
    protected float _timeToLive;
    protected Vector3 _velocity;
    protected float _speed;
    protected BoxCollider2D _collider;

    /// <summary>
    /// False until OnInitialized runs and again after DestroyProjectile. OnUpdate does nothing
    /// while it is false, so the projectile neither moves nor ages.
    /// </summary>
    protected bool initialized;

    public int damage = 1;

    void Awake() {
        _transform = transform;
        // The collider may sit on a child object. If none exists, the extension logs an error and
        // returns null, and enabling it in Init then throws.
        _collider = gameObject.GetComponentInChildren<BoxCollider2D>();

        OnAwake();
    }

    protected virtual void OnAwake() { }

    public virtual void Init(GameObject _owner, Vector2 _direction) {
        Init(_owner, _direction, speed);
    }

    public virtual void Init(GameObject _owner, Vector2 _direction, float _newSpeed) {
        owner = _owner;
        direction = _direction;
        _speed = _newSpeed;

        // Rotates the direction into the projectile's current orientation. The result is not
        // normalised, so a direction of (2,0) doubles the effective speed.
        _velocity = transform.rotation * _direction;

        Vector3 newScale = _transform.localScale;
        // Mirrors the sprite by direction.x: with direction.x = -1 and scale.x 2, the new scale.x
        // is -2. A direction.x of 0 gives zero width.
        _transform.localScale = new Vector3(Mathf.Abs(newScale.x) * _direction.x, newScale.y, newScale.z);

        _timeToLive = timeToLive;

        _collider.enabled = true;

        // Subclasses that override OnInitialized must call the base or set initialized themselves,
        // or the projectile never moves.
        OnInitialized();
    }

    protected virtual void OnInitialized() {
        initialized = true;
    }

    void Update() {
        OnUpdate();
    }

    protected virtual void OnUpdate() {
        if (!initialized)
            return;

        // Lifetime counts down by frame time: a timeToLive of 0.5 at 60 fps ends after about 30
        // frames.
        if ((_timeToLive -= Time.deltaTime) <= 0) {
            DestroyProjectile();
            return;
        }

        Move();
    }

    /// <summary>
    /// Move defines the movement of the projectile.
    /// </summary>
    protected virtual void Move() {
        // Moves speed units per second along _velocity, in world space, since _velocity is already
        // rotated into the projectile's orientation.
        _transform.Translate(_velocity * _speed * Time.deltaTime, Space.World);
    }

    /// <summary>
    /// Any damage to the projectile destroys it, whatever the amount.
    /// </summary>
    public virtual void Damage(int damage, GameObject instigator) {
        DestroyProjectile();
    }

    protected virtual void DestroyProjectile() {
        initialized = false;
        // Clearing initialized first stops movement and the lifetime countdown from running again
        // on this object.
        ObjectPoolExtensions.Recycle(gameObject);
    }

    /// <summary>
    /// Collides with an object in the collision mask that takes no damage.
    /// </summary>
    protected virtual void OnCollideOther(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null) {
        DestroyProjectile();
    }

    protected virtual void OnCollideGiveDamage(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null) {
        LivingObject otherLivingObject = otherGameObject.GetComponent<LivingObject>();

        // A dead target takes no damage, and the projectile keeps flying instead of being
        // destroyed.
        if (!otherLivingObject.isAlive)
            return;

        otherLivingObject.Damage(damage, gameObject);
        DestroyProjectile();
    }

    /// <summary>
    /// Collides with an object outside the collision mask.
    /// </summary>
    protected virtual void OnNotCollideWith(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null) {
    }

    /// <summary>
    /// Collides with the owner.
    /// </summary>
    protected virtual void OnCollideOwner() {
    }

    /// <summary>
    /// You can do what you want in OnCollideOther
    /// </summary>
    public virtual void OnCollisionEnter2D(Collision2D collision) {
        var otherGameObject = collision.gameObject;
        // Both physics callbacks go through HandleCollisions. Trigger entries pass no Collision2D.
        var otherCollider = otherGameObject.GetComponent<Collider2D>();
        HandleCollisions(otherGameObject, otherCollider, collision);
    }

    public virtual void OnTriggerEnter2D(Collider2D otherCollider) {
        var otherGameObject = otherCollider.gameObject;
        HandleCollisions(otherGameObject, otherCollider);
    }

    void HandleCollisions(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null) {
        // Layer test: with collisionMask 8, a layer-3 object gives 8 & 8 ≠ 0 and goes on, while a
        // layer-2 object gives 0 and takes the no-collide path.
        if ((collisionMask.value & (1 << otherGameObject.layer)) == 0) {
            OnNotCollideWith(otherGameObject, otherCollider, collision);
            return;
        }

        // The owner check comes after the mask check, so an owner outside the mask reaches
        // OnNotCollideWith instead.
        if (otherGameObject == owner) {
            OnCollideOwner();
            return;
        }

        var IDamageInterface = otherGameObject.GetComponent(typeof(IDamage)) as IDamage;
        if (IDamageInterface != null) {
            OnCollideGiveDamage(otherGameObject, otherCollider, collision);
            return;
        }

        // Only the direct parent is checked, so a child collider of a damageable object passes its
        // hits on to that parent. Deeper hierarchies fall through to OnCollideOther.
        var otherParent = otherGameObject.transform.parent != null ? otherGameObject.transform.parent.gameObject : null;
        var parentIDamageInterface = otherParent != null ? otherParent.GetComponent(typeof(IDamage)) as IDamage : null;
        if (parentIDamageInterface != null) {
            // The parent is passed as the target so its LivingObject takes the damage, while the
            // collider passed along stays the child's.
            OnCollideGiveDamage(otherParent, otherCollider, collision);
            return;
        }

        OnCollideOther(otherGameObject, otherCollider, collision);
    }
}
