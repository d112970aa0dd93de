/*
 * Lays out one point-sprite particle vertex and describes it to the graphics device, with velocity
 * sent in the Normal slot and the spawn time sent as a texture coordinate.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ValdaLor
{
    /// <summary>
    /// Custom vertex structure for drawing point sprite particles.
    /// </summary>
    struct ParticleVertex
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;

        /// <summary>
        /// The color is four bytes, the same size as one float, so the layout comes to 3 + 3 + 1 +
        /// 1 floats, which is 32 bytes.
        /// </summary>
        public const int SizeInBytes = 8 * sizeof(float);

        /// <summary>
        /// The offsets 0, 12, 24 and 28 bytes must match the field order above.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new  VertexElement(0 , 0,VertexElementFormat.Vector3,VertexElementMethod.Default,VertexElementUsage.Position,0),
            new  VertexElement(0, sizeof(float) * 3,VertexElementFormat.Vector3,VertexElementMethod.Default,VertexElementUsage.Normal,0),
            new  VertexElement(0, sizeof(float) * 6,VertexElementFormat.Color,VertexElementMethod.Default,VertexElementUsage.Color,0),
            new  VertexElement(0, sizeof(float) * 7,VertexElementFormat.Single,VertexElementMethod.Default,VertexElementUsage.TextureCoordinate,0),
        };
    }
}
