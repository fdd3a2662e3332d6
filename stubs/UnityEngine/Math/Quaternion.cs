// Stand-in for UnityEngine.Quaternion (Unity's rotation value type: ZXY Euler order, Unity's formulas).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 0.000001F;
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0F, 0F, 0F, 1F);

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs) => new Quaternion(
            lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
            lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
            lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
            lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x = rotation.x * 2F, y = rotation.y * 2F, z = rotation.z * 2F;
            float xx = rotation.x * x, yy = rotation.y * y, zz = rotation.z * z;
            float xy = rotation.x * y, xz = rotation.x * z, yz = rotation.y * z;
            float wx = rotation.w * x, wy = rotation.w * y, wz = rotation.w * z;
            return new Vector3(
                (1F - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1F - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1F - (xx + yy)) * point.z);
        }

        static bool IsEqualUsingDot(float dot) => dot > 1.0F - kEpsilon;
        public static bool operator ==(Quaternion lhs, Quaternion rhs) => IsEqualUsingDot(Dot(lhs, rhs));
        public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = Mathf.Sqrt(Dot(q, q));
            return mag < Mathf.Epsilon ? identity : new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }
        public Quaternion normalized => Normalize(this);
        public void Normalize() => this = Normalize(this);

        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
        public static Quaternion Euler(Vector3 euler)
        {
            Vector3 h = euler * (Mathf.Deg2Rad * 0.5F);
            var qX = new Quaternion(Mathf.Sin(h.x), 0F, 0F, Mathf.Cos(h.x));
            var qY = new Quaternion(0F, Mathf.Sin(h.y), 0F, Mathf.Cos(h.y));
            var qZ = new Quaternion(0F, 0F, Mathf.Sin(h.z), Mathf.Cos(h.z));
            return qY * qX * qZ;
        }

        public Vector3 eulerAngles
        {
            get => MakePositive(ToEulerRad(this) * Mathf.Rad2Deg);
            set => this = Euler(value);
        }

        // ZXY decomposition of the rotation matrix; when X is at +-90 degrees Z is set to 0.
        static Vector3 ToEulerRad(Quaternion q)
        {
            const float cutoff = (1F - 2F * kEpsilon) * (1F - 2F * kEpsilon);
            float m12 = 2F * (q.y * q.z - q.w * q.x);
            float m00 = 1F - 2F * (q.y * q.y + q.z * q.z), m01 = 2F * (q.x * q.y - q.w * q.z);
            if (m12 * m12 < cutoff)
                return new Vector3(Mathf.Asin(-m12),
                    Mathf.Atan2(2F * (q.x * q.z + q.w * q.y), 1F - 2F * (q.x * q.x + q.y * q.y)),
                    Mathf.Atan2(2F * (q.x * q.y + q.w * q.z), 1F - 2F * (q.x * q.x + q.z * q.z)));
            return m12 < 0F ? new Vector3(Mathf.PI * 0.5F, Mathf.Atan2(m01, m00), 0F)
                            : new Vector3(-Mathf.PI * 0.5F, Mathf.Atan2(-m01, m00), 0F);
        }

        static Vector3 MakePositive(Vector3 euler)
        {
            const float negativeFlip = -0.0001F * Mathf.Rad2Deg, positiveFlip = 360.0F + negativeFlip;
            for (int i = 0; i < 3; i++)
            {
                if (euler[i] < negativeFlip) euler[i] += 360.0F;
                else if (euler[i] > positiveFlip) euler[i] -= 360.0F;
            }
            return euler;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag <= 0.000001F) return identity;
            float half = angle * Mathf.Deg2Rad * 0.5F, s = Mathf.Sin(half) / mag;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float mag = forward.magnitude;
            // A zero forward vector silently gives identity here, while Unity also logs a "Look
            // rotation viewing vector is zero" message.
            if (mag < Vector3.kEpsilon) return identity;
            Vector3 zA = forward / mag, xA = Vector3.Cross(upwards, zA);
            mag = xA.magnitude;
            if (mag < Vector3.kEpsilon) return FromTo(Vector3.forward, zA);
            xA /= mag;
            return FromBasis(xA, Vector3.Cross(zA, xA), zA);
        }

        static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            Vector3 axis = Vector3.Cross(from, to);
            if (axis.magnitude < Vector3.kEpsilon) return Vector3.Dot(from, to) > 0F ? identity : new Quaternion(0F, 1F, 0F, 0F);
            return AngleAxis(Vector3.Angle(from, to), axis);
        }

        // Rotation matrix with the given columns to a quaternion (Shoemake), as Unity's MatrixToQuaternion.
        static Quaternion FromBasis(Vector3 c0, Vector3 c1, Vector3 c2)
        {
            float[,] m = { { c0.x, c1.x, c2.x }, { c0.y, c1.y, c2.y }, { c0.z, c1.z, c2.z } };
            float trace = m[0, 0] + m[1, 1] + m[2, 2];
            var q = new Quaternion();
            if (trace > 0F)
            {
                float root = Mathf.Sqrt(trace + 1F);
                q.w = 0.5F * root; root = 0.5F / root;
                q.x = (m[2, 1] - m[1, 2]) * root; q.y = (m[0, 2] - m[2, 0]) * root; q.z = (m[1, 0] - m[0, 1]) * root;
            }
            else
            {
                int i = 0;
                if (m[1, 1] > m[0, 0]) i = 1;
                if (m[2, 2] > m[i, i]) i = 2;
                int j = (i + 1) % 3, k = (j + 1) % 3;
                float root = Mathf.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1F);
                var v = new Vector3();
                v[i] = 0.5F * root; root = 0.5F / root;
                q.w = (m[k, j] - m[j, k]) * root;
                v[j] = (m[j, i] + m[i, j]) * root;
                v[k] = (m[k, i] + m[i, k]) * root;
                q.x = v.x; q.y = v.y; q.z = v.z;
            }
            return Normalize(q);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float dot = Dot(a, b);
            if (dot < 0F) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
            if (dot >= 0.95F) return LerpUnclamped(a, b, t);
            float angle = Mathf.Acos(dot), sinadiv = 1F / Mathf.Sin(angle);
            float sinat = Mathf.Sin(angle * t), sinaomt = Mathf.Sin(angle * (1F - t));
            return new Quaternion((a.x * sinaomt + b.x * sinat) * sinadiv, (a.y * sinaomt + b.y * sinat) * sinadiv,
                (a.z * sinaomt + b.z * sinat) * sinadiv, (a.w * sinaomt + b.w * sinat) * sinadiv);
        }

        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            if (Dot(a, b) < 0F) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalize(new Quaternion(a.x + t * (b.x - a.x), a.y + t * (b.y - a.y), a.z + t * (b.z - a.z), a.w + t * (b.w - a.w)));
        }

        public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object other) => other is Quaternion q && Equals(q);
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);

        public override string ToString()
        {
            var c = CultureInfo.InvariantCulture.NumberFormat;
            return "(" + x.ToString("F5", c) + ", " + y.ToString("F5", c) + ", " + z.ToString("F5", c) + ", " + w.ToString("F5", c) + ")";
        }
    }
}
