// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): Color, 8 bits a channel, the web colour values.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public Color(byte r, byte g, byte b)
            : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
            : this()
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// Each channel clamped to 0..1, then scaled to 0..255.
        /// </summary>
        public Color(Vector4 color)
            : this(ToByte(color.X), ToByte(color.Y), ToByte(color.Z), ToByte(color.W))
        {
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return R | (G << 8) | (B << 16) | (A << 24);
        }

        public static Color AliceBlue
        {
            get { return new Color(240, 248, 255, 255); }
        }

        public static Color Azure
        {
            get { return new Color(240, 255, 255, 255); }
        }

        public static Color Bisque
        {
            get { return new Color(255, 228, 196, 255); }
        }

        public static Color Black
        {
            get { return new Color(0, 0, 0, 255); }
        }

        public static Color CornflowerBlue
        {
            get { return new Color(100, 149, 237, 255); }
        }

        public static Color DarkGray
        {
            get { return new Color(169, 169, 169, 255); }
        }

        public static Color DarkGreen
        {
            get { return new Color(0, 100, 0, 255); }
        }

        public static Color DarkRed
        {
            get { return new Color(139, 0, 0, 255); }
        }

        public static Color DarkSlateGray
        {
            get { return new Color(47, 79, 79, 255); }
        }

        public static Color Green
        {
            get { return new Color(0, 128, 0, 255); }
        }

        public static Color Maroon
        {
            get { return new Color(128, 0, 0, 255); }
        }

        public static Color MediumBlue
        {
            get { return new Color(0, 0, 205, 255); }
        }

        public static Color Purple
        {
            get { return new Color(128, 0, 128, 255); }
        }

        public static Color Red
        {
            get { return new Color(255, 0, 0, 255); }
        }

        public static Color Silver
        {
            get { return new Color(192, 192, 192, 255); }
        }

        public static Color White
        {
            get { return new Color(255, 255, 255, 255); }
        }

        public static Color WhiteSmoke
        {
            get { return new Color(245, 245, 245, 255); }
        }

        public static Color Yellow
        {
            get { return new Color(255, 255, 0, 255); }
        }

        public static Color YellowGreen
        {
            get { return new Color(154, 205, 50, 255); }
        }

        static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }
    }
}
