using System;
using Microsoft.Xna.Framework;

namespace ValdaLor
{
    /// <summary>
    /// Conversions between Euler angles (X pitch, Y yaw, Z roll, in radians) and rotation
    /// matrices, and a step toward a point.
    /// </summary>
    public static class MathUtil
    {
        /// <summary>
        /// Roll, then pitch, then yaw, as Matrix.CreateFromYawPitchRoll.
        /// </summary>
        public static Matrix Vector3ToMatrix(Vector3 eulerRotation)
        {
            return Matrix.CreateFromYawPitchRoll(eulerRotation.Y, eulerRotation.X, eulerRotation.Z);
        }

        /// <summary>
        /// The angles Vector3ToMatrix made the rotation from (pitch within -Pi/2 to Pi/2).
        /// </summary>
        public static Vector3 MatrixToVector3(Matrix rotation)
        {
            return new Vector3((float)Math.Asin(-rotation.M32),
                (float)Math.Atan2(rotation.M31, rotation.M33),
                (float)Math.Atan2(rotation.M12, rotation.M22));
        }

        /// <summary>
        /// Moves step units from "from" toward "to".
        /// </summary>
        public static Vector3 NewPositionInDirection(Vector3 from, Vector3 to, float step)
        {
            return from + Vector3.Normalize(to - from) * step;
        }
    }
}
