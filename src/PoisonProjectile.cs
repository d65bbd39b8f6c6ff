/*
 * Poisons a living, non-invincible Knight instead of damaging it, then destroys itself; every
 * other hit is left to the base Projectile.
 */
using UnityEngine;

public class PoisonProjectile : Projectile 
{
	protected override void OnCollideGiveDamage(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null) 
	{
		Knight knight = otherGameObject.GetComponent<Knight>();

		if (knight != null && knight.isAlive && !knight.isInvincible)
        {
            knight.Poison(this.gameObject);
            DestroyProjectile();
		}
	}
}
