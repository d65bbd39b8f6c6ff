/*
 * Parses a string as a member name of enum T; unknown names throw.
 */
using UnityEngine;
using System;

public static class StringExtensions {
    public static T ToEnum<T>(this string str) {
        return ((T)Enum.Parse(typeof(T), str));
    }
}
