/*
 * Keeps the boss's facing as a vector and mirrors its first child's x scale to match. Dragon reads
 * this vector to aim its shots.
 */
using UnityEngine;

public class DragonViewController
{
    private Transform _viewTransform;
    private Vector2 _direction;

    public DragonViewController(GameObject parent)
    {
        _viewTransform = parent.transform.GetChild(0).transform;
    }

    public void ChangeDirection(Vector2 direction)
    {
        _direction = direction;

        var curScale = _viewTransform.localScale;

        // Abs makes the result independent of the current sign: scale x 2 with direction.x -1
        // gives -2 either way.
        _viewTransform.localScale = new Vector3(
            Mathf.Abs(curScale.x) * direction.x,
            curScale.y,
            curScale.z
        );
    }

    public Vector2 GetDirection()
    {
        // Returns Vector2.zero until ChangeDirection is first called.
        return _direction;
    }
}
