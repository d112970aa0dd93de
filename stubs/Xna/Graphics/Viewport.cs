// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): Viewport, with XNA's projection math, no rendering.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public float MinDepth { get; set; }

        public float MaxDepth { get; set; }

        public float AspectRatio
        {
            get
            {
                if (Height == 0)
                    return 0f;
                return (float)Width / Height;
            }
        }

        /// <summary>
        /// The central 90% of the viewport (1152x648 at 64,36 for 1280x720).
        /// </summary>
        public Rectangle TitleSafeArea
        {
            get
            {
                int width = (int)(Width * 0.9f);
                int height = (int)(Height * 0.9f);
                return new Rectangle(X + (Width - width) / 2, Y + (Height - height) / 2, width, height);
            }
        }

        /// <summary>
        /// Object space to screen pixels; Z maps into MinDepth..MaxDepth.
        /// </summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix matrix = world * view * projection;
            Vector3 vector = Vector3.Transform(source, matrix);
            float w = source.X * matrix.M14 + source.Y * matrix.M24 + source.Z * matrix.M34 + matrix.M44;
            if (!WithinEpsilon(w, 1f))
                vector = vector / w;
            vector.X = (vector.X + 1f) * 0.5f * Width + X;
            vector.Y = (-vector.Y + 1f) * 0.5f * Height + Y;
            vector.Z = vector.Z * (MaxDepth - MinDepth) + MinDepth;
            return vector;
        }

        /// <summary>
        /// Screen pixels (Z in MinDepth..MaxDepth) back to object space.
        /// </summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix matrix = Matrix.Invert(world * view * projection);
            source.X = (source.X - X) / Width * 2f - 1f;
            source.Y = -((source.Y - Y) / Height * 2f - 1f);
            source.Z = (source.Z - MinDepth) / (MaxDepth - MinDepth);
            Vector3 vector = Vector3.Transform(source, matrix);
            float w = source.X * matrix.M14 + source.Y * matrix.M24 + source.Z * matrix.M34 + matrix.M44;
            if (!WithinEpsilon(w, 1f))
                vector = vector / w;
            return vector;
        }

        private static bool WithinEpsilon(float a, float b)
        {
            float difference = a - b;
            return -float.Epsilon <= difference && difference <= float.Epsilon;
        }
    }
}
