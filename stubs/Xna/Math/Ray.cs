// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Ray, real math.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }

        /// <summary>
        /// The distance along Direction (in Direction lengths) to where the ray enters the box, 0 when it
        /// starts inside, or null when it misses or the box lies behind Position.
        /// </summary>
        public void Intersects(ref BoundingBox box, out float? result)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            if (!Slab(Position.X, Direction.X, box.Min.X, box.Max.X, ref near, ref far) ||
                !Slab(Position.Y, Direction.Y, box.Min.Y, box.Max.Y, ref near, ref far) ||
                !Slab(Position.Z, Direction.Z, box.Min.Z, box.Max.Z, ref near, ref far) ||
                far < 0)
            {
                result = null;
                return;
            }
            result = near < 0 ? 0 : near;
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
