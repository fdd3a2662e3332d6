using System;
using UnityEngine;

/// <summary>
/// Rounding and comparing helpers. Results are compared with ==, so Round lands exactly on the
/// float nearest the rounded decimal, e.g. Round(0.9999f, 1) == 1f and Round(-0.0001f, 1) == 0f.
/// </summary>
public static class MathHelper
{
    public static float Round(float value, int digits)
    {
        float rounded = (float)Math.Round(value, digits, MidpointRounding.AwayFromZero);
        // -0 becomes 0, so it also prints as 0.
        return rounded == 0f ? 0f : rounded;
    }

    public static Vector3 RoundVector(Vector3 vector, int digits)
    {
        return new Vector3(Round(vector.x, digits), Round(vector.y, digits), Round(vector.z, digits));
    }

    public static bool CompareVectorsRoundTo(Vector3 a, Vector3 b, int digits)
    {
        return Round(a.x, digits) == Round(b.x, digits)
            && Round(a.y, digits) == Round(b.y, digits)
            && Round(a.z, digits) == Round(b.z, digits);
    }

    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 eulerAngles)
    {
        return Quaternion.Euler(eulerAngles) * (point - pivot) + pivot;
    }
}
