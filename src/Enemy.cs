/*
 * Base class for enemies. Awake caches the transform, the first-child view and its Animator, then
 * calls OnAwake for subclass setup. Update calls OnUpdate only while _isActive is set. Kill awards
 * points and recycles the object after a short delay, ChangeDirection flips facing by mirroring
 * the view, and a trigger contact damages a Knight by one or goes to OnOtherCollision.
 */
using UnityEngine;
using System.Collections;

public class Enemy : LivingObject
{
    protected Transform _viewTransform;
    protected Transform _transform;
    protected bool _isActive;

    void Awake()
    {
        isAlive = false;
        _transform = transform;
        view = _transform.GetChild(0).gameObject;
        _viewTransform = view.transform;
        animator = view.GetComponent<Animator>();
        OnAwake();
    }

    protected virtual void OnAwake()
    {
        // Defaults for subclasses that call base.OnAwake: they start inactive and facing left.
        points = 1000;
        _isActive = false;
        isFacingRight = false;
        direction = -Vector2.right;
    }

	void Update()
    {
        if(!_isActive) return;
        OnUpdate();
    }

    protected virtual void OnUpdate()
    {
    }

    public Animator animator { get; private set; }
    public GameObject view { get; private set; }
    public bool isFacingRight { get; protected set; }
    public Vector2 direction { get; protected set; }
    public int points { get; protected set; }

	public override void Kill(GameObject killer)
	{
        // Kill does nothing while isAlive is false, so repeat kills score only once; Awake sets
        // the flag false.
        if(!isAlive) return;
        isAlive = _isActive = false;
		Events.instance.Raise(new ScoreEvent(points));
        StartCoroutine(DelayRecycle());
    }

    private IEnumerator DelayRecycle()
    {
        yield return new WaitForSeconds(0.1f);
        gameObject.Recycle();
    }

    protected virtual void ChangeDirection()
    {
        // This toggles instead of setting, so facing and the view's scale sign stay paired only
        // while nothing else changes that scale.
        isFacingRight = !isFacingRight;
        direction = isFacingRight ? Vector2.right : -Vector2.right;
        var scale = _viewTransform.localScale;
        _viewTransform.localScale = new Vector3(-scale.x, scale.y, scale.z);
    }

	protected virtual void OnHeroCollision(Knight knight)
	{
        knight.Damage(1, gameObject);
    }

    protected virtual void OnOtherCollision(GameObject other)
	{
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        var knight = coll.gameObject.GetComponent<Knight>();
        if (knight != null)
        {
            OnHeroCollision(knight);
        }
        else
        {
            OnOtherCollision(coll.gameObject);
        }
    }
}
