/*
 * A lance projectile that, on hitting a living Enemy, damages it, raises spark effects and plays a
 * random hit sound. On hitting anything except a Wall, it sparks, plays sound 0 and is destroyed.
 * Both reactions are skipped while the lance is outside the platform camera's view.
 */
using UnityEngine;

public class LanceProjectile : Projectile 
{
	public ManagedSound lanceSounds;

	Camera _platformCamera;

	protected override void OnAwake() 
	{
		_platformCamera = Singleton<ArcadeCameraManager>.Instance.platformCamera;
	}

	void CreateSpark(Collider2D other, Collision2D collision = null)
	{
		// With collision data, a spark is raised at every contact point. Without it, one spark
		// goes at the lance's leading edge: the collider's right side when direction.x is 1,
		// otherwise its left side.
		if(collision != null)
		{
			ContactPoint2D[] contactPoints = collision.contacts;
			
			foreach (ContactPoint2D point in contactPoints)
			{
				Events.instance.Raise(new VfxEvent(VFX.Spark, point.point, transform));
			}
		}
		else 
		{
			Bounds bounds = gameObject.GetComponent<Collider2D>().bounds;
			Vector3 pos = transform.position;
			pos.x = (direction.x == 1) ? bounds.max.x : bounds.min.x;

			Events.instance.Raise(new VfxEvent(VFX.Spark, pos, transform));
		}
	}

	protected override void OnCollideGiveDamage(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null)
	{
		if(IsOutsideCameraView()) { return; }

		Enemy enemy = otherGameObject.GetComponent<Enemy>();

		if (enemy != null && enemy.isAlive)
		{
			CreateSpark(otherCollider, collision);
			enemy.Damage(damage, this.gameObject);
			
			DestroyProjectile();

			if(lanceSounds != null)
			{
				lanceSounds.gameObject.SetActive(true);
				lanceSounds.transform.position = transform.position;
				// The int overload of Random.Range excludes its maximum, so this plays index 1 or
				// 2, leaving index 0 for non-enemy hits.
				lanceSounds.PlayAtIndex(Random.Range(1, 3));
			}
		 }
	}

	protected override void OnCollideOther(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null) 
	{
		if (otherGameObject.GetComponent<Wall>() || IsOutsideCameraView()) { return; } 

		CreateSpark(otherCollider, collision);
		
		if(lanceSounds != null)
		{
			lanceSounds.gameObject.SetActive(true);
			lanceSounds.transform.position = transform.position;
			lanceSounds.PlayAtIndex(0);
		}

		DestroyProjectile();
	}

	bool IsOutsideCameraView()
	{
		Vector3 cameraPos = _platformCamera.WorldToViewportPoint(transform.position);

		// Viewport coordinates run from 0 to 1 across the view, so a point at x = 1.2 lies to the
		// right of the screen and counts as outside.
		return (cameraPos.x < 0 || cameraPos.x > 1) || (cameraPos.y < 0 || cameraPos.y > 1);
	}
}
