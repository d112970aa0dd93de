// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): BoundingSphere, real math.
using System;

namespace Microsoft.Xna.Framework
{
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        /// <summary>
        /// The sphere through the box's corners.
        /// </summary>
        public static BoundingSphere CreateFromBoundingBox(BoundingBox box)
        {
            Vector3 center = Vector3.Lerp(box.Min, box.Max, 0.5f);
            return new BoundingSphere(center, Vector3.Distance(center, box.Max));
        }

        /// <summary>
        /// The smallest sphere holding both spheres.
        /// </summary>
        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional)
        {
            Vector3 offset = additional.Center - original.Center;
            float distance = offset.Length();
            if (distance + additional.Radius <= original.Radius)
            {
                return original;
            }
            if (distance + original.Radius <= additional.Radius)
            {
                return additional;
            }
            float radius = (distance + original.Radius + additional.Radius) * 0.5f;
            Vector3 center = original.Center + offset * ((radius - original.Radius) / distance);
            return new BoundingSphere(center, radius);
        }

        /// <summary>
        /// The centre is transformed; the radius grows by the matrix's largest axis scale.
        /// </summary>
        public BoundingSphere Transform(Matrix matrix)
        {
            float scaleX = matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12 + matrix.M13 * matrix.M13;
            float scaleY = matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22 + matrix.M23 * matrix.M23;
            float scaleZ = matrix.M31 * matrix.M31 + matrix.M32 * matrix.M32 + matrix.M33 * matrix.M33;
            float scale = (float)Math.Sqrt(Math.Max(scaleX, Math.Max(scaleY, scaleZ)));
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * scale);
        }

        /// <summary>
        /// Touching spheres count as intersecting.
        /// </summary>
        public bool Intersects(BoundingSphere sphere)
        {
            float reach = Radius + sphere.Radius;
            Vector3 offset = sphere.Center - Center;
            return Vector3.Dot(offset, offset) <= reach * reach;
        }

        public bool Intersects(BoundingBox box)
        {
            Vector3 closest = Vector3.Min(Vector3.Max(Center, box.Min), box.Max);
            Vector3 offset = closest - Center;
            return Vector3.Dot(offset, offset) <= Radius * Radius;
        }
    }
}
