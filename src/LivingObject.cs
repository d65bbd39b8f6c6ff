/*
 * Tracks hit points for an object. Damage lowers the points and, at zero or below, kills the
 * object, which hands it to ObjectPoolExtensions.Recycle. Points and the alive flag reset each
 * time the object is enabled.
 */
using UnityEngine;

public interface IDamage {
    void Damage(int damage, GameObject instigator);
}

public interface IKill {
    void Kill(GameObject killer);
}

public class LivingObject : MonoBehaviour, IDamage, IKill {

    public int startHitPoints = 1;

    int _hitPoints;

    public bool isAlive { get; protected set; }

    public bool isInvincible { get; protected set; }

    public int hitPoints {
        get {
            return _hitPoints;
        }

        set {
            _hitPoints = value;
        }
    }

    void OnEnable() {
        _hitPoints = startHitPoints;
        isAlive = true;
    }

    public virtual void Damage(int damage, GameObject inistigator) {
        // Dead or invincible objects ignore damage. Only subclasses can set isInvincible.
        if (!isAlive || isInvincible)
            return;

        hitPoints -= damage;
        if (hitPoints <= 0) {
            Kill(inistigator);
        }
    }

    public virtual void Kill(GameObject killer) {
        // This guard keeps a second Kill call from recycling the object twice.
        if (!isAlive)
            return;

        isAlive = false;
        ObjectPoolExtensions.Recycle(gameObject);
    }
}
