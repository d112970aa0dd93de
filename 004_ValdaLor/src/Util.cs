using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// Small helpers. The timer members are YTimer's: they share the one static YTimer below.
    /// </summary>
    public static class Util
    {
        static YTimer timer = new YTimer();

        public static bool TimeFlagStart
        {
            get { return timer.TimeFlagStart; }
            set
            {
                // Set true, it starts the shared interval now, as the timer's first check does.
                if (value && !timer.TimeFlagStart)
                    timer.CheckTimeCounterValue(0);
                else
                    timer.TimeFlagStart = value;
            }
        }

        public static bool CheckTimeCounter(float timeRequired)
        {
            return timer.CheckTimeCounter(timeRequired);
        }

        public static float CheckTimeCounterValue(float timeRequired)
        {
            return timer.CheckTimeCounterValue(timeRequired);
        }

        /// <summary>
        /// The same angle within -Pi to Pi.
        /// </summary>
        public static float WrapAngle(float angle)
        {
            return MathHelper.WrapAngle(angle);
        }

        /// <summary>
        /// Pitch (X) and yaw (Y) that turn -Z toward location. The points must differ.
        /// </summary>
        public static Vector3 AngleTo(Vector3 from, Vector3 location)
        {
            Vector3 angle = new Vector3();
            Vector3 direction = Vector3.Normalize(location - from);
            angle.X = (float)Math.Asin(direction.Y);
            angle.Y = (float)Math.Atan2(-direction.X, -direction.Z);
            return angle;
        }

        /// <summary>
        /// A one-pixel texture of the colour, to be stretched over a rectangle.
        /// </summary>
        public static Texture2D DrawRectangle(Color color)
        {
            Texture2D texture = new Texture2D(Engine.GraphicsDevice, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            texture.SetData(new Color[] { color });
            return texture;
        }

        public static List<T> GetEnumValues<T>()
        {
            List<T> values = new List<T>();
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                values.Add(value);
            }
            return values;
        }
    }
}
