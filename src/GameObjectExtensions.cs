/*
 * Component lookup helpers for GameObjects: run a callback only when a component is present, fetch
 * the first match in a hierarchy with an error log when none exists, or list matches in the
 * children while dropping the object's own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class GameObjectExtensions {

    /// <summary>
    /// Runs methodToRun if ob has a component of type T, otherwise does nothing.
    /// Ex: «Object».DoIfComponent&lt;«type»&gt;((«typeValue») => «methodToRun»)
    /// </summary>
    public static void DoIfComponent<T>(this GameObject ob, Action<T> methodToRun) where T : MonoBehaviour {
        // When the object lacks the component, the cast yields null and the callback is skipped
        // without any message.
        var component = ob.GetComponent(typeof(T)) as T;
        if(component != null) {
            methodToRun(component);
        }
    }

    /// <summary>
    /// Same presence check, but the callback takes no argument, so only whether the component
    /// exists matters.
    /// </summary>
    public static void DoIfComponent<T>(this GameObject ob, Action methodToRun) where T : MonoBehaviour {
        var component = ob.GetComponent(typeof(T)) as T;
        if(component != null) {
            methodToRun();
        }
    }

    /// <summary>
    /// Returns the first component type T found in a GameObject or its children objects
    /// </summary>
    public static T GetComponentInChildren<T>(this GameObject ob, bool searchDisabled) where T : Behaviour {
        var components = ob.GetComponentsInChildren<T>(searchDisabled);
        // With no match, this logs an error with the object as context and still returns null, so
        // callers must check the result.
        if(components.Length < 1) {
            Debug.LogError("Missing " + typeof(T) + "Component", ob);
            return null;
        }
        return components[0];
    }

    /// <summary>
    /// Returns the components of type T in the GameObject's children, leaving out the GameObject itself.
    /// </summary>
    public static T[] GetComponentsInChildrenOnly<T>(this GameObject ob) where T : MonoBehaviour {
        var components = new List<T>(ob.GetComponentsInChildren<T>());
        // Only the first entry is tested, because GetComponentsInChildren lists the object's own
        // component ahead of its children's.
        if(components.Count > 0 && components[0].gameObject == ob) {
            components.RemoveAt(0);
        }
        return components.ToArray();
    }
}
