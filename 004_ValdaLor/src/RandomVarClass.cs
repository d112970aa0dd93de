using System;
using Microsoft.Xna.Framework;

namespace ValdaLor
{
    /// <summary>
    /// This Class Returns a Random
    /// int, float, Vector2, Vector3, or Color
    /// </summary>
    public static class RandomVarClass
    {
        /// <summary>
        /// Provides the method to return the Random Variables. (int, float, Vector2, Vector3, Color)
        /// </summary>
        /// <see cref="Random"/>
        static Random r = new Random();

        /// <summary>
        /// Returns a Random interger capped my the interger limits
        /// </summary>
        public static int GetRandomInt()
        { return r.Next(); }
        /// <summary>
        /// Returns a Random interger within the supplied Range
        /// </summary>
        public static int GetRandomInt(int min, int max)
        { return r.Next(min, max); }
        /// <summary>
        /// Returns a Random float
        /// </summary>
        /// <returns>Float Value Between 0 and 1</returns>
        public static float GetRandomFloat()
        { return (float)r.NextDouble(); }
        /// <summary>
        /// Returns a Random 2D Vector
        /// </summary>
        public static Vector2 GetRandomVector2(Vector2 min, Vector2 max)
        { return new Vector2(MathHelper.Lerp(min.X, max.X, (float)r.NextDouble()), MathHelper.Lerp(min.Y, max.Y, (float)r.NextDouble())); }
        /// <summary>
        /// Returns a Random 3D Vector
        /// </summary>
        public static Vector3 GetRandomVector3(Vector3 min, Vector3 max)
        { return new Vector3(MathHelper.Lerp(min.X, max.X, (float)r.NextDouble()), MathHelper.Lerp(min.Y, max.Y, (float)r.NextDouble()), MathHelper.Lerp(min.Z, max.Z, (float)r.NextDouble())); }
        /// <summary>
        /// Returns a Random Color
        /// </summary>
        public static Microsoft.Xna.Framework.Graphics.Color GetRandomColor()
        { byte red = (byte)r.Next(0, 256); byte green = (byte)r.Next(0, 256); byte blue = (byte)r.Next(0, 256); return new Microsoft.Xna.Framework.Graphics.Color(red, green, blue); }

        /// <summary>
        /// Builds a name from GUID hash codes, so a repeated name is unlikely but not ruled out.
        /// </summary>
        public static string GetUniqueName()
        {
            // Starts empty so the loop always runs at least twice.
            string returnName = string.Empty;
            while(returnName.Length < 16)
            {
                // Each pass adds eight or fewer hex digits, so the loop runs until there are at
                // least 16. The result can be longer than 16, for example 8 + 8 + 7 = 23
                // characters.
                returnName = returnName + System.Guid.NewGuid().GetHashCode().ToString("x", System.Globalization.CultureInfo.CurrentCulture);
            }
            return returnName;
        }
    }
}
