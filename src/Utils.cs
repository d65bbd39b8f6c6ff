/*
 * Builds Unity colours from 0–255 channel integers or from a six-digit hex string.
 */
using UnityEngine;
using System.Globalization;

public static class Utils {

    public static Color CreateColor(int r, int g, int b, int a = 255) {
        // Dividing by 255f maps 0–255 onto 0–1: 128 gives about 0.502.
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static Color CreateHexColor(string hex) {
        // Reads the first six characters as RR, GG and BB with alpha fixed at 255. A leading # or
        // a shorter string throws.
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

        return new Color32(r, g, b, 255);
    }
}
