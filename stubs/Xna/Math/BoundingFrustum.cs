// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): BoundingFrustum, real math (clip space -w..w, depth 0..w).
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The volume a view * projection matrix maps into clip space, as six planes facing inwards.
    /// </summary>
    public class BoundingFrustum
    {
        readonly Plane[] planes = new Plane[6];

        public BoundingFrustum(Matrix value)
        {
            // Row vectors: clip = (x, y, z, 1) * M, so each clip coordinate is a column of M.
            planes[0] = Inward(value.M14 + value.M11, value.M24 + value.M21, value.M34 + value.M31, value.M44 + value.M41);
            planes[1] = Inward(value.M14 - value.M11, value.M24 - value.M21, value.M34 - value.M31, value.M44 - value.M41);
            planes[2] = Inward(value.M14 + value.M12, value.M24 + value.M22, value.M34 + value.M32, value.M44 + value.M42);
            planes[3] = Inward(value.M14 - value.M12, value.M24 - value.M22, value.M34 - value.M32, value.M44 - value.M42);
            planes[4] = Inward(value.M13, value.M23, value.M33, value.M43);
            planes[5] = Inward(value.M14 - value.M13, value.M24 - value.M23, value.M34 - value.M33, value.M44 - value.M43);
        }

        /// <summary>
        /// False only when the whole box lies behind one of the planes, so a box near a frustum
        /// corner but outside it may still count as intersecting.
        /// </summary>
        public bool Intersects(BoundingBox box)
        {
            foreach (Plane plane in planes)
            {
                // The corner furthest along the inward normal.
                Vector3 inner = new Vector3(
                    plane.Normal.X >= 0 ? box.Max.X : box.Min.X,
                    plane.Normal.Y >= 0 ? box.Max.Y : box.Min.Y,
                    plane.Normal.Z >= 0 ? box.Max.Z : box.Min.Z);
                if (Vector3.Dot(plane.Normal, inner) + plane.D < 0)
                {
                    return false;
                }
            }
            return true;
        }

        static Plane Inward(float a, float b, float c, float d)
        {
            float length = (float)Math.Sqrt(a * a + b * b + c * c);
            return new Plane(new Vector4(a / length, b / length, c / length, d / length));
        }
    }
}
