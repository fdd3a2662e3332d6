using System;
using UnityEngine;

/// <summary>
/// A lights preset as AssetsHolder saves it. Colours and rotations are kept as plain floats, so
/// the binary file holds nothing but this assembly's types and primitives.
/// </summary>
[Serializable]
public class LightsData
{
    public EColorSet colorSet;

    public ColorSerializer directionalLightMainColor;
    public float directionalLightMainIntensity;
    public QuaternionSerializer directionalLightMainRotation;

    public ColorSerializer extraInnerLightColor;
    public float extraInnerLightIntensity;
    public QuaternionSerializer extraInnerLightRotation;

    public float movingPointLightIntensity;
    public ColorSerializer movingPointLightMainColor;
    public float movingPointLightRange;

    [Serializable]
    public class ColorSerializer
    {
        public float r, g, b, a;

        public void Fill(Color color)
        {
            r = color.r;
            g = color.g;
            b = color.b;
            a = color.a;
        }

        public Color CLR
        {
            get { return new Color(r, g, b, a); }
        }
    }

    [Serializable]
    public class QuaternionSerializer
    {
        public float x, y, z, w;

        public void Fill(Quaternion quaternion)
        {
            x = quaternion.x;
            y = quaternion.y;
            z = quaternion.z;
            w = quaternion.w;
        }

        public Quaternion QTR
        {
            get { return new Quaternion(x, y, z, w); }
        }
    }
}
