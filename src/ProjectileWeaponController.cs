/*
 * Tracks a weapon's ammo and firing cooldown and reports changes through three events. Fire takes
 * one round and raises the ammo event, plus the empty event once the count is below one. It then
 * starts a coroutine that holds isFiring true for the cooldown, and while isFiring is true further
 * Fire calls return at once. Awake copies the inspector values into the working fields, and
 * subclasses override Fire to launch projectiles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProjectileWeaponController : MonoBehaviour 
{ 
	public delegate void AmmoHandler(int remainingAmmo);
	public delegate void EmptyAmmoHandler();
    public delegate void FireHandler(bool isFiring);
    public event AmmoHandler OnAmmoEvent;
    public event EmptyAmmoHandler OnAmmoEmptyEvent;
    public event FireHandler OnFireEvent;

    public GameObject projectilePrefab;
    public Transform projectileSpawnPoint;
    public int startAmmoCount;
    public bool unlimitedAmmo;
    public float fireRate;

    private int _ammoCount;
	private float _fireRate;

    public int ammoCount 
    { 
        get { return _ammoCount; }
        // The setter ignores zero and negative values, so it can never bring the count to zero;
        // AddAmmo and RemoveAmmo write the field directly instead.
        set { if (value > 0) _ammoCount = value; }
    }

    public bool isFiring { get; protected set; }

	protected virtual void Awake()
	{
		isFiring = false;
		_ammoCount = startAmmoCount;
		_fireRate = fireRate;
	}

	protected virtual void Fire()
	{
		if (isFiring) { return; }

		if (!unlimitedAmmo && _ammoCount > 0) 
        {
            _ammoCount--;
		}

        OnAmmoEvent?.Invoke(_ammoCount);
        if (_ammoCount < 1) { OnAmmoEmptyEvent?.Invoke(); }
		StartCoroutine(FireCoroutine());
	}

	protected virtual IEnumerator FireCoroutine()
    {
        isFiring = true;
        OnFireEvent?.Invoke(isFiring);
		// _fireRate is copied once in Awake, so changing fireRate later does not alter this wait.
		yield return new WaitForSeconds(_fireRate);
		isFiring = false;
        OnFireEvent?.Invoke(isFiring);
	}

	public virtual void AddAmmo(int ammoAmount)
    {
        _ammoCount += ammoAmount;
        OnAmmoEvent?.Invoke(_ammoCount);
    }

    public virtual void RemoveAmmo(int ammoAmount)
    {
        _ammoCount -= ammoAmount;
        OnAmmoEvent?.Invoke(_ammoCount);
    }
}
