using UnityEngine;

// Marks a wall: lances hitting it make no spark.
public class Wall : MonoBehaviour
{
}
