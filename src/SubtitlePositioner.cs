/*
 * Empty component that is set to run in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SubtitlePositioner : MonoBehaviour {
}
