// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): BoundingFrustum, real math (clip space -w..w, depth 0..w).
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The volume a view * projection matrix maps into clip space, as six planes facing inwards.
    /// Boxes and spheres are tested plane by plane, so one near a frustum corner but outside it
    /// may count as intersecting.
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

        public ContainmentType Contains(BoundingBox box)
        {
            ContainmentType result = ContainmentType.Contains;
            foreach (Plane plane in planes)
            {
                // The corners furthest along and furthest against the inward normal.
                Vector3 inner = new Vector3(
                    plane.Normal.X >= 0 ? box.Max.X : box.Min.X,
                    plane.Normal.Y >= 0 ? box.Max.Y : box.Min.Y,
                    plane.Normal.Z >= 0 ? box.Max.Z : box.Min.Z);
                Vector3 outer = new Vector3(
                    plane.Normal.X >= 0 ? box.Min.X : box.Max.X,
                    plane.Normal.Y >= 0 ? box.Min.Y : box.Max.Y,
                    plane.Normal.Z >= 0 ? box.Min.Z : box.Max.Z);
                if (Vector3.Dot(plane.Normal, inner) + plane.D < 0)
                {
                    return ContainmentType.Disjoint;
                }
                if (Vector3.Dot(plane.Normal, outer) + plane.D < 0)
                {
                    result = ContainmentType.Intersects;
                }
            }
            return result;
        }

        public ContainmentType Contains(BoundingSphere sphere)
        {
            ContainmentType result = ContainmentType.Contains;
            foreach (Plane plane in planes)
            {
                float distance = Vector3.Dot(plane.Normal, sphere.Center) + plane.D;
                if (distance < -sphere.Radius)
                {
                    return ContainmentType.Disjoint;
                }
                if (distance < sphere.Radius)
                {
                    result = ContainmentType.Intersects;
                }
            }
            return result;
        }

        public bool Intersects(BoundingBox box)
        {
            return Contains(box) != ContainmentType.Disjoint;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            return Contains(sphere) != ContainmentType.Disjoint;
        }

        static Plane Inward(float a, float b, float c, float d)
        {
            float length = (float)Math.Sqrt(a * a + b * b + c * c);
            return new Plane(new Vector3(a / length, b / length, c / length), d / length);
        }
    }
}
