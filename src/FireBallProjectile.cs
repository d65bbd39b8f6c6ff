/*
 * A fireball projectile that plays a sound when initialised and damages a living, non-invincible
 * Knight it hits. It then either vanishes at once or, when bossFireball is set, plays an explode
 * animation first. The sound prefab is found by name in Awake and spawned from the object pool,
 * with at most three spawned at once. The sound is attached as a child and recycled together with
 * the projectile.
 */
using UnityEngine;
using System.Collections;

public class FireBallProjectile : Projectile 
{ 
	public bool bossFireball;

	Animator _animator;
	int _animExplode;
	GameObject _fireballSoundPrefab;
	GameObject _sound;

	protected override void OnAwake() 
	{ 
		_animator = GetComponentInChildren<Animator>();
		_animExplode = Animator.StringToHash("Explode");
		_fireballSoundPrefab = GameObject.Find("FireballSound");
	}

	protected override void OnInitialized() 
	{ 
		base.OnInitialized();
		AddSound();
	}

	void AddSound()
	{
		ManagedSound sound = GetComponentInChildren<ManagedSound>();
		
		// A ManagedSound already among the children is replayed instead of spawning a second one.
		if(sound == null)
		{
			// Explicitly limit how many fireball sounds to spawn.
			if (ObjectPool.CountSpawned(_fireballSoundPrefab) < 3)
			{
				_fireballSoundPrefab.SetActive(true);
				_sound = _fireballSoundPrefab.Spawn();
				_sound.transform.parent = transform;
				_sound.transform.localPosition = Vector3.zero;
				// Volume between 0.6 and 1.0 and pitch between 1.0 and 1.8 vary each fireball, so
				// overlapping ones do not sound identical.
				_sound.GetComponent<AudioSource>().volume = Random.Range(0.6f, 1.0f);
				_sound.GetComponent<AudioSource>().pitch = Random.Range(1.0f, 1.8f);
				_sound.GetComponent<ManagedSound>().PlayAndFade(0.5f);
			}
		}
		else 
		{
			sound.PlayAndFade(0.5f);
		}
	}

	protected override void OnCollideOther(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null) 
	{
		// Other fireballs, splitting fireballs, and objects whose parent holds a Dragon are
		// ignored, so the projectile passes through them.
		if(otherGameObject.GetComponent<FireBallProjectile>()) { return; }
		if(otherGameObject.GetComponent<SplittingFireball>()) { return; }
		if(otherGameObject.transform.parent != null && otherGameObject.transform.parent.GetComponent<Dragon>()) { return; }

		if (bossFireball) { StartCoroutine("Explode"); } 
		else { DestroyProjectile(); }
	}

	protected override void OnCollideGiveDamage(GameObject otherGameObject, Collider2D otherCollider, Collision2D collision = null)
	{
		Knight knight = otherGameObject.GetComponent<Knight>();

		if (knight != null && knight.isAlive && !knight.isInvincible)
        {
            knight.Damage(damage, this.gameObject);

			if (bossFireball) { StartCoroutine("Explode"); } 
			else { DestroyProjectile(); }
		}
	}

	IEnumerator Explode()
	{
		_animator.SetTrigger(_animExplode);
		initialized = false;
		// Disabling the collider stops further hits during the 0.3 second explosion, before the
		// projectile is removed.
		_collider.enabled = false;
		yield return new WaitForSeconds(0.3f); 
		DestroyProjectile();
	}

	protected override void DestroyProjectile() 
	{
		if (_sound != null) { _sound.Recycle(); _sound = null; }
		base.DestroyProjectile();
	}
}
