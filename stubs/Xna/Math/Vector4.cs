// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Vector4, real math (row vectors).
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Four-component float vector that can be built from a Vector3 plus w, scaled, and transformed
    /// as a row vector with w included.
    /// </summary>
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public Vector4(Vector3 value, float w)
        {
            X = value.X;
            Y = value.Y;
            Z = value.Z;
            W = w;
        }

        public static Vector4 Transform(Vector4 v, Matrix m)
        {
            return new Vector4(
                v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + v.W * m.M41,
                v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + v.W * m.M42,
                v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + v.W * m.M43,
                v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + v.W * m.M44);
        }

        public static Vector4 operator *(Vector4 v, float scale)
        {
            return new Vector4(v.X * scale, v.Y * scale, v.Z * scale, v.W * scale);
        }
    }
}
