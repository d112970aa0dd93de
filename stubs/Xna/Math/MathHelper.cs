// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): MathHelper, real math.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2);
        public const float PiOver4 = (float)(Math.PI / 4);

        public static float ToRadians(float degrees)
        {
            return (float)(degrees * (Math.PI / 180.0));
        }

        public static float Clamp(float value, float min, float max)
        {
            value = value > max ? max : value;
            value = value < min ? min : value;
            return value;
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        /// <summary>
        /// Cubic Hermite ease between the two values, amount clamped to 0..1.
        /// </summary>
        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Clamp(amount, 0f, 1f);
            return Lerp(value1, value2, t * t * (3f - 2f * t));
        }

        /// <summary>
        /// Catmull-Rom spline through value2 (amount 0) and value3 (amount 1).
        /// </summary>
        public static float CatmullRom(float value1, float value2, float value3, float value4, float amount)
        {
            float squared = amount * amount;
            float cubed = squared * amount;
            return 0.5f * (2f * value2
                + (value3 - value1) * amount
                + (2f * value1 - 5f * value2 + 4f * value3 - value4) * squared
                + (3f * value2 - value1 - 3f * value3 + value4) * cubed);
        }

        /// <summary>
        /// The same angle in -Pi..Pi.
        /// </summary>
        public static float WrapAngle(float angle)
        {
            angle = (float)Math.IEEERemainder(angle, TwoPi);
            if (angle <= -Pi)
            {
                angle += TwoPi;
            }
            else if (angle > Pi)
            {
                angle -= TwoPi;
            }
            return angle;
        }
    }
}
