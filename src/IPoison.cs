using UnityEngine;

// Something a poison projectile can poison.
public interface IPoison
{
	void Poison(GameObject instigator);
}
