/*
 * Sends the target around the waypoints as a closed path, four seconds per loop, repeating
 * endlessly with linear easing and facing slightly ahead along the path.
 */
using UnityEngine;
using DG.Tweening;

public class PathsExample : MonoBehaviour
{
    public Transform target;
    public PathType pathType = PathType.CatmullRom;
    public Vector3[] waypoints = new[] {
        new Vector3(4, 2, 6),
        new Vector3(8, 6, 14),
        new Vector3(4, 6, 14),
        new Vector3(0, 6, 6),
        new Vector3(-3, 0, 0),
    };

    private void Start()
    {
        Tween t = target.DOPath(waypoints, 4, pathType)
            .SetOptions(true).SetLookAt(0.001f).SetEase(Ease.Linear).SetLoops(-1);
    }
}
