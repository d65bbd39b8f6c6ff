/*
 * Empty PropertyAttribute subclass; any effect depends on a matching property drawer.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute {}
