using System.Globalization;
using UnityEngine;

public static class ColorHelper
{
    /// <summary>
    /// "RRGGBB" (no '#') to an opaque colour, e.g. "FF8000" gives (1, 0.502, 0, 1).
    /// </summary>
    public static Color hexToColor(string hex)
    {
        float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
        float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
        float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
        return new Color(r, g, b, 1f);
    }
}
