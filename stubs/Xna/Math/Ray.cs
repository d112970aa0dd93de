// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Ray, real math.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Intersects gives the distance along Direction (in Direction lengths) to the first hit, 0 when the
    /// ray starts inside, or null when it misses or the hit lies behind Position.
    /// </summary>
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }

        public float? Intersects(BoundingBox box)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            if (!Slab(Position.X, Direction.X, box.Min.X, box.Max.X, ref near, ref far) ||
                !Slab(Position.Y, Direction.Y, box.Min.Y, box.Max.Y, ref near, ref far) ||
                !Slab(Position.Z, Direction.Z, box.Min.Z, box.Max.Z, ref near, ref far) ||
                far < 0)
            {
                return null;
            }
            return near < 0 ? 0 : near;
        }

        public void Intersects(ref BoundingBox box, out float? result)
        {
            result = Intersects(box);
        }

        public float? Intersects(BoundingSphere sphere)
        {
            Vector3 offset = Position - sphere.Center;
            float c = Vector3.Dot(offset, offset) - sphere.Radius * sphere.Radius;
            if (c <= 0)
            {
                return 0;
            }
            float a = Vector3.Dot(Direction, Direction);
            float b = Vector3.Dot(offset, Direction);
            float discriminant = b * b - a * c;
            if (a == 0 || discriminant < 0)
            {
                return null;
            }
            float t = (-b - (float)Math.Sqrt(discriminant)) / a;
            return t < 0 ? (float?)null : t;
        }

        public float? Intersects(Plane plane)
        {
            float along = Vector3.Dot(plane.Normal, Direction);
            if (Math.Abs(along) < 1e-5f)
            {
                return null;
            }
            float t = -(Vector3.Dot(plane.Normal, Position) + plane.D) / along;
            if (t < 0)
            {
                if (t < -1e-5f)
                {
                    return null;
                }
                t = 0;
            }
            return t;
        }

        /// <summary>
        /// Narrows [near, far] to where the ray lies between min and max on one axis; false when empty.
        /// </summary>
        static bool Slab(float position, float direction, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-6f)
            {
                return position >= min && position <= max;
            }
            float t1 = (min - position) / direction;
            float t2 = (max - position) / direction;
            if (t1 > t2)
            {
                float swap = t1;
                t1 = t2;
                t2 = swap;
            }
            near = Math.Max(near, t1);
            far = Math.Min(far, t2);
            return near <= far;
        }
    }
}
