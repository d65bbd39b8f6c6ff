/*
 * Passes attack throw and attack end animation events on to their subscribers.
 */
using UnityEngine;

public class AttackListener : MonoBehaviour {

    public delegate void AttackDelegate();
    public event AttackDelegate OnAttackThrow;
    public event AttackDelegate OnAttackEnd;

    public void AttackEnd()
    {
        // The call is skipped when nothing subscribes, since invoking a null event would throw.
        if (this.OnAttackEnd != null)
        {
            OnAttackEnd();
        }
    }

    public void AttackThrow()
    {
        if (this.OnAttackThrow != null)
        {
            OnAttackThrow();
        }
    }
}
