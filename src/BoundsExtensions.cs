/*
 * Tests whether one bounds lies strictly inside another on the x and y axes only, ignoring z.
 */
using UnityEngine;

public static class BoundsExtensions {

    public static bool ContainsBounds(this Bounds bounds, Bounds target) {
        if (target.max.x < bounds.max.x && target.max.y < bounds.max.y && target.min.x > bounds.min.x && target.min.y > bounds.min.y) 
            return true;
        return false;
    }
}
