/*
 * Records this spot's world position once in Awake, so later moves don't change it.
 */
using UnityEngine;

public class AttackLocation : MonoBehaviour
{
  public Vector3 position { get; private set; }
  public float rotation;
  public Direction direction;

  void Awake()
  {
    position = transform.position;
  }
}
